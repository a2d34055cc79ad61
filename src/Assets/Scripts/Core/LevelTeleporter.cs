/*
 * Links an Activatable to a level change. When activated, it checks an optional required item, an
 * on/off switch and an optional gate, then saves and asks LevelManager to load the target scene
 * with its target id. In the destination scene, the teleporter whose teleporterId equals that id
 * supplies the spawn point. A player entering or leaving the trigger toggles the animator's Active
 * flag.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Activatable))]
public class LevelTeleporter : MonoBehaviour
{
    private const string ACTIVE_NAME = "Active";
    private const float APPEAR_TIME = 0.5f;
    private const float DISAPPEAR_TIME = 0.5f;
    private const float CIRCLE_TIME = 1f;

    [SerializeField]
    private Activatable activatable = null;
    [SerializeField]
    private Item neededItem = null;
    [SerializeField]
    private Dialogue noItemDialogue = null;
    [SerializeField]
    private Animator teleporterAnimator = null;
    [SerializeField]
    private GameObject targetSpawnPos = null;
    [SerializeField]
    private SceneReference targetScene = null;
    /// <summary>
    /// Passed to LevelManager. It must equal the teleporterId of a teleporter in the target scene
    /// for the player to spawn there.
    /// </summary>
    [SerializeField]
    private int targetTeleporterId = 0;
    [SerializeField]
    private int teleporterId = 0;
    [SerializeField]
    private Gate neededGate = null;
    [SerializeField]
    private bool canBeActivated = true;

    public int GetTeleporterId()
    {
        return teleporterId;
    }

    public GameObject GetSpawnPos()
    {
        if (!targetSpawnPos)
        {
            Debug.LogWarning("TargetSpawnPos of " + gameObject.name + " was not assigned!");
            return gameObject;
        }
        return targetSpawnPos;
    }

    // Use this for initialization
    void Awake()
    {
        // Registers in Awake so it is listed before spawn lookups run, which needs
        // LevelManager.Instance to exist already.
        LevelManager.Instance.RegisterTeleporter(this);
        if (teleporterAnimator)
        {
            teleporterAnimator.SetBool(ACTIVE_NAME, false);
        }
    }
    void Start()
    {
        if (!activatable)
        {
            activatable = GetComponent<Activatable>();
        }
        activatable.onActivation.AddListener(OnActivate);

        if (!targetSpawnPos)
        {
            // After Start, a missing spawn point falls back to this object, so GetSpawnPos only
            // warns if it is called before Start.
            targetSpawnPos = gameObject;
        }
    }


    private void OnActivate()
    {
        // The item check runs before canBeActivated and the gate, so the no-key dialogue appears
        // even on a teleporter that cannot be activated.
        if (neededItem && !LevelManager.Instance.GetPlayer().GetInventory().HasItem(neededItem))
        {
            // dialogue if player has no key
            if (noItemDialogue)
            {
                LevelManager.Instance.CreateDialogueBox(noItemDialogue, gameObject);
            }
            return;
        }

        if (!canBeActivated)
        {
            return;
        }

        if (neededGate)
        {
            // With a closed gate, activation does nothing.
            if (neededGate.IsOpen)
            {
                ChangeLevel();
            }
        }
        else
        {
            ChangeLevel();
        }
    }

    public void ChangeLevel()
    {
        // Save on level change
        SaveGameManager.Instance.SaveCurrentSlot(false);
        // Runs after the save above, so the save still happens if LevelManager rejects the change
        // because a load is already in progress.
        LevelManager.Instance.ChangeLevel(targetScene.GetSceneName(), targetTeleporterId);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (teleporterAnimator)
        {
            PlayerActor player = other.GetComponent<PlayerActor>();
            if (player)
            {
                teleporterAnimator.SetBool(ACTIVE_NAME, true);
            }
        }
    }
    void OnTriggerExit2D(Collider2D other)
    {
        if (teleporterAnimator)
        {
            PlayerActor player = other.GetComponent<PlayerActor>();
            if (player)
            {
                teleporterAnimator.SetBool(ACTIVE_NAME, false);
            }
        }
    }
}
