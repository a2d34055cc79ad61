/*
 * Builds the runtime objects a scene needs with the Build helpers, connecting components through
 * chained Set calls and taking shared ScriptableObjects and prefabs from a GameAssets instance.
 * LevelBase is the entry point for a playable level: it creates the managers, then the HUD, then
 * the level info, fog and rain. Player, Cameras and the Make methods each place one piece.
 * MakeActor is the common core that Player, MakeSkeleton and MakeZombie extend, and Ai and Attack
 * add child objects to an actor root. Layer numbers come from the GameAssets constants, so which
 * objects collide follows the pairs that RegisterLayers enables.
 */
using UnityEngine;
using UnityEngine.UI;
using static Build;

// Scene data shared by the scenes: the persistent managers, the level HUD, the player, cameras and actors.
public static class CommonScene
{
    /// <summary>
    /// The save, sound, item and joystick managers are created on every call; the LevelManager is
    /// created only when withLevelManager is true. The layer name strings given to LevelManager are
    /// the same names RegisterLayers gives to layers 8 through 16, so the two places have to be
    /// kept in step.
    /// </summary>
    public static void Managers(GameAssets a, bool withLevelManager)
    {
        Obj("SaveGameManager").AddComponent<SaveGameManager>().Set("defaultScene", a.level1Scene);
        // A single AudioSource on the SoundManager object itself serves as the current background
        // music, while the hidden passage sound is a separate MySound child.
        GameObject sound = Obj("SoundManager");
        sound.AddComponent<SoundManager>().Set("currentBackgroundMusic", sound.AddComponent<AudioSource>())
            .Set("hiddenPassageSound", Sound("Hidden Passage Sound", sound));
        if (withLevelManager)
        {
            Obj("LevelManager").AddComponent<LevelManager>().Set("levelFadeMaterial", a.fadeMaterial).Set("levelFadeTime", 0.5f)
                .Set("miniGhostPrefab", a.miniGhost).Set("damageTextPrefab", a.damageText)
                .Set("bloodSplatterPrefabs", new[] { a.bloodSplatter }).Set("bloodDecalPrefabs", new[] { a.bloodDecal })
                .Set("worldTextBoxPrefab", a.worldTextBox).Set("pickUpItemPrefab", a.lootBag)
                .Set("healEffectPrefab", a.healEffect).Set("manaEffectPrefab", a.manaEffect)
                .Set("friendlyLayerName", "Friendly").Set("friendlyProjectileLayerName", "FriendlyProjectile")
                .Set("hostileLayerName", "Hostile").Set("hostileProjectileLayerName", "HostileProjectile")
                .Set("bigObstacleLayerName", "BigObstacle").Set("smallObstacleLayerName", "SmallObstacle").Set("noneLayerName", "None")
                .Set("obstacleColliderLayerName", "ObstacleCollider").Set("obstacleOnlyLayerName", "ObstacleOnly");
        }
        // The database receives all twelve items from GameAssets.allItems, including the sword and
        // the fireball.
        Obj("ItemDatabase").AddComponent<ItemDatabase>().Set("items", a.allItems);
        Obj("JoystickManager").AddComponent<JoystickManager>();
    }

    /// <summary>
    /// The order is fixed: managers including a LevelManager, then the HUD, then a LevelInfo with a
    /// warm player light colour and fog turned on. Fog and Rain objects are created in every level;
    /// the rain flag only reaches LevelInfo.
    /// </summary>
    public static void LevelBase(GameAssets a, string levelName, Color ambient, bool rain)
    {
        Managers(a, true);
        Hud(a);
        Obj("LevelInfo").AddComponent<LevelInfo>().Set("levelName", levelName).Set("ambientColor", ambient)
            .Set("playerLightColor", new Color(1f, 0.8f, 0.6f)).Set("fogActive", true).Set("rainActive", rain);
        Obj("Fog").AddComponent<FogBehavior>();
        Obj("Rain").AddComponent<RainBehavior>();
    }

