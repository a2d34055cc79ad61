/*
 * Builds the two game levels in code. Each public method creates the level's GameObjects, adds
 * components to them and wires them together with chained Set calls and persistent event
 * listeners. Prefabs, dialogues, controllers and scenes all come from GameAssets.Current. Level1
 * sets up a keyed gate with a lever, a loot bag, a hidden bridge unlocked by a progression flag,
 * breakable props and the teleporter to Level2. Level2 sets up the return teleporter, an arena
 * gate driven by a skeleton army, and two bosses. MakeGate and Event are helpers shared by both
 * levels.
 */
using System.Collections.Generic;
using UnityEngine;
using static Build;
using static CommonScene;

// Scene data of the two levels.
public static class LevelScenes
{
    public static void Level1()
    {
        GameAssets a = GameAssets.Current;
        LevelBase(a, "Crypt Gardens", new Color(0.2f, 0.2f, 0.3f), true);

        // The checkpoint numbers here are -1 and 0, and Level2 adds checkpoint 1.
        MakeCheckpoint(a, "Checkpoint Start", -1, 0f, -1f);
        MakeCheckpoint(a, "Checkpoint Gate", 0, 14f, -1f);

        GameObject sign = Obj("Sign", null, 2f, 2f, GameAssets.Interactable);
        Circle(sign, 0.5f);
        SpriteOn(sign);
        sign.AddComponent<Activatable>();
        // Each Set call pairs a field name with a value and returns the same component, so the
        // calls can chain and the result can be stored in a typed local.
        sign.AddComponent<ActivateDialogue>().Set("dialogueDisplayPoint", sign).Set("dialogue", a.signDialogue);

        // The bag holds one gate key, which is the key of the gate below, and one crypt amulet,
        // which is the item passed to the Level1 teleporter.
        PickupItem bag = a.MakeLootBag(null, "Loot Bag", -2f, 2f, PickupItem.UseMode.OncePerGame, new Item.Stack(a.gateKey, 1), new Item.Stack(a.cryptAmulet, 1));
        // The glow is taken to be the bag's first child, and picking up the bag disables it.
        ToggleGameObject glow = bag.transform.GetChild(0).gameObject.AddComponent<ToggleGameObject>();
        bag.onPickUpEvent.AddPersistentListener(glow.Disable);

        Gate gate = MakeGate(a, "Gate", 10f, -2f, a.gateKey, false);
        GameObject lever = Obj("Gate Lever", null, 11.5f, -2f);
        SpriteOn(lever);
        ToggleSprite toggle = lever.AddComponent<ToggleSprite>().Set("onSprite", Placeholder("Lever On")).Set("offSprite", Placeholder("Lever Off"));
        // The gate's onOpen is replaced by a new event that holds only the lever's Toggle, so the
        // lever sprite flips each time the gate opens.
        gate.Set("onOpen", Event(toggle.Toggle));

        // The numbers 0 and 1 mirror the Level2 teleporter, which passes 1 and 0. This one passes
        // the crypt amulet and noAmuletDialogue, while the Level2 teleporters pass null for both.
        MakeTeleporter("Crypt Teleporter", 16f, 0f, 0, a.level2Scene, 1, a.cryptAmulet, a.noAmuletDialogue);

        Activatable bridgeTrigger = MakePlayerEnterEvent("Bridge Trigger", 6f, 3f, 0.8f);
        // The bridge starts inactive. Entering the trigger sets it active and also sets
        // TutorialFinished, the flag the blocker's ConditionalRemoval is keyed to.
        GameObject bridge = Obj("Hidden Bridge", null, 6f, 5f).Inactive();
        SpriteOn(bridge);
        bridgeTrigger.gameObject.AddComponent<TriggerActive>().Set("activatable", bridgeTrigger).Set("active", true).Set("target", bridge);
        bridgeTrigger.gameObject.AddComponent<TriggerFlag>().Set("activatable", bridgeTrigger).flag = EProgressionFlags.TutorialFinished;
        GameObject blocker = Obj("Tutorial Blocker", null, 6f, 6f);
        SpriteOn(blocker);
        blocker.AddComponent<ConditionalRemoval>().flag = EProgressionFlags.TutorialFinished;

        GameObject pot = Obj("Pot", null, -3f, -2f, GameAssets.Hostile);
        Collider2D potCollider = Circle(pot, 0.4f);
        SpriteOn(pot);
        Health potHealth = pot.AddComponent<Health>().Set("myCollider", potCollider).Set("showDamageText", false);
        // Breaking the pot spawns between 2 and 4 shard prefabs and plays the pot sound.
        pot.AddComponent<DestroySplitter>().Set("health", potHealth).Set("splitterObjects", new[] { a.potShard })
            .Set("minNumSplitter", 2).Set("maxNumSplitter", 4).Set("destroySoundPrefabs", new[] { a.potSound });

        GameObject cobweb = Obj("Cobweb", null, -4f, 3f, GameAssets.Hostile);
        Collider2D cobwebCollider = Circle(cobweb, 0.4f);
        SpriteOn(cobweb);
        cobweb.AddComponent<Health>().Set("myCollider", cobwebCollider).Set("showDamageText", false);
        cobweb.AddComponent<DestroyOnHit>();

        GameObject secret = Obj("Secret Passage", null, -6f, 0f, GameAssets.Hostile);
        Collider2D secretCollider = Box(secret, 1f, 2f);
        SpriteOn(secret);
        // A base health of 1000 is set only here; the pot and cobweb set no baseHealth.
        Health secretHealth = secret.AddComponent<Health>().Set("myCollider", secretCollider).Set("baseHealth", 1000f).Set("showDamageText", false);
        secret.AddComponent<SecretPassage>().Set("health", secretHealth);

        GameObject wall = Obj("Wall", null, 3f, -3f, GameAssets.BigObstacle);
        wall.isStatic = true;
        Box(wall, 2f, 0.5f);
        SpriteOn(wall);
        // 60 by 30 nodes of 0.5 units span 30 by 15 world units. The mask shifts 1 by the layer
        // index, so layer n becomes bit n (index 3 would give 8). Only the BigObstacle layer is
        // included, which holds the wall and the gate blockers.
        Obj("Grid").AddComponent<Grid>().Set("numNodesX", 60).Set("numNodesY", 30).Set("nodeSize", 0.5f)
            .Set("blockingMask", (LayerMask)(1 << GameAssets.BigObstacle));

        GameObject candle = Obj("Candle", null, 1f, 3f);
        // The value returned by SpriteOn is passed straight in as the animation's sprite field.
        candle.AddComponent<AlphaAnimation>().Set("sprite", SpriteOn(candle)).Set("minAlpha", 0.3f).Set("speed", 2f);
        candle.AddComponent<ScaleAnimation>().Set("MinScale", new Vector2(0.9f, 0.9f)).Set("MaxScale", new Vector2(1.1f, 1.1f)).Set("speed", 3f);

        GameObject raven = Obj("Raven", null, -8f, 6f);
        Animator ravenAnimator = raven.AddComponent<Animator>();
        ravenAnimator.runtimeAnimatorController = a.ravenController;
        SpriteOn(raven);
        GameObject ravenDetector = Obj("Detector", raven, 0f, 0f, GameAssets.Detector);
        Circle(ravenDetector, 3f);
        // The detector child is a circle of radius 3 whose ColliderDetector looks only at the
        // Friendly layer. The crow sound gets a random pitch between 0.8 and 1.2.
        raven.AddComponent<RavenActor>().Set("ravenAnimator", ravenAnimator).Set("moveSpeed", 4f).Set("minIdleTime", 1f).Set("maxIdleTime", 3f)
            .Set("chanceStartRemove", 0f).Set("crowSound", Sound("Crow", raven).Set("randomPitch", true).Set("minPitch", 0.8f).Set("maxPitch", 1.2f))
            .Set("detector", ravenDetector.AddComponent<ColliderDetector>().Set("desiredLayers", (LayerMask)(1 << GameAssets.Friendly)));

        Sound("Wind", Obj("Ambience"), MySound.Type.Ambient).Set("playOnStart", true).Set("volume", 0.5f);

        Player(a, 0f, 0f);
        Cameras(a);

        GameObject dummy = Obj("Battle Dummy", null, 0f, -10f);
        Actor dummyActor = MakeActor(dummy, a.dummyInfo, GameAssets.Hostile, a.actorController, Actor.OnDeathBehavior.Destroy);
        // The dummy starts facing down (0, -1) and shoots fireballs with a 2 second cooldown.
        dummy.AddComponent<BattleDummyActor>().Set("actor", dummyActor).Set("startLookDir", new Vector2(0f, -1f))
            .Set("dummyProjectilePrefab", a.dummyFireball).Set("fireballCooldown", 2f).Set("shootFireballs", true);

        MakeSkeleton(a, "Skeleton", null, 22f, 0f, false);
        MakeZombie(a, "Zombie", 22f, 6f, a.zombieInfo, false);
    }

