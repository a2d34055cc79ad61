/*
 * Usable item that passes numSkillPoints to the player's LevelUp and then removes itself from the
 * inventory.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "SkillpointItem", menuName = "Custom/Items/SkillpointItem", order = 1)]
public class SkillpointItem : Item
{
    [SerializeField]
    private int numSkillPoints = 0;


    public override void OnUse(PlayerActor player)
    {
        player.LevelUp(numSkillPoints,false);
        player.GetInventory().RemoveItem(this);
    }

    public override ItemType GetItemType()
    {
        return ItemType.Usable;
    }
}