    /// <summary>
    /// Builds the whole UI tree under one UI root. Each panel is filled while its object is still
    /// active and is deactivated only afterwards, so its children exist but stay hidden. The flash
    /// images and the pick-up text are hidden by disabling the component instead, which keeps their
    /// objects active. The UIManager, added last on the UI root, receives references to every panel
    /// and widget made above.
    /// </summary>
    private static void Hud(GameAssets a)
    {
        GameObject ui = Obj("UI");
        UIHealthBar healthBar = HealthBar("HealthBar", ui);
        GameObject manaBarGo = Obj("ManaBar", ui);
        // The mana bar is assembled by hand from a bare Slider and a disabled ManaFlash image
        // rather than through Bar, so it has no Fill or Background children.
        manaBarGo.AddComponent<Slider>();
        Image manaFlash = Picture("ManaFlash", manaBarGo);
        manaFlash.enabled = false;
        UIManaBar manaBar = manaBarGo.AddComponent<UIManaBar>().Set("flashImage", manaFlash);

        // The boss bar reuses the health bar builder. Its name label is a child of the bar, so
        // deactivating the bar hides the name as well.
        UIHealthBar bossBar = HealthBar("BossBar", ui);
        Text bossName = Label("BossName", bossBar.gameObject);
        bossBar.gameObject.SetActive(false);

        GameObject defeated = Obj("BossDefeated", ui);
        BossDefeatedUI bossDefeated = defeated.AddComponent<BossDefeatedUI>().Set("background", Picture("Background", defeated))
            .Set("textBackground", Picture("TextBackground", defeated)).Set("text", Label("Text", defeated, "Boss defeated"));
        defeated.SetActive(false);

        GameObject inventoryGo = Obj("Inventory", ui);
        GameObject window = Obj("InventoryWindow", inventoryGo);
        Text pickUp = Label("PickUpText", inventoryGo);
        pickUp.enabled = false;
        // Only the window is deactivated later; the inventory root stays active, so the pick-up
        // text placed directly under the root can still be shown. The three equip set buttons are
        // passed as one array, in the order 1, 2, 3.
        UIInventory inventory = inventoryGo.AddComponent<UIInventory>().Set("windowRoot", window).Set("pickUpText", pickUp)
            .Set("listText", Label("ItemList", window)).Set("descriptionText", Label("ItemDescription", window))
            .Set("previousButton", Button("PreviousItem", window)).Set("nextButton", Button("NextItem", window))
            .Set("quickSlotButton", Button("QuickSlotItem", window))
            .Set("equipSetButtons", new[] { Button("EquipSet1", window), Button("EquipSet2", window), Button("EquipSet3", window) });
        window.SetActive(false);

        // Controls is a sibling of PauseMenu under UI, not its child. Its back button can
        // therefore be shown while the pause menu is hidden, and the reverse. Both start inactive.
        GameObject pauseGo = Obj("PauseMenu", ui);
        GameObject controls = Obj("Controls", ui);
        Label("ControlsText", controls, "Move: WASD  Attack: mouse  Dodge: space  Activate: E");
        Button resume = Button("Resume", pauseGo);
        // The resume button gets two separate AudioSources: one on its own object for entering and
        // one on a ClickAudio child for clicking.
        resume.gameObject.AddComponent<SoundOnEnter>().Set("enterAudio", resume.gameObject.AddComponent<AudioSource>())
            .Set("clickAudio", Obj("ClickAudio", resume.gameObject).AddComponent<AudioSource>());
        UIGamePauseMenu pause = pauseGo.AddComponent<UIGamePauseMenu>().Set("resumeButton", resume)
            .Set("mainMenuButton", Button("MainMenu", pauseGo)).Set("exitButton", Button("Exit", pauseGo))
            .Set("controlsButton", Button("ControlsButton", pauseGo)).Set("controlsBackButton", Button("ControlsBack", controls))
            .Set("targetScene", a.menuScene);
        pauseGo.SetActive(false);
        controls.SetActive(false);

        UIAttributeScreen attributes = AttributeScreen(a, ui);
        attributes.gameObject.SetActive(false);

        GameObject tooltipGo = Obj("Tooltip", ui);
        TooltipWindow tooltip = tooltipGo.AddComponent<TooltipWindow>().Set("text", Label("TooltipText", tooltipGo));
        tooltipGo.SetActive(false);

        GameObject gameOverGo = Obj("GameOver", ui);
        UIGameOverScreen gameOver = gameOverGo.AddComponent<UIGameOverScreen>().Set("gameOverImage", Picture("GameOverImage", gameOverGo))
            .Set("gameOverText", Label("GameOverText", gameOverGo, "You died")).Set("lostExpText", Label("LostExpText", gameOverGo, "Half of your exp is lost"))
            .Set("restartText", Label("RestartText", gameOverGo, "Press any key")).Set("diedSound", Sound("Died Sound", gameOverGo));
        gameOverGo.SetActive(false);

        Image quickFlash = Picture("QuickItemFlash", ui);
        quickFlash.enabled = false;
        // Every Label, Picture and Button created inline here becomes a direct child of UI. The
        // previous, current and next quick item slots each pair an image with a count label.
        ui.AddComponent<UIManager>().Set("playerHealthBar", healthBar).Set("playerManaBar", manaBar)
            .Set("expText", Label("ExpText", ui)).Set("gameOverScreen", gameOver).Set("levelText", Label("LevelText", ui))
            .Set("bossBar", bossBar).Set("bossNameText", bossName).Set("bossDefeatedUI", bossDefeated)
            .Set("weaponImage", Picture("WeaponIcon", ui)).Set("spellImage", Picture("SpellIcon", ui)).Set("equipSetText", Label("EquipSet", ui))
            .Set("prevQuickItemImage", Picture("PrevQuickItem", ui)).Set("prevQuickItemText", Label("PrevQuickCount", ui))
            .Set("curQuickItemImage", Picture("CurQuickItem", ui)).Set("curQuickItemText", Label("CurQuickCount", ui))
            .Set("nextQuickItemImage", Picture("NextQuickItem", ui)).Set("nextQuickItemText", Label("NextQuickCount", ui))
            .Set("quickItemFlashImage", quickFlash).Set("uiInventory", inventory).Set("pauseMenu", pause).Set("attributeScreen", attributes)
            .Set("controlsScreen", controls).Set("tooltipWindow", tooltip).Set("debugText", Label("DebugText", ui));
    }