    public static void Level2()
    {
        GameAssets a = GameAssets.Current;
        LevelBase(a, "Necropolis", new Color(0.1f, 0.05f, 0.15f), false);

        // This teleporter passes 1 and 0, mirroring the Level1 teleporter's 0 and 1.
        MakeTeleporter("Crypt Teleporter", 0f, 0f, 1, a.level1Scene, 0, null, null);
        MakeCheckpoint(a, "Checkpoint Necropolis", 1, 2f, 0f);
        MakeTeleporter("End Portal", 0f, -8f, 2, a.endScene, 0, null, null);

        // No key item is given, so MakeGate sets the open direction to Any. The gate starts open
        // so the player can walk into the arena.
        Gate arenaGate = MakeGate(a, "Arena Gate", 12f, -2f, null, true);
        GameObject armyGo = Obj("Skeleton Army", null, 18f, 0f);
        // i - 1 places the three skeletons at local y -1, 0 and 1 under the army object.
        for (int i = 0; i < 3; i++)
        {
            MakeSkeleton(a, "Army Skeleton " + i, armyGo, 0f, i - 1f, true);
        }
        SkeletonArmyBoss army = armyGo.AddComponent<SkeletonArmyBoss>().Set("skeletonArmyBossInfo", a.armyInfo);
        // Triggering the army closes and locks the gate, and defeating all its enemies unlocks and
        // opens it again. The trigger sits at x 14, past the gate at x 12, so the gate shuts
        // behind the player.
        army.onTrigger.AddPersistentListener(arenaGate.ForceCloseAndLock);
        army.onDefeatedAllEnemies.AddPersistentListener(arenaGate.ForceUnlockAndOpen);
        MakePlayerEnterEvent("Army Trigger", 14f, 0f, 1f).onActivation.AddPersistentListener(army.TriggerStart);

        Player(a, 0f, 0f);
        Cameras(a);

        ZombieActor gravekeeper = MakeZombie(a, "Gravekeeper", -15f, 0f, a.gravekeeperInfo, true);
        gravekeeper.Set("canHide", false);
        // The BossActor gets the same Actor that MakeZombie put on the gravekeeper, and it is set
        // to run once per game.
        gravekeeper.gameObject.AddComponent<BossActor>().Set("actor", gravekeeper.GetComponent<Actor>()).Set("waitForNoneState", true).Set("oncePerGame", true);
        // Entering the trigger at x -12 calls TriggerAndShow on the gravekeeper placed at x -15.
        MakePlayerEnterEvent("Gravekeeper Trigger", -12f, 0f, 1f).onActivation.AddPersistentListener(gravekeeper.TriggerAndShow);

        GameObject necroGo = Obj("Necro", null, 0f, 15f);
        Actor necro = MakeActor(necroGo, a.necroInfo, GameAssets.Hostile, a.actorController, Actor.OnDeathBehavior.None);
        AIActor necroAi = Ai(necroGo, necro, 6f);
        // The two void portal actions have no prefab and a default Damage; only the melee action
        // deals damage, from 10 to 15.
        AttackAction follow = Attack(necroGo, null, 0f, new Damage());
        AttackAction circle = Attack(necroGo, null, 0f, new Damage());
        necroGo.AddComponent<NecroActor>().Set("voidPortalProjectilePrefab", a.voidPortal).Set("lightSprite", Obj("Light", necroGo))
            .Set("useBossbarOnStart", false).Set("aiActor", necroAi).Set("meleeAction", Attack(necroGo, a.enemySlash, 0f, new Damage { minDmg = 10f, maxDmg = 15f }))
            .Set("voidPortalFollowAction", follow).Set("voidPortalCircleAction", circle).Set("teleportRadius", 3f).Set("hideDuration", 1f)
            .Set("vPCircInfos", new[] { new NecroActor.VoidPortalCircInfo { castDuration = 1.5f, spawnCd = 0.3f, radius = 1f, radiusIncrease = 0.3f, numPerCast = 2 } });
    }

