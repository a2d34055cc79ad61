/*
 * Usable item that restores health and mana as fractions of their maxima. When duration is zero or
 * less it restores them at once; otherwise it adds HealthRegeneration and ManaRegeneration
 * components. The item is removed from the inventory on either path.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "HealthManaItem", menuName = "Custom/Items/HealthManaItem", order = 1)]
public class HealthAndManaItem : Item
{
    [Range(0, 1f)]
    [SerializeField]
    private float healPercent = 0.01f;

    [SerializeField]
    private float timeToTick = 1f;

    [SerializeField]
    private float duration = 10f;


    [Range(0, 1f)]
    [SerializeField]
    private float manaPercent = 0.01f;

    public override ItemType GetItemType()
    {
        return ItemType.Usable;
    }
    public override void OnUse(PlayerActor player)
    {
        Health health = player.GetPlayerActor().GetHealth();
        Actor mana = player.GetPlayerActor();

        if (duration <= 0)
        {
            health.ChangeHealth(health.GetMaxHealth() * healPercent, true);
            mana.ChangeMana( manaPercent * mana.GetMaxMana(), false);
        }
        else
        {
            // The health amount is per tick, not a total: healPercent 0.01 of 200 max health, with
            // timeToTick 1 and duration 10, gives 2 per tick and about 20 in all.
            HealthRegeneration healthRegeneration = health.gameObject.AddComponent<HealthRegeneration>();
            healthRegeneration.SetValues(healPercent * health.GetMaxHealth(), timeToTick, duration, health);
            ManaRegeneration manaRegeneration = mana.gameObject.AddComponent<ManaRegeneration>();
            manaRegeneration.SetValues(manaPercent * mana.GetMaxMana(), duration,mana);
        }

        player.GetInventory().RemoveItem(this);

    }
}