    /// <summary>
    /// Wraps Bar: the Fill and Background images returned through the out parameters become the
    /// UIHealthBar's foreground and background, on the slider's own object.
    /// </summary>
    private static UIHealthBar HealthBar(string name, GameObject parent)
    {
        Slider slider = Bar(name, parent, out Image foreground, out Image background);
        return slider.gameObject.AddComponent<UIHealthBar>().Set("foreground", foreground).Set("background", background);
    }

    /// <summary>
    /// Public, and it takes the parent as a parameter, so the screen can be built outside the HUD
    /// too. The caller decides when to hide it, as Hud does right after this returns.
    /// </summary>
    public static UIAttributeScreen AttributeScreen(GameAssets a, GameObject parent)
    {
        GameObject screen = Obj("AttributeScreen", parent);
        UIAttributeScreen attributes = screen.AddComponent<UIAttributeScreen>().Set("characterNameText", Label("CharacterName", screen))
            .Set("manaTextValue", Label("ManaValue", screen)).Set("healthTextValue", Label("HealthValue", screen))
            .Set("unspendPointsText", Label("UnspentPoints", screen)).Set("playerActorInfo", a.playerInfo).Set("lvlText", Label("LevelValue", screen));
        // The names and tooltips arrays are matched by index, so both must list the four
        // attributes in the same order.
        string[] names = { "Power", "Swiftness", "Resistance", "Willpower" };
        TooltipText[] tooltips = { a.powerTooltip, a.swiftnessTooltip, a.resistanceTooltip, a.willpowerTooltip };
        for (int i = 0; i < names.Length; i++)
        {
            // Member keys are derived from the display name. For i = 0, "Power" gives the buttons
            // IncreasePower and DecreasePower, the label PowerPoints, and the Set keys
            // increasePowerButton, decreasePowerButton and powerPointsText. Only the increase
            // buttons carry a tooltip.
            string key = names[i].ToLowerInvariant();
            Button increase = Button("Increase" + names[i], screen);
            increase.gameObject.AddComponent<TooltipElement>().Set("tooltipText", tooltips[i]);
            attributes.Set("increase" + names[i] + "Button", increase).Set("decrease" + names[i] + "Button", Button("Decrease" + names[i], screen))
                .Set(key + "PointsText", Label(names[i] + "Points", screen));
        }
        return attributes;
    }

