/*
 * Usable item that restores healPercent of maximum health, at once when duration is zero or less,
 * otherwise in repeated ticks through an added HealthRegeneration. It then removes itself from the
 * inventory.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "HealthItem", menuName = "Custom/Items/HealthItem", order = 1)]
public class HealthItem : Item
{
    [SerializeField]
    [Range(0, 1f)]
    private float healPercent = 0.01f;

    [SerializeField]
    private float timeToTick = 1f;

    [SerializeField]
    private float duration = 10f;

    public override ItemType GetItemType()
    {
        return ItemType.Usable;
    }
    public override void OnUse(PlayerActor player)
    {
        Health health = player.GetPlayerActor().GetHealth();

        if (duration <= 0)
        {
            health.ChangeHealth(health.GetMaxHealth() * healPercent, true);
        }
        else
        {
            // Each tick heals the full percentage, so the total grows with duration divided by
            // timeToTick.
            HealthRegeneration healthRegeneration = health.gameObject.AddComponent<HealthRegeneration>();
            healthRegeneration.SetValues(healPercent * health.GetMaxHealth(), timeToTick, duration, health);
        }

        player.GetInventory().RemoveItem(this);

    }
}