    /// <summary>
    /// Builds an interactable root with a 2 by 1 box and an animator using the shared gate
    /// controller. A Blocker child on the BigObstacle layer gets a 2 by 0.5 box, which becomes the
    /// gate's blocker collider. A non-null key item is converted to true by Unity's object bool
    /// conversion, so keyed gates open only Up and keyless ones open Any. The key is removed on
    /// use, the gate can be closed, and opening or closing takes 0.5 seconds. The Gate is returned
    /// so callers can wire its events.
    /// </summary>
    private static Gate MakeGate(GameAssets a, string name, float x, float y, Item keyItem, bool startOpen)
    {
        GameObject root = Obj(name, null, x, y, GameAssets.Interactable);
        Box(root, 2f, 1f);
        SpriteOn(root);
        root.AddComponent<Activatable>();
        GameObject blocker = Obj("Blocker", root, 0f, 0f, GameAssets.BigObstacle);
        Animator animator = root.AddComponent<Animator>();
        animator.runtimeAnimatorController = a.gateController;
        return root.AddComponent<Gate>().Set("blockerCollider", Box(blocker, 2f, 0.5f)).Set("gateAnimator", animator)
            .Set("openDirection", keyItem ? Gate.OpenDirection.Up : Gate.OpenDirection.Any).Set("keyItem", keyItem).Set("removeKeyOnUse", true)
            .Set("gateSound", Sound("Gate Sound", root)).Set("lockedDialogue", a.lockedDialogue).Set("wrongDirectionDialogue", a.wrongSideDialogue)
            .Set("canBeClosed", true).Set("startOpen", startOpen).Set("openCloseTime", 0.5f);
    }

    /// <summary>
    /// Wraps a single action in a new VoidEvent as a persistent listener, so it can be assigned to
    /// a field of that type.
    /// </summary>
    private static VoidEvent Event(UnityEngine.Events.UnityAction call)
    {
        VoidEvent unityEvent = new VoidEvent();
        unityEvent.AddPersistentListener(call);
        return unityEvent;
    }
}