    // An Actor with its rigid body, visual (animator) and Health child, as the actor prefabs hold it.
    public static Actor MakeActor(GameObject root, ActorInfo info, int healthLayer, RuntimeAnimatorController controller, Actor.OnDeathBehavior onDeath)
    {
        // The root sits on the ObstacleCollider layer with a small 0.3 circle and a Rigidbody2D
        // with drag 10. RegisterLayers never re-enables ObstacleCollider against itself, so actor
        // roots pass through one another and meet only Interactable and Trigger objects.
        root.layer = GameAssets.ObstacleCollider;
        Circle(root, 0.3f);
        root.AddComponent<Rigidbody2D>().drag = 10f;
        Actor actor = root.AddComponent<Actor>();
        GameObject visual = Obj("Visual", root);
        SpriteRenderer sprite = SpriteOn(visual);
        Animator animator = visual.AddComponent<Animator>();
        animator.runtimeAnimatorController = controller;
        ActorAnimator actorAnimator = visual.AddComponent<ActorAnimator>().Set("actor", actor).Set("animator", animator);
        // The Health child sits 0.5 above the root on healthLayer, which is Friendly for the
        // player and Hostile for enemies, and has its own larger 0.4 circle. RegisterLayers pairs
        // projectile and detector layers with Friendly and Hostile, so hits and detection land on
        // this collider, not on the root's.
        GameObject healthGo = Obj("Health", root, 0f, 0.5f, healthLayer);
        Health health = healthGo.AddComponent<Health>().Set("myCollider", Circle(healthGo, 0.4f)).Set("actor", actor).Set("rootObject", root);
        healthGo.AddComponent<BleedOnHit>();
        // Both hit sounds are children of the Health object, and randomize is off.
        healthGo.AddComponent<SoundOnHit>().Set("sounds", new[] { Sound("Hit 1", healthGo), Sound("Hit 2", healthGo) }).Set("randomize", false);
        visual.AddComponent<SpriteInviBlink>().Set("spriteRenderer", sprite).Set("health", health).Set("blinkColor", Color.red);
        // The root itself is used as the sort pivot. The Actor's references are filled last, once
        // every child object exists.
        return actor.Set("actorInfo", info).Set("sortPivot", root).Set("health", health).Set("visualRoot", visual).Set("actorAnimator", actorAnimator).Set("onDeathMode", onDeath);
    }

    public static AttackAction Attack(GameObject actor, Projectile projectile, float manaCost, Damage damage)
    {
        // The default attack: an Attack child with start, charge and release times of 0.3 each,
        // which makes its maximum charge time 0.3 as well.
        return AttackOn(Obj("Attack", actor), projectile, manaCost, damage, 0.3f, 0.3f, 0.3f);
    }

    // An AttackAction on go; its charge animation time is also its longest charge.
    public static AttackAction AttackOn(GameObject go, Projectile projectile, float manaCost, Damage damage, float startTime, float chargeTime, float releaseTime)
    {
        // percentTrigger is 0.3 for every attack built here, including the hand prefabs from
        // GameAssets.MakeHand.
        return go.AddComponent<AttackAction>().Set("spawnPrefab", projectile).Set("damage", damage).Set("manaCost", manaCost)
            .Set("percentTrigger", 0.3f).Set("startAnimationTime", startTime).Set("chargeAnimationTime", chargeTime)
            .Set("releaseAnimationTime", releaseTime).Set("maxChargeTime", chargeTime);
    }

    /// <summary>
    /// Call this after MakeActor, because the health comes from actor.GetHealth(). It adds a
    /// Detector child on the Detector layer with a fixed circle of radius 1; RegisterLayers lets
    /// that layer meet only Friendly. The target mask is 1 &lt;&lt; 8 = 256, the bit for the
    /// Friendly layer.
    /// </summary>
    public static AIActor Ai(GameObject root, Actor actor, float aggroRadius)
    {
        GameObject detectorGo = Obj("Detector", root, 0f, 0f, GameAssets.Detector);
        ColliderDetector detector = detectorGo.AddComponent<ColliderDetector>().Set("theCollider", Circle(detectorGo, 1f));
        return root.AddComponent<AIActor>().Set("health", actor.GetHealth()).Set("colliderDetector", detector)
            .Set("targetMask", (LayerMask)(1 << GameAssets.Friendly)).Set("aggroRadius", aggroRadius);
    }

