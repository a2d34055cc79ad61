/*
 * Per-scene settings that register themselves with the LevelManager in Awake and are applied
 * there.
 */
using UnityEngine;

public class LevelInfo : MonoBehaviour
{
    public bool rainActive = false;

    public bool fogActive = false;

    public string levelName = "unknown";

    public Color ambientColor = Color.black;
    public Color playerLightColor = Color.white;

    [SerializeField]
    private bool giveStartItems = true;


    public bool triggersLevelDisplay = true;

    private void Awake()
    {
        LevelManager.Instance.SetLevelInfo(this);

        LevelManager.Instance.ApplyLevelInfo(this);
    }

    public bool GiveStartItems()
    {
        // True when start items are enabled, or when the loaded save points at a checkpoint other
        // than -1.
        return giveStartItems ||  !(SaveGameManager.Instance.GetCurrentLoadedSaveGame().checkpointId == -1);
    }
}
