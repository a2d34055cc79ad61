/*
 * Usable item that toggles a mini ghost: one use creates it at the player's center, and the next
 * use destroys it. The item is never removed.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "SummonItem", menuName = "Custom/Items/SummonItem", order = 1)]
public class SummonItem : Item
{
    /// <summary>
    /// Kept on the asset. A destroyed ghost tests as missing, so the next use summons a new one.
    /// </summary>
    private GameObject instanceObject;


    public override ItemType GetItemType()
    {
        return ItemType.Usable;
    }

    public override void OnUse(PlayerActor player)
    {

        if (instanceObject)
        {
            Destroy(instanceObject);
        }
        else
        {
            instanceObject = LevelManager.Instance.CreateMiniGhost(player.GetPlayerActor().GetCenter(), player.GetPlayerActor()).gameObject;
        }
        
    }
}