    public static PlayerActor Player(GameAssets a, float x, float y)
    {
        // The player is made at the scene root, with OnDeathBehavior.None and the Friendly health
        // layer. The camera focus point is the Health child, 0.5 above the root, not the root
        // itself.
        GameObject root = Obj("Player", null, x, y);
        Actor actor = MakeActor(root, a.playerInfo, GameAssets.Friendly, a.actorController, Actor.OnDeathBehavior.None)
            .Set("lookFeedbackPrefab", a.lookFeedback);
        GameObject health = actor.GetHealth().gameObject;
        GameObject manaEffect = Obj("ManaHitEffect", root);
        root.AddComponent<ManaHitRestore>().Set("actor", actor).Set("effectRoot", manaEffect);
        GameObject use = Obj("UseAction", root);
        // The activate action spawns the activate projectile prefab in ReUse mode, triggering at
        // 0.5 of its 0.3 animation.
        ActivateAction useAction = use.AddComponent<ActivateAction>().Set("activatePrefab", a.activateProjectile)
            .Set("mode", AttackAction.AttackMode.ReUse).Set("percentTrigger", 0.5f).Set("animationDuration", 0.3f);
        // Compared with the skeleton's dodge, this one also sets makesInvi and
        // blockMovementPercent 0.5, and it uses force 8 instead of 5.
        DodgeAction dodge = Obj("DodgeAction", root).AddComponent<DodgeAction>().Set("cooldown", 1f).Set("force", 8f)
            .Set("makesInvi", true).Set("blockMovementPercent", 0.5f).Set("dodgeAnimationTime", 0.3f).Set("useSound", Sound("Dodge Sound", root));
        GameObject levelUp = Obj("LevelUp", root);
        // LevelUp carries an animator and a sound, both driven by the object being enabled, and
        // each has playOnFirst turned off.
        levelUp.AddComponent<OnEnableAnimation>().Set("animator", levelUp.AddComponent<Animator>()).Set("animationTime", 1f).Set("playOnFirst", false);
        levelUp.AddComponent<OnEnableSound>().Set("sound", Sound("Level Up Sound", levelUp)).Set("playOnFirst", false);
        // The 1.5 radius circle is on the ObstacleCollider layer, which RegisterLayers lets meet
        // Interactable objects such as checkpoints, teleporters and loot bags.
        GameObject feedback = Obj("InteractFeedback", root, 0f, 0f, GameAssets.ObstacleCollider);
        Circle(feedback, 1.5f);
        PlayerLookFeedback lookFeedback = feedback.AddComponent<PlayerLookFeedback>().Set("animator", feedback.AddComponent<Animator>()).Set("transitionTime", 0.2f);
        feedback.AddComponent<ActivatableFeedback>().Set("playerLookFeedback", lookFeedback);
        GameObject light = Obj("Light", root);
        // The hands sit symmetrically at x 0.3 and -0.3, y 0.4 from the root. The start inventory
        // holds nine stacks; the mana potion stack has two and every other stack has one.
        return root.AddComponent<PlayerActor>().Set("healthPotion", a.healthPotion).Set("camFocusPoint", health)
            .Set("lightSource", SpriteOn(light)).Set("useAction", useAction).Set("dodgeAction", dodge)
            .Set("weaponHand", Obj("WeaponHand", root, 0.3f, 0.4f)).Set("magicHand", Obj("MagicHand", root, -0.3f, 0.4f))
            .Set("quickItemSound", Sound("Quick Item Sound", root)).Set("levelUpRoot", levelUp)
            .Set("startItems", new[]
            {
                new Item.Stack(a.sword, 1), new Item.Stack(a.fireball, 1), new Item.Stack(a.manaPotion, 2), new Item.Stack(a.regenerationPotion, 1),
                new Item.Stack(a.healthAndManaPotion, 1), new Item.Stack(a.skillPoint, 1), new Item.Stack(a.teleportStone, 1),
                new Item.Stack(a.ghostSummon, 1), new Item.Stack(a.musicBox, 1)
            });
    }

