/*
 * Usable item that restores manaPercent of maximum mana. It does so at once when duration is zero
 * or less; otherwise it adds a ManaRegeneration given the amount and duration. It then removes
 * itself from the inventory.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ManaItem", menuName = "Custom/Items/ManaItem", order = 1)]
public class ManaItem : Item
{
    [Range(0, 1f)]
    [SerializeField]
    private float manaPercent = 0.01f;

    [SerializeField]
    private float duration = 10f;

    public override ItemType GetItemType()
    {
        return ItemType.Usable;
    }
    public override void OnUse(PlayerActor player)
    {
        Actor mana = player.GetPlayerActor();

        if (duration <= 0)
        {
            mana.ChangeMana(manaPercent * mana.GetMaxMana(), false);
        }
        else
        {
            ManaRegeneration manaRegeneration = mana.gameObject.AddComponent<ManaRegeneration>();
            manaRegeneration.SetValues(manaPercent * mana.GetMaxMana(), duration, mana);
        }

        player.GetInventory().RemoveItem(this);

    }
}
