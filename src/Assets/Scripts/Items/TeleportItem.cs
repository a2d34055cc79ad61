/*
 * Usable item that moves the player, but only when the level may change. It sends the player to a
 * teleporter or checkpoint in targetScene, or, with no scene set, reloads the current save after
 * refilling health and mana. When removeOnUse is set, the item is removed before the move. The
 * fade color is switched to white only for the transition call and set back to black right after.
 */
using UnityEngine;


[CreateAssetMenuAttribute(fileName = "TeleportItem", menuName = "Custom/Items/TeleportItem", order = 1)]
public class TeleportItem : Item
{

    [SerializeField]
    private SceneReference targetScene;

    [SerializeField]
    private bool removeOnUse;

    // Only used if targetScene is not null
    [SerializeField]
    private int targetTeleporterId = -1;

    // Only used if targetScene is not null
    [SerializeField]
    private int targetCheckpointId = -1;


    public override ItemType GetItemType()
    {
        return ItemType.Usable;
    }

    /// <summary>
    /// Editor check that at most one of the two target ids is set.
    /// </summary>
    private void OnValidate()
    {
        if (targetTeleporterId != -1 && targetCheckpointId != -1)
        {
            Debug.LogError("Teleporter can only be used with targetCheckpoint OR targetTeleporter OR none of them (last checkpoint)");
        }
    }

    public override void OnUse(PlayerActor player)
    {

        if (LevelManager.Instance.CanChangeLevel())
        {
            // With a scene set but both ids at -1, nothing happens and the item is kept.
            if (targetScene)
            {           
                if (targetTeleporterId != -1)
                {
                    if (removeOnUse)
                    {
                        player.GetInventory().RemoveItem(this);
                    }

                    LevelManager.Instance.SetFadeColor(Color.white);
                    LevelManager.Instance.ChangeLevel(targetScene.GetSceneName(), targetTeleporterId);
                    LevelManager.Instance.SetFadeColor(Color.black);
                }
                else if(targetCheckpointId != -1)
                {
                    if (removeOnUse)
                    {
                        player.GetInventory().RemoveItem(this);
                    }

                    LevelManager.Instance.SetFadeColor(Color.white);
                    // The checkpoint target is written into the loaded save first, and -1 is
                    // passed as the teleporter id for the level change.
                    SaveGameManager.Instance.GetCurrentLoadedSaveGame().sceneName = targetScene.GetSceneName();
                    SaveGameManager.Instance.GetCurrentLoadedSaveGame().checkpointId = this.targetCheckpointId;
                    LevelManager.Instance.ChangeLevel(targetScene.GetSceneName(), -1);
                    LevelManager.Instance.SetFadeColor(Color.black);
                }
               
            }
            else
            {
                if (removeOnUse)
                {
                    player.GetInventory().RemoveItem(this);
                }


                // Return to the last checkpoint with refilled mana and health
                LevelManager.Instance.SetFadeColor(Color.white);
                // Health and mana are refilled before the slot and scene of the currently loaded
                // save are loaded again.
                LevelManager.Instance.GetPlayer().GetPlayerActor().RefillManaAndHealth();
                SaveGameManager.Instance.SetSlotAndScene(SaveGameManager.Instance.GetCurrentLoadedSaveGame());
                LevelManager.Instance.SetFadeColor(Color.black);
            }

        }
    }
}