    // The cameras and the screen effects; made after the player, whom the game camera follows from its Start.
    public static void Cameras(GameAssets a)
    {
        // The main camera holds the distortion effect at QueueId 2, and the separate light camera
        // holds the lighting effect at QueueId 1. Both feed the same ScreenEffectedCam and share
        // one effect material.
        GameObject main = Obj("Main Camera");
        Camera camera = main.AddComponent<Camera>();
        ScreenEffectedCam effected = main.AddComponent<ScreenEffectedCam>();
        main.AddComponent<ScreenDistortion>().Set("target", effected).Set("QueueId", 2).Set("ScreenEffectMaterial", a.effectMaterial);
        GameObject lightGo = Obj("Light Camera");
        lightGo.AddComponent<Camera>();
        ScreenLighting lighting = lightGo.AddComponent<ScreenLighting>().Set("effectTarget", effected).Set("QueueId", 1).Set("ScreenEffectMaterial", a.effectMaterial);
        // GameCamera lives on the main camera and receives the lighting component from the other
        // camera object.
        main.AddComponent<GameCamera>().Set("screenLightning", lighting).Set("allowedDistance", 0.5f).Set("speed", 5f)
            .Set("defaultShakeStrength", 0.1f).Set("defaultShakeDuration", 0.2f).Set("zoomDeathSpeed", 0.5f).Set("zoomDeathTime", 2f);
        GameObject overlay = Obj("Overlay Camera");
        overlay.AddComponent<Camera>();
        // The overlay camera is handed the main Camera to follow, with a depth adder of 1.
        overlay.AddComponent<ApplyCamSizeAndDepth>().Set("listenedCam", camera).Set("camDepthAdder", 1);
        GameObject blood = Obj("ScreenBlood");
        blood.AddComponent<ScreenBloodEffect>().Set("image", blood.AddComponent<Image>());
    }

    public static Checkpoint MakeCheckpoint(GameAssets a, string name, int id, float x, float y)
    {
        // The root is on the Interactable layer with a 0.6 circle, so the player's interact
        // feedback and friendly projectiles can reach it. The Checkpoint component and its
        // animator live on the Flame child, while the Activatable stays on the root; the listener
        // registered at the end links the two. The spawn point is 1 unit below the root.
        GameObject root = Obj(name, null, x, y, GameAssets.Interactable);
        Circle(root, 0.6f);
        Activatable activatable = root.AddComponent<Activatable>();
        GameObject flame = Obj("Flame", root);
        SpriteOn(flame);
        Animator animator = flame.AddComponent<Animator>();
        animator.runtimeAnimatorController = a.checkpointController;
        Checkpoint checkpoint = flame.AddComponent<Checkpoint>().Set("checkPointId", id).Set("checkpointAnimator", animator)
            .Set("playerSpawnPos", Obj("SpawnPos", root, 0f, -1f)).Set("activateSound", Sound("Checkpoint Sound", root));
        activatable.onActivation.AddPersistentListener(checkpoint.Activate);
        return checkpoint;
    }

    public static LevelTeleporter MakeTeleporter(string name, float x, float y, int id, SceneReference target, int targetId, Item neededItem, Dialogue noItemDialogue)
    {
        // Unlike a checkpoint, everything sits on the root: the Interactable layer, a 0.8 circle,
        // sprite, animator and Activatable. id and targetId are stored as teleporterId and
        // targetTeleporterId, and the spawn point is 1.5 below the root.
        GameObject root = Obj(name, null, x, y, GameAssets.Interactable);
        Circle(root, 0.8f);
        SpriteOn(root);
        Activatable activatable = root.AddComponent<Activatable>();
        return root.AddComponent<LevelTeleporter>().Set("activatable", activatable).Set("teleporterAnimator", root.AddComponent<Animator>())
            .Set("targetSpawnPos", Obj("SpawnPos", root, 0f, -1.5f)).Set("targetScene", target).Set("targetTeleporterId", targetId)
            .Set("teleporterId", id).Set("neededItem", neededItem).Set("noItemDialogue", noItemDialogue);
    }

