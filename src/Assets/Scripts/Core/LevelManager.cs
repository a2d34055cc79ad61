/*
 * A persistent singleton that carries state across scene loads. It resolves the named physics
 * layers once, spawns shared prefabs such as ghosts, dialogue boxes, loot bags and effects, and
 * owns the level-change flow. Changing level clears the per-scene teleporter and checkpoint
 * registries, stores the target teleporter id and the player's health and mana fractions, then
 * loads the scene directly or behind a fullscreen fade. Objects in the new scene register again,
 * after which GetPlayerSpawnPos picks a spawn point. SetLevelInfo must run before SetGameCamera or
 * SetPlayer, because both read colours from levelInfo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    private LevelInfo levelInfo;
    [SerializeField]
    private Material levelFadeMaterial = null;

    [Header("Prefabs")]
    [SerializeField]
    private MiniGhost miniGhostPrefab = null;
    [SerializeField]
    private DamageText damageTextPrefab = null;
    [SerializeField]
    private BloodSplatter[] bloodSplatterPrefabs = null;
    [SerializeField]
    private StaticDecal[] bloodDecalPrefabs = null;
    [SerializeField]
    private WorldTextBox worldTextBoxPrefab = null;
    [SerializeField]
    private PickupItem pickUpItemPrefab = null;
    [SerializeField]
    private GameObject healEffectPrefab = null;
    [SerializeField]
    private GameObject manaEffectPrefab = null;

    [Header("Layers")]
    [SerializeField]
    private string friendlyLayerName = null;
    [SerializeField]
    private string friendlyProjectileLayerName = null;
    [SerializeField]
    private string hostileLayerName = null;
    [SerializeField]
    private string hostileProjectileLayerName = null;
    [SerializeField]
    private string bigObstacleLayerName = null;
    [SerializeField]
    private string smallObstacleLayerName = null;
    [SerializeField]
    private string noneLayerName = null;
    [SerializeField]
    private string obstacleColliderLayerName = null;
    [SerializeField]
    private string obstacleOnlyLayerName = null;

    public static LevelManager Instance { get; private set; }


    /// <summary>
    /// Guards SaveIn so that only one delayed save is pending at a time.
    /// </summary>
    private bool triggeredSaveInSeconds = false;
    /// <summary>
    /// Set by EnableDebugLoad. It makes ChangeLevel skip the fade, and the next GetPlayerSpawnPos
    /// uses the saved player position and clears it.
    /// </summary>
    private bool debugLoad = false;

    /// <summary>
    /// Layer indices resolved from the inspector names in Awake; LayerMask.NameToLayer gives -1 for
    /// a name that does not exist.
    /// </summary>
    public int FriendlyLayer { get; private set; }
    public int FriendlyProjectileLayer { get; private set; }
    public int HostileLayer { get; private set; }
    public int HostileProjectileLayer { get; private set; }
    public int BigObstacleLayer { get; private set; }
    public int SmallObstacleLayer { get; private set; }
    public int NoneLayer { get; private set; }
    public int ObstacleColliderLayer { get; private set; }
    public int ObstacleOnlyLayer { get; private set; }

    private GameCamera gameCamera;

    private PlayerActor player = null;

    /// <summary>
    /// Fractions of full health and mana captured when leaving a level. Both are reset to 1 when
    /// there was no player.
    /// </summary>
    private float playerHealthPercent = 1f;
    private float playerManaPercent = 1f;

    public void SetFadeColor(Color color)
    {
        fadeColor = color;
    }

    public DamageText GetDamageTextPrefab()
    {
        return damageTextPrefab;
    }

    /// <summary>
    /// True for the whole fade-out, load and fade-in, and ChangeLevel refuses to run while it is
    /// set.
    /// </summary>
    private bool isLoadingLevel = false;
    public bool LevelIsFading { get { return isLoadingLevel; } }

    public bool IsDisplayingLevelName
    {
        get
        {
            return false;
        }
    }

    [SerializeField]
    private float levelFadeTime = 1.5f;
    /// <summary>
    /// Passed by value when ChangeLevel starts a fade, so SetFadeColor only affects later level
    /// changes.
    /// </summary>
    private Color fadeColor = Color.black;

    /// <summary>
    /// The default -1 only matches a teleporter that registers with id -1; otherwise spawning falls
    /// through to the saved checkpoint.
    /// </summary>
    private int targetTeleporterId = -1;

    /// <summary>
    /// Filled by the current scene's teleporters and checkpoints as they register, and emptied by
    /// Reset on every level change.
    /// </summary>
    private List<LevelTeleporter> registeredTeleporters = new List<LevelTeleporter>();
    private List<Checkpoint> registeredCheckpoints = new List<Checkpoint>();

    private string levelName = "unknown";

    public string GetLevelName()
    {
        return levelName;
    }

    public void SetGameCamera(GameCamera cam)
    {
        gameCamera = cam;
        if (player)
        {
            gameCamera.SetTarget(player.GetFocusPoint());
        }

        gameCamera.GetScreenLighting().SetBackgroundColor(levelInfo.ambientColor, 2f);
        // Jumps straight to the target set above instead of moving from wherever the camera was.
        gameCamera.SetDirectlyToTarget();
    }


    public GameCamera GetGameCamera()
    {
        return gameCamera;
    }

    public void SetLevelInfo(LevelInfo levelInfo)
    {
        this.levelInfo = levelInfo;
    }

    public bool CheckBit(LayerMask layerMask, int layer)
    {
        // Tests one layer index against a mask. For layer 8, 1 << 8 is 256, so the result is true
        // only if bit 256 is set in the mask.
        return (layerMask & (1 << layer)) != 0;
    }

    public bool CheckBits(LayerMask layer, LayerMask otherLayer)
    {
        // True when the two masks share at least one layer bit; for example 0b0110 & 0b0100 is
        // non-zero.
        return (layer & otherLayer) != 0;
    }

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            FriendlyLayer = LayerMask.NameToLayer(friendlyLayerName);
            HostileLayer = LayerMask.NameToLayer(hostileLayerName);
            FriendlyProjectileLayer = LayerMask.NameToLayer(friendlyProjectileLayerName);
            HostileProjectileLayer = LayerMask.NameToLayer(hostileProjectileLayerName);
            BigObstacleLayer = LayerMask.NameToLayer(bigObstacleLayerName);
            SmallObstacleLayer = LayerMask.NameToLayer(smallObstacleLayerName);
            NoneLayer = LayerMask.NameToLayer(noneLayerName);
            ObstacleColliderLayer = LayerMask.NameToLayer(obstacleColliderLayerName);
            ObstacleOnlyLayer = LayerMask.NameToLayer(obstacleOnlyLayerName);

            // Keeps this object alive across scene loads, so its registries, stored values and
            // running coroutines persist.
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            // Any later copy destroys its whole GameObject, leaving the first instance as the only
            // LevelManager.
            Destroy(gameObject);
            return;
        }
    }

    private void Reset(int teleporterId)
    {
        // Emptied before loading, because the new scene's teleporters and checkpoints register
        // themselves again.
        registeredTeleporters.Clear();
        registeredCheckpoints.Clear();
        targetTeleporterId = teleporterId;

        gameCamera = null;
        if (player)
        {
            // Read before player is set to null below; the next level gets these values back
            // through GetPlayerHealthAndMana.
            playerHealthPercent = player.GetPlayerActor().GetHealth().GetPercent();
            playerManaPercent = player.GetPlayerActor().GetManaPercent();
        }
        else
        {
            playerHealthPercent = 1f;
            playerManaPercent = 1f;
        }
        player = null;
    }

    public MiniGhost CreateMiniGhost(Vector3 pos, Actor target)
    {
        // Spawned as a new root object, moved to pos and given its target before being returned.
        GameObject ghostGO = GameObject.Instantiate(miniGhostPrefab.gameObject);
        ghostGO.transform.position = pos;
        MiniGhost mini = ghostGO.GetComponent<MiniGhost>();
        mini.SetTarget(target);
        return mini;
    }

    public void EnableDebugLoad()
    {
        debugLoad = true;
    }

    public PlayerActor GetPlayer()
    {
        return player;
    }

    public void SetPlayer(PlayerActor playerActor)
    {
        player = playerActor;
        // The UI is told about the player even when playerActor is null, while the light colour is
        // only applied to a real player.
        UIManager.Instance.SetPlayer(playerActor);
        if (player)
        {
            SpriteRenderer sprite = player.GetLightSource();
            sprite.color = levelInfo.playerLightColor;
        }
    }

    public bool CanChangeLevel()
    {
        return !isLoadingLevel;
    }

    public void ChangeLevel(string sceneName, int targetTeleporterId = -1)
    {
        if (CanChangeLevel())
        {
            // Reset runs before either load path, so the registries are empty when the new scene's
            // objects register.
            Reset(targetTeleporterId);
            // A fade needs a material, and a debug load always loads at once without one.
            if (levelFadeMaterial && !debugLoad)
            {
                StartCoroutine(FadeLevel(sceneName, levelFadeTime, fadeColor));
            }
            else
            {
                SceneManager.LoadScene(sceneName);
            }
        }
        else
        {
            Debug.Log("Cant change level when level loading is in progress.");
        }
    }

    IEnumerator FadeLevel(string sceneName, float fadeTime, Color inColor)
    {
        // Set first so that a second ChangeLevel during the fade is rejected.
        isLoadingLevel = true;
        float curFadeTime = 0f;
        float t = 0f;
        Color c = inColor;
        c.a = 0f;
        // Fade-out: alpha equals elapsed time over fadeTime, so with fadeTime 1.5 and 0.5 s
        // elapsed, alpha is about 0.33. The last frame can push t slightly past 1.
        while (t < 1f)
        {
            // Drawing after WaitForEndOfFrame puts the quad over the already rendered frame.
            yield return new WaitForEndOfFrame();
            curFadeTime += Time.deltaTime;
            t = curFadeTime / fadeTime;
            c.a = t;
            levelFadeMaterial.color = c;
            HelpUtil.DrawScreenFilledQuad(levelFadeMaterial);
        }

        // Snaps to exactly fully covered so the fade-in starts from alpha 1.
        curFadeTime = fadeTime;
        t = 1f;

        // Restores full alpha. The scene is then loaded while the screen is covered, and this
        // coroutine keeps running because the object survives the load.
        c = inColor;

        // Load new level here
        SceneManager.LoadScene(sceneName);

        // Fade-in mirrors the fade-out, counting curFadeTime back down to zero.
        while (t > 0f)
        {
            yield return new WaitForEndOfFrame();
            curFadeTime -= Time.deltaTime;
            t = curFadeTime / fadeTime;
            c.a = t;
            levelFadeMaterial.color = c;
            HelpUtil.DrawScreenFilledQuad(levelFadeMaterial);
        }

        // Only now can another level change start.
        isLoadingLevel = false;
    }

    public void RegisterTeleporter(LevelTeleporter levelTeleporter)
    {
        registeredTeleporters.Add(levelTeleporter);
    }

    /// <summary>
    /// Linear search that returns the first teleporter with a matching id, or null when none
    /// matches.
    /// </summary>
    private LevelTeleporter GetLevelTeleporter(int id)
    {
        for (int i = 0; i < registeredTeleporters.Count; ++i)
        {
            if (registeredTeleporters[i].GetTeleporterId() == id)
            {
                return registeredTeleporters[i];
            }
        }
        return null;
    }

    public Checkpoint GetCheckpoint(int id)
    {
        for (int i = 0; i < registeredCheckpoints.Count; ++i)
        {
            if (registeredCheckpoints[i].GetCheckpointId() == id)
            {
                return registeredCheckpoints[i];
            }
        }
        return null;
    }

    public void RegisterCheckpoint(Checkpoint checkpoint)
    {
        registeredCheckpoints.Add(checkpoint);
    }

    public class SpawnInfo
    {
        public enum SpawnType { Unknown, LevelTeleporter, Checkpoint }
        public SpawnType spawnType;
        public bool success;
        public Vector3 pos;

        public SpawnInfo()
        {
        }

        public SpawnInfo(SpawnType type, bool success, Vector3 pos)
        {
            this.spawnType = type;
            this.success = success;
            this.pos = pos;
        }
    }

    /// <summary>
    /// Spawn priority: a one-shot debug load uses the saved player coordinates, then the teleporter
    /// matching targetTeleporterId, then the checkpoint stored in the current save. The scene's
    /// teleporters and checkpoints must already have registered.
    /// </summary>
    public SpawnInfo GetPlayerSpawnPos()
    {
        SaveGame savegame = SaveGameManager.Instance.GetCurrentLoadedSaveGame();
        if (debugLoad)
        {
            // Cleared here, so only the first spawn after EnableDebugLoad uses the saved position.
            debugLoad = false;
            return new SpawnInfo(SpawnInfo.SpawnType.Unknown, true, new Vector3(savegame.playerPosX, savegame.playerPosY, 0f));
        }


        LevelTeleporter teleporter = GetLevelTeleporter(targetTeleporterId);
        if (teleporter)
        {
            return new SpawnInfo(SpawnInfo.SpawnType.LevelTeleporter, true, teleporter.GetSpawnPos().transform.position);
        }

        Checkpoint checkpoint = GetCheckpoint(savegame.checkpointId);
        if (checkpoint)
        {
            return new SpawnInfo(SpawnInfo.SpawnType.Checkpoint, true, checkpoint.GetPlayerSpawnPos());
        }
        Debug.LogWarning("Could not find StartPos for player! TargetTeleporterId: " + targetTeleporterId + ", Checkpoint id: " + savegame.checkpointId);
        // success false tells the caller no spawn point was found, and pos is then only the
        // origin.
        return new SpawnInfo(SpawnInfo.SpawnType.Unknown, false, Vector3.zero);
    }

    public StaticDecal GetBloodDecalPrefab(int id)
    {
        // There is no bounds check here or in GetBloodSplatterPrefab; id must lie between 0 and
        // the matching count minus 1, or the array access throws.
        return bloodDecalPrefabs[id];
    }

    public int GetNumBloodDecals()
    {
        return bloodDecalPrefabs.Length;
    }

    public BloodSplatter GetBloodSplatterPrefab(int id)
    {
        return bloodSplatterPrefabs[id];
    }

    public int GetNumBloodSplatters()
    {
        return bloodSplatterPrefabs.Length;
    }

    public void ApplyLevelInfo(LevelInfo levelInfo)
    {
        levelName = levelInfo.levelName;
        if (UIManager.Instance)
        {
            // Skipped when no UIManager exists, but the level name is stored either way.
            UIManager.Instance.SetLevelText(levelName, levelInfo.triggersLevelDisplay);
        }
    }

    public WorldTextBox CreateDialogueBox(Dialogue dialogue, GameObject dialogueAnchor)
    {
        GameObject wtbGo = GameObject.Instantiate(worldTextBoxPrefab.gameObject);
        WorldTextBox wtb = wtbGo.GetComponent<WorldTextBox>();
        wtb.SetAnchor(dialogueAnchor);
        wtb.SetDialogue(dialogue);
        return wtb;
    }

    public void SaveIn(float seconds)
    {
        // Requests made while a save is pending are ignored, so several triggers within the delay
        // produce a single save.
        if (triggeredSaveInSeconds)
        {
            return;
        }
        triggeredSaveInSeconds = true;
        StartCoroutine(_SaveIn(seconds));
    }

    private IEnumerator _SaveIn(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        SaveGameManager.Instance.SaveCurrentSlot(false);
        // Cleared only after the save has run, so the next SaveIn starts a new delay.
        triggeredSaveInSeconds = false;
    }

    public PickupItem DropLootBag(Vector3 pos, List<Item.Stack> itemStacks)
    {
        GameObject pickUpItemGO = Instantiate(pickUpItemPrefab.gameObject);
        pickUpItemGO.transform.position = pos;
        PickupItem pickupItem = pickUpItemGO.GetComponent<PickupItem>();
        pickupItem.SetMode(PickupItem.UseMode.OncePerLevel);
        pickupItem.SetItems(itemStacks);
        return pickupItem;
    }

    public GameObject CreateHealEffect()
    {
        return GameObject.Instantiate(healEffectPrefab);
    }

    public GameObject CreateManaEffect()
    {
        return GameObject.Instantiate(manaEffectPrefab);
    }

    public LevelInfo GetLevelInfo()
    {
        return levelInfo;
    }

    public Vector2 GetPlayerHealthAndMana()
    {
        // x is the health fraction and y the mana fraction, both taken at the last Reset.
        return new Vector2(playerHealthPercent, playerManaPercent);
    }
}