    public static Activatable MakePlayerEnterEvent(string name, float x, float y, float radius)
    {
        // It is on the Trigger layer, which RegisterLayers lets meet only ObstacleCollider, so
        // only actor roots and the player's interact feedback can touch it. It has its own
        // Rigidbody2D and, unlike checkpoints, does not trigger the player look feedback. It
        // returns the Activatable, not the PlayerEnterEvent.
        GameObject root = Obj(name, null, x, y, GameAssets.Trigger);
        Circle(root, radius);
        root.AddComponent<Rigidbody2D>();
        Activatable activatable = root.AddComponent<Activatable>().Set("triggersPlayerLookFeedback", false);
        root.AddComponent<PlayerEnterEvent>().Set("activatable", activatable);
        return activatable;
    }

    public static SkeletonActor MakeSkeleton(GameAssets a, string name, GameObject parent, float x, float y, bool waitForTrigger)
    {
        // parent may be null, which places the skeleton at the scene root through Obj.
        GameObject root = Obj(name, parent, x, y);
        Actor actor = MakeActor(root, a.skeletonInfo, GameAssets.Hostile, a.actorController, Actor.OnDeathBehavior.DeathAnimation);
        AIActor ai = Ai(root, actor, 5f);
        GameObject dodge = Obj("Dodge", root);
        // startOnFloor and waitForTrigger both take the same flag. The skeleton's dodge sets only
        // cooldown, force and animation time. Approach has weight 2, and the two circling patterns
        // leave weightToChoose at its default.
        return root.AddComponent<SkeletonActor>().Set("lightObject", Obj("Light", root))
            .Set("attackAction", Attack(root, a.enemySlash, 0f, new Damage { minDmg = 5f, maxDmg = 8f }))
            .Set("dodgeAction", dodge.AddComponent<DodgeAction>().Set("cooldown", 1f).Set("force", 5f).Set("dodgeAnimationTime", 0.3f))
            .Set("attackRange", 1.5f).Set("runAwayDistance", 0.8f).Set("startOnFloor", waitForTrigger).Set("waitForTrigger", waitForTrigger)
            .Set("allowMovementChange", true).Set("allowIdle", true)
            .Set("movementPatterns", new[]
            {
                new SkeletonActor.SkeletonMovementInfo { movement = SkeletonActor.SkeletonMovement.Approach, weightToChoose = 2f },
                new SkeletonActor.SkeletonMovementInfo { movement = SkeletonActor.SkeletonMovement.LeftCircle },
                new SkeletonActor.SkeletonMovementInfo { movement = SkeletonActor.SkeletonMovement.RightCircle }
            });
    }

    public static ZombieActor MakeZombie(GameAssets a, string name, float x, float y, ActorInfo info, bool waitForTrigger)
    {
        GameObject root = Obj(name, null, x, y);
        // Zombies use the hidden actor controller, the one whose state list starts with Hidden
        // rather than Idle.
        Actor actor = MakeActor(root, info, GameAssets.Hostile, a.hiddenActorController, Actor.OnDeathBehavior.DeathAnimation);
        Ai(root, actor, 6f);
        // root.GetComponent finds the root's 0.3 obstacle circle, and the Health object's
        // GetComponent finds its own 0.4 circle. Both start disabled and are handed to
        // ZombieActor, so neither takes part in physics until something re-enables them.
        Collider2D obstacle = root.GetComponent<Collider2D>();
        Collider2D combat = actor.GetHealth().GetComponent<Collider2D>();
        obstacle.enabled = false;
        combat.enabled = false;
        ZombieActor zombie = root.AddComponent<ZombieActor>().Set("hurtSound", Sound("Hurt", root)).Set("sound", Sound("Groan", root))
            .Set("combatCollider", combat).Set("obstacleCollider", obstacle).Set("appearRadius", 4f).Set("attackRadius", 1.2f)
            .Set("waitForTrigger", waitForTrigger);
        // slashAction is assigned directly on the returned ZombieActor instead of through Set. Its
        // slash deals 8 to 12, against the skeleton's 5 to 8.
        zombie.slashAction = Attack(root, a.enemySlash, 0f, new Damage { minDmg = 8f, maxDmg = 12f });
        return zombie;
    }
}
