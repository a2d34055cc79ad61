/*
 * Builds every shared asset in the constructor and hands the instance out through Current. Current
 * creates a new instance when none exists or when its Prefabs root has been destroyed. The
 * constructor creates scene references and most items first, then the inactive Prefabs root, which
 * survives scene loads, and only then the prefab objects that need that root as their parent. The
 * item, actor info, dialogue and tooltip helpers create ScriptableObjects; the animator helpers
 * assemble state machines from states and transitions; the prefab helpers build objects with the
 * Build helpers. RegisterLayers is static and separate: it names the layer constants and decides
 * which of them collide.
 */
using System.Collections.Generic;
using UnityEngine;
using static Build;

// The project's assets as Unity would hold them: layers, ScriptableObjects (items, actor infos,
// dialogues, scene references), animator state machines and prefabs (kept inactive, never run).
public class GameAssets
{
    /// <summary>
    /// Twelve consecutive layer numbers from 8 to 19. RegisterLayers names them by offset from
    /// Friendly, so their order here must match its name array.
    /// </summary>
    public const int Friendly = 8, FriendlyProjectile = 9, Hostile = 10, HostileProjectile = 11, BigObstacle = 12,
        SmallObstacle = 13, None = 14, ObstacleCollider = 15, ObstacleOnly = 16, Interactable = 17, Detector = 18, Trigger = 19;

    private static GameAssets current;

    public static GameAssets Current
    {
        get
        {
            // Unity's bool conversion on prefabs turns false once that object is destroyed. A
            // destroyed Prefabs root therefore makes Current build a fresh set of assets rather
            // than hand out an instance whose prefabs are gone.
            if (current == null || !current.prefabs)
            {
                current = new GameAssets();
            }
            return current;
        }
    }

    public readonly SceneReference menuScene, introScene, level1Scene, level2Scene, endScene;
    public readonly Item healthPotion, regenerationPotion, manaPotion, healthAndManaPotion, skillPoint, teleportStone, ghostSummon, musicBox, gateKey, cryptAmulet;
    public readonly EquipableItem sword, fireball;
    public readonly Item[] allItems;
    public readonly ActorInfo playerInfo, skeletonInfo, zombieInfo, dummyInfo, necroInfo, armyInfo, gravekeeperInfo;
    public readonly Dialogue signDialogue, lockedDialogue, wrongSideDialogue, noAmuletDialogue, intro0, intro1, intro2;
    public readonly TooltipText powerTooltip, swiftnessTooltip, resistanceTooltip, willpowerTooltip;
    public readonly RuntimeAnimatorController actorController, hiddenActorController, gateController, checkpointController, ravenController;
    /// <summary>
    /// Both materials are field initializers, so they exist before the constructor body runs.
    /// </summary>
    public readonly Material fadeMaterial = new Material { name = "LevelFade" };
    public readonly Material effectMaterial = new Material { name = "ScreenEffect" };

    public readonly GameObject prefabs;
    public readonly DamageText damageText;
    public readonly BloodSplatter bloodSplatter;
    public readonly StaticDecal bloodDecal;
    public readonly WorldTextBox worldTextBox;
    public readonly PickupItem lootBag;
    public readonly GameObject healEffect, manaEffect, potShard, music;
    public readonly MySound potSound;
    public readonly MiniGhost miniGhost;
    public readonly Projectile activateProjectile, swordSlash, fireballProjectile, enemySlash, dummyFireball;
    public readonly VoidPortal voidPortal;
    public readonly LookFeedback lookFeedback;
    public readonly SaveGameVisual saveGameVisual;

    public static void RegisterLayers()
    {
        string[] names = { "Friendly", "FriendlyProjectile", "Hostile", "HostileProjectile", "BigObstacle", "SmallObstacle", "None", "ObstacleCollider", "ObstacleOnly", "Interactable", "Detector", "Trigger" };
        for (int i = 0; i < names.Length; i++)
        {
            // Each name at index i goes to layer Friendly + i: Friendly becomes 8, and so on up to
            // Trigger at 19.
            Host.SetLayerName(Friendly + i, names[i]);
        }
        // First all 32 × 32 layer pairs are set to ignore each other, then exactly six pairs are
        // re-enabled. Any pair not listed below never collides, including each layer with itself
        // and layer 0 with everything.
        for (int a = 0; a < 32; a++)
        {
            for (int b = 0; b < 32; b++)
            {
                Physics2D.IgnoreLayerCollision(a, b, true);
            }
        }
        // Friendly projectiles meet hostile Health colliders and interactables, hostile
        // projectiles meet friendly ones, and detectors meet only Friendly.
        Physics2D.IgnoreLayerCollision(FriendlyProjectile, Hostile, false);
        Physics2D.IgnoreLayerCollision(FriendlyProjectile, Interactable, false);
        Physics2D.IgnoreLayerCollision(HostileProjectile, Friendly, false);
        Physics2D.IgnoreLayerCollision(Detector, Friendly, false);
        // ObstacleCollider, used by actor roots and the player's interact feedback, meets
        // interactables and triggers.
        Physics2D.IgnoreLayerCollision(ObstacleCollider, Interactable, false);
        Physics2D.IgnoreLayerCollision(ObstacleCollider, Trigger, false);
    }

    private GameAssets()
    {
        menuScene = SceneRef("Menu");
        introScene = SceneRef("Intro");
        level1Scene = SceneRef("Level1");
        level2Scene = SceneRef("Level2");
        endScene = SceneRef("End");

        // Stack sizes vary: Health Potion 3, most consumables and the gate key 5, and the ghost
        // lantern and crypt amulet 1.
        healthPotion = NewItem<HealthItem>("Health Potion", "Heals half of your health at once.", 3).Set("healPercent", 0.5f).Set("duration", 0f);
        regenerationPotion = NewItem<HealthItem>("Regeneration Potion", "Heals over ten seconds.", 5).Set("healPercent", 0.05f).Set("timeToTick", 1f).Set("duration", 10f);
        manaPotion = NewItem<ManaItem>("Mana Potion", "Restores half of your mana.", 5).Set("manaPercent", 0.5f).Set("duration", 0f);
        healthAndManaPotion = NewItem<HealthAndManaItem>("Elixir", "Restores health and mana.", 5).Set("healPercent", 0.3f).Set("manaPercent", 0.3f).Set("duration", 0f);
        skillPoint = NewItem<SkillpointItem>("Tome of Insight", "Grants an attribute point.", 5).Set("numSkillPoints", 1);
        teleportStone = NewItem<TeleportItem>("Return Stone", "Returns you to the last checkpoint.", 5);
        ghostSummon = NewItem<SummonItem>("Ghost Lantern", "Calls or dismisses a little ghost.", 1);
        gateKey = NewItem<Item>("Gate Key", "Opens a gate.", 5);
        cryptAmulet = NewItem<Item>("Crypt Amulet", "Wakes the crypt teleporter.", 1);

        // The Prefabs root is made inactive before anything is added under it, so none of the
        // components added below are active in the hierarchy. DontDestroyOnLoad keeps the root
        // across scene loads, which is what lets Current keep reusing this instance.
        prefabs = Obj("Prefabs").Inactive();
        Object.DontDestroyOnLoad(prefabs);

        music = Obj("Music Box Tune", prefabs);
        music.AddComponent<AudioSource>();
        // The music box item needs the AudioSource prefab made just above, so unlike the other
        // items it is created after the Prefabs root.
        musicBox = NewItem<MusicItem>("Music Box", "Plays a tune.", 1).Set("musicPrefab", music.GetComponent<AudioSource>());

        // The activate projectile has speed 0 and damages false, so it gets no sprite and no
        // DamageSource, and its damageSource is null; an Activator is added instead.
        activateProjectile = MakeProjectile("Activate", 0.1f, 0f, 0.5f, 0.6f, false);
        activateProjectile.gameObject.AddComponent<Activator>();
        // The sword slash spawns in Relative space, is pushed with force 3 and rotates with the
        // actor. The enemy slash uses the same numbers but sets only the Relative space.
        swordSlash = MakeProjectile("Sword Slash", 0.2f, 1f, 0.7f, 0.6f, true);
        swordSlash.Set("space", Projectile.SpawnSpace.Relative).Set("force", 3f).Set("rotateWithActor", true);
        // The fireball scales between 1 and 1.5 with recharge percent and has a trail assigned the
        // Effects layer name.
        fireballProjectile = MakeProjectile("Fireball", 1.5f, 6f, 0.5f, 0.3f, true);
        fireballProjectile.Set("scaleWithRechargePercent", true).Set("minScale", 1f).Set("maxScale", 1.5f);
        fireballProjectile.gameObject.AddComponent<TrailRenderer>();
        fireballProjectile.gameObject.AddComponent<TrailRendererLayer>().Set("layerName", "Effects");
        enemySlash = MakeProjectile("Enemy Slash", 0.2f, 1f, 0.7f, 0.6f, true);
        enemySlash.Set("space", Projectile.SpawnSpace.Relative);
        dummyFireball = MakeProjectile("Dummy Fireball", 2f, 4f, 0.5f, 0.3f, true);

        // Each equipable item points at a hand prefab that carries its AttackAction. The sword
        // costs 0 mana and the fireball 20, and both have a charge time, and so a maximum charge,
        // of 1.
        sword = NewItem<EquipableItem>("Bone Sword", "A sword of old bones.", 1).Set("equipType", EquipableItem.EquipType.Weapon)
            .Set("handPrefab", MakeHand("Bone Sword Hand", swordSlash, 0f, 0.15f, 1f, 0.15f, new Damage { minDmg = 10f, maxDmg = 15f, bonusDamage = 10f }));
        fireball = NewItem<EquipableItem>("Fireball", "Hurls a ball of fire.", 1).Set("equipType", EquipableItem.EquipType.Spell)
            .Set("handPrefab", MakeHand("Fireball Hand", fireballProjectile, 20f, 0.2f, 1f, 0.2f, new Damage { minDmg = 15f, maxDmg = 20f, bonusDamage = 15f }));

        // Lists every item created above exactly once, twelve in all, with the two equipables
        // last.
        allItems = new Item[] { healthPotion, regenerationPotion, manaPotion, healthAndManaPotion, skillPoint, teleportStone, ghostSummon, musicBox, gateKey, cryptAmulet, sword, fireball };

        // The arguments are name, health, mana, speed and experience, followed by optional drops.
        // The skeleton's mana potion and the zombie's elixir are each given drop chance 1.
        playerInfo = NewActorInfo("Necromancer", 100f, 100f, 3f, 0);
        skeletonInfo = NewActorInfo("Skeleton", 30f, 100f, 2f, 50, new Item.Stack(manaPotion, 1));
        zombieInfo = NewActorInfo("Zombie", 60f, 100f, 1.5f, 250, new Item.Stack(healthAndManaPotion, 1));
        dummyInfo = NewActorInfo("Battle Dummy", 50f, 100f, 0f, 10);
        necroInfo = NewActorInfo("Necro", 300f, 100f, 1.5f, 500);
        // The skeleton army info has zero health, mana and speed but still grants 300 experience.
        armyInfo = NewActorInfo("Skeleton Army", 0f, 0f, 0f, 300);
        gravekeeperInfo = NewActorInfo("Gravekeeper", 150f, 100f, 1.5f, 400);

        // Each string after the name becomes one dialogue part, so the sign dialogue and the first
        // intro have two parts and the others one.
        signDialogue = NewDialogue("Sign", "Welcome to the crypt gardens.", "Beware of the dead.");
        lockedDialogue = NewDialogue("Locked", "The gate is locked.");
        wrongSideDialogue = NewDialogue("Wrong Side", "It does not open from this side.");
        noAmuletDialogue = NewDialogue("No Amulet", "The teleporter needs the crypt amulet.");
        intro0 = NewDialogue("Intro 0", "Long ago the dead were quiet.", "Then the Necro came.");
        intro1 = NewDialogue("Intro 1", "The graves opened one by one.");
        intro2 = NewDialogue("Intro 2", "You woke among them.");

        // {0} and {1} are composite format placeholders; Swiftness is the only tooltip with two of
        // them.
        powerTooltip = NewTooltip(TooltipText.Type.Power, "Power: +{0}% damage");
        swiftnessTooltip = NewTooltip(TooltipText.Type.Swiftness, "Swiftness: +{0}% speed, +{1}% attack speed");
        resistanceTooltip = NewTooltip(TooltipText.Type.Resistance, "Resistance: +{0}% health");
        willpowerTooltip = NewTooltip(TooltipText.Type.Willpower, "Willpower: +{0}% mana");

        // The two actor controllers differ only in whether Hidden or Idle comes first in the state
        // list.
        actorController = ActorController(false);
        hiddenActorController = ActorController(true);
        // Closed goes through Opening on Activate, or straight to Open on QuickActivate. Opening
        // and Closing both report Gate.State.Moving, share the OpenCloseSpeed parameter and move
        // on when they end.
        gateController = Controller(
            State("Closed", GateState(global::Gate.State.Closed), To("Opening", "Activate"), To("Open", "QuickActivate")),
            Speed(State("Opening", GateState(global::Gate.State.Moving), AtEnd("Open")), "OpenCloseSpeed"),
            State("Open", GateState(global::Gate.State.Open), To("Closing", "Activate")),
            Speed(State("Closing", GateState(global::Gate.State.Moving), AtEnd("Closed")), "OpenCloseSpeed"));
        // The checkpoint flame switches between Inactive and Lit purely on the Active bool, with
        // no behaviours attached.
        checkpointController = Controller(
            State("Inactive", null, WhenBool("Lit", "Active", true)),
            State("Lit", null, WhenBool("Inactive", "Active", false)));
        StateMachineBehaviour ravenIdle = ScriptableObject.CreateInstance<RavenFeedback>();
        // Idle branches to four variants by trigger, and each returns to Idle when it ends; only
        // Idle1 carries RavenRandom. Flee has no transitions of its own and is reached from any
        // state by the Flee trigger.
        ravenController = Controller(
            State("Idle", ravenIdle, To("Idle1", "Idle1"), To("Idle2", "Idle2"), To("Idle3", "Idle3"), To("Idle4", "Idle4")),
            State("Idle1", ScriptableObject.CreateInstance<RavenRandom>(), AtEnd("Idle")),
            State("Idle2", null, AtEnd("Idle")),
            State("Idle3", null, AtEnd("Idle")),
            State("Idle4", null, AtEnd("Idle")),
            State("Flee", null));
        ravenController.anyStateTransitions.Add(To("Flee", "Flee"));

        // Every prefab from here on is parented to the inactive Prefabs root.
        damageText = Obj("DamageText", prefabs).AddComponent<DamageText>();
        damageText.Set("text", Label("Number", damageText.gameObject));
        bloodSplatter = Obj("Blood Splatter", prefabs).AddComponent<BloodSplatter>();
        SpriteOn(bloodSplatter.gameObject);
        GameObject decal = Obj("Blood Decal", prefabs);
        bloodDecal = decal.AddComponent<StaticDecal>().Set("spriteRenderer", SpriteOn(decal)).Set("minLifeTime", 5f).Set("maxLifeTime", 10f);

        GameObject box = Obj("WorldTextBox", prefabs);
        GameObject boxVisual = Obj("Visual", box);
        SpriteOn(boxVisual);
        worldTextBox = box.AddComponent<WorldTextBox>().Set("visualRoot", boxVisual).Set("text", Label("Text", boxVisual));

        // The template loot bag holds no items and uses OncePerLevel. MakeLootBag is public, so
        // scenes can place bags with contents.
        lootBag = MakeLootBag(prefabs, "Loot Drop", 0f, 0f, PickupItem.UseMode.OncePerLevel);
        healEffect = Obj("Heal Effect", prefabs);
        SpriteOn(healEffect);
        manaEffect = Obj("Mana Effect", prefabs);
        SpriteOn(manaEffect);

        GameObject ghost = Obj("Mini Ghost", prefabs);
        SpriteOn(ghost);
        miniGhost = ghost.AddComponent<MiniGhost>().Set("theAnimator", ghost.AddComponent<Animator>()).Set("sortPivot", ghost).Set("sound", Sound("Ghost Sound", ghost));

        GameObject portal = Obj("Void Portal", prefabs);
        // The portal reuses the projectile setup with lifeTime 3, speed 0, radius 0.8 and move
        // turned off. Because damages is true it gets a DamageSource, which is then handed to
        // VoidPortal as well.
        Projectile portalProjectile = MakeProjectileOn(portal, 3f, 0f, 0f, 0.8f, true).Set("move", false);
        voidPortal = portal.AddComponent<VoidPortal>().Set("projectile", portalProjectile).Set("damageSource", portal.GetComponent<DamageSource>())
            .Set("visual", SpriteOn(portal)).Set("appearTime", 0.8f).Set("openTime", 1f).Set("disappearTime", 0.5f);

        GameObject arrow = Obj("Look Feedback", prefabs);
        SpriteOn(arrow);
        lookFeedback = arrow.AddComponent<LookFeedback>();

        potShard = Obj("Pot Shard", prefabs, 0f, 0f, SmallObstacle);
        Rigidbody2D shardBody = potShard.AddComponent<Rigidbody2D>();
        shardBody.drag = 8f;
        SpriteOn(potShard);
        ZOrderDynamic shardOrder = potShard.AddComponent<ZOrderDynamic>();
        // The shard's body, its ZOrderDynamic and its 0.1 circle are all handed to PutToStatic.
        potShard.AddComponent<PutToStatic>().Set("myRigidBody", shardBody).Set("zOrderDynamic", shardOrder).Set("myCollider", Circle(potShard, 0.1f));
        potSound = Sound("Pot Break", prefabs);
        // Set returns the DestroyAfterTime component, so the trailing enabled = false disables
        // that component on the template.
        potSound.gameObject.AddComponent<DestroyAfterTime>().Set("seconds", 1f).enabled = false;

        GameObject visual = Obj("Save Game", prefabs);
        saveGameVisual = visual.AddComponent<SaveGameVisual>().Set("fileInfoText", Label("File Info", visual))
            .Set("playButton", Button("Play", visual)).Set("deleteButton", Button("Delete", visual));
    }

    private static SceneReference SceneRef(string sceneName)
    {
        // Both the object name and sceneName are set to the same string.
        SceneReference reference = ScriptableObject.CreateInstance<SceneReference>().Set("sceneName", sceneName);
        reference.name = sceneName;
        return reference;
    }

    private static T NewItem<T>(string itemName, string description, int stackSize) where T : Item
    {
        T item = ScriptableObject.CreateInstance<T>();
        item.name = itemName;
        // The object name and itemName get the same string, and each item gets a placeholder icon
        // named after it.
        return item.Set("itemName", itemName).Set("description", description).Set("stackSize", stackSize).Set("inventoryIcon", Placeholder(itemName));
    }

    private static ActorInfo NewActorInfo(string actorName, float health, float mana, float speed, int exp, params Item.Stack[] drops)
    {
        List<ActorInfo.ItemDrop> itemDrops = new List<ActorInfo.ItemDrop>();
        foreach (Item.Stack drop in drops)
        {
            // Every drop is wrapped with dropChance 1. With no drops the list is empty, not null.
            itemDrops.Add(new ActorInfo.ItemDrop { itemStack = drop, dropChance = 1f });
        }
        ActorInfo info = ScriptableObject.CreateInstance<ActorInfo>().Set("actorName", actorName).Set("baseHealth", health)
            .Set("baseMana", mana).Set("baseSpeed", speed).Set("experiencePoints", exp).Set("itemDrops", itemDrops);
        info.name = actorName;
        return info;
    }

    private static Dialogue NewDialogue(string dialogueName, params string[] texts)
    {
        Dialogue.Part[] parts = new Dialogue.Part[texts.Length];
        for (int i = 0; i < texts.Length; i++)
        {
            // Every part uses timePerChar 0.02 and stayDuration 1. An empty texts array gives a
            // dialogue with no parts.
            parts[i] = new Dialogue.Part().Set("text", texts[i]).Set("timePerChar", 0.02f).Set("stayDuration", 1f);
        }
        Dialogue dialogue = ScriptableObject.CreateInstance<Dialogue>().Set("dialogueParts", parts);
        dialogue.name = dialogueName;
        return dialogue;
    }

    private static TooltipText NewTooltip(TooltipText.Type type, string text)
    {
        return ScriptableObject.CreateInstance<TooltipText>().Set("type", type).Set("text", text);
    }

    // ---- animator state machines ----

    private static AnimatorTransition To(string state, string trigger) => new AnimatorTransition { to = state, trigger = trigger };
    /// <summary>
    /// To fires on a named trigger, AtEnd when the source state finishes, and WhenBool when a bool
    /// parameter equals the given value. Each sets only the fields it needs.
    /// </summary>
    private static AnimatorTransition AtEnd(string state) => new AnimatorTransition { to = state, atEnd = true };
    private static AnimatorTransition WhenBool(string state, string boolName, bool value) => new AnimatorTransition { to = state, boolName = boolName, boolValue = value };

    private static AnimatorState State(string name, StateMachineBehaviour behaviour, params AnimatorTransition[] transitions)
    {
        AnimatorState state = new AnimatorState { name = name };
        // A null behaviour adds nothing.
        if (behaviour != null)
        {
            state.behaviours.Add(behaviour);
        }
        // The transitions are copied into the state's own list. Two states built from one array,
        // like Idle and Move, can therefore gain extra transitions separately while sharing the
        // same transition objects.
        state.transitions.AddRange(transitions);
        return state;
    }

    private static AnimatorState Speed(AnimatorState state, string speedParameter)
    {
        // Returns the same state, so it can wrap a State call inline.
        state.speedParameter = speedParameter;
        return state;
    }

    private static RuntimeAnimatorController Controller(params AnimatorState[] states)
    {
        RuntimeAnimatorController controller = new RuntimeAnimatorController();
        controller.states.AddRange(states);
        return controller;
    }

    private static StateMachineBehaviour Enter(Actor.State state, ActorEnterState.Mode mode = ActorEnterState.Mode.Enter)
    {
        ActorEnterState behaviour = ScriptableObject.CreateInstance<ActorEnterState>();
        behaviour.state = state;
        // mode defaults to Enter; only the Charge, Release and Use states pass EnterAndUpdate.
        behaviour.mode = mode;
        return behaviour;
    }

    private static StateMachineBehaviour GateState(global::Gate.State state)
    {
        GateBehavior behaviour = ScriptableObject.CreateInstance<GateBehavior>();
        behaviour.state = state;
        return behaviour;
    }

    private static RuntimeAnimatorController ActorController(bool startHidden)
    {
        // Idle and Move share these exits and switch between each other on IsMoving. An attack
        // runs AttackStart, moves to Charge when that ends, to Release when IsAttacking turns
        // false, and back to Idle.
        AnimatorTransition[] fromIdle =
        {
            WhenBool("AttackStart", "IsAttacking", true), To("Use", "Use"), To("Dodge", "Dodge"), To("Disappear", "Disappear"), To("Special", "Special")
        };
        AnimatorState idle = Speed(State("Idle", Enter(Actor.State.None), fromIdle), "IdleSpeed");
        idle.transitions.Add(WhenBool("Move", "IsMoving", true));
        AnimatorState move = Speed(State("Move", null, fromIdle), "MoveSpeed");
        move.transitions.Add(WhenBool("Idle", "IsMoving", false));
        AnimatorState hidden = State("Hidden", Enter(Actor.State.Hidden), To("Appear", "Appear"));
        // Hidden leaves only through Appear, and Disappear returns to Hidden when it ends. Die is
        // entered from any state by TriggerDeath and has no exit.
        RuntimeAnimatorController controller = Controller(
            startHidden ? hidden : idle,
            startHidden ? idle : hidden,
            move,
            Speed(State("AttackStart", Enter(Actor.State.Busy), AtEnd("Charge")), "StartAttackSpeed"),
            Speed(State("Charge", Enter(Actor.State.Charging, ActorEnterState.Mode.EnterAndUpdate), WhenBool("Release", "IsAttacking", false)), "ChargeAttackSpeed"),
            Speed(State("Release", Enter(Actor.State.ConsumeAction, ActorEnterState.Mode.EnterAndUpdate), AtEnd("Idle")), "ReleaseAttackSpeed"),
            Speed(State("Use", Enter(Actor.State.ConsumeAction, ActorEnterState.Mode.EnterAndUpdate), AtEnd("Idle")), "UseSpeed"),
            Speed(State("Dodge", Enter(Actor.State.Busy), AtEnd("Idle")), "DodgeSpeed"),
            Speed(State("Special", Enter(Actor.State.Busy), AtEnd("Idle")), "SpecialSpeed"),
            Speed(State("Disappear", Enter(Actor.State.Busy), AtEnd("Hidden")), "DisappearSpeed"),
            Speed(State("Appear", Enter(Actor.State.Busy), AtEnd("Idle")), "AppearSpeed"),
            Speed(State("Die", Enter(Actor.State.Busy)), "DieSpeed"));
        controller.anyStateTransitions.Add(To("Die", "TriggerDeath"));
        return controller;
    }

    // ---- prefabs ----

    private Projectile MakeProjectile(string name, float lifeTime, float speed, float offset, float radius, bool damages)
    {
        // This is an instance method because the prefab must go under this instance's Prefabs
        // root; MakeProjectileOn is static and works on any object.
        return MakeProjectileOn(Obj(name, prefabs), lifeTime, speed, offset, radius, damages);
    }

    private static Projectile MakeProjectileOn(GameObject go, float lifeTime, float speed, float offset, float radius, bool damages)
    {
        // Every projectile gets a circle and a Rigidbody2D. The sprite and a single-hit
        // DamageSource are added only when damages is true, and GetComponent then supplies that
        // DamageSource or null.
        Circle(go, radius);
        go.AddComponent<Rigidbody2D>();
        if (damages)
        {
            SpriteOn(go);
            go.AddComponent<DamageSource>().Set("singleHitPerActivation", true);
        }
        return go.AddComponent<Projectile>().Set("lifeTime", lifeTime).Set("speed", speed).Set("offset", offset)
            .Set("damageSource", go.GetComponent<DamageSource>());
    }

    private GameObject MakeHand(string name, Projectile projectile, float manaCost, float startTime, float chargeTime, float releaseTime, Damage damage)
    {
        // A hand gets a sprite, dynamic z ordering, an AttackAction with the given times and mana
        // cost, mana recharge between 0.05 and 0.1, and a Swing trigger sound.
        GameObject hand = Obj(name, prefabs);
        SpriteOn(hand);
        hand.AddComponent<ZOrderDynamic>();
        CommonScene.AttackOn(hand, projectile, manaCost, damage, startTime, chargeTime, releaseTime)
            .Set("minManaRecharge", 0.05f).Set("maxManaRecharge", 0.1f).Set("triggerSound", Sound("Swing", hand));
        return hand;
    }

    public PickupItem MakeLootBag(GameObject parent, string name, float x, float y, PickupItem.UseMode mode, params Item.Stack[] items)
    {
        // The bag and its Glow child each get a sprite: the bag's becomes the visual and the
        // glow's the light sprite. items is copied into a new list, so a call without items gives
        // an empty list.
        GameObject bag = Obj(name, parent, x, y, Interactable);
        Circle(bag, 0.5f);
        Activatable activatable = bag.AddComponent<Activatable>();
        GameObject glow = Obj("Glow", bag);
        return bag.AddComponent<PickupItem>().Set("mode", mode).Set("visual", SpriteOn(bag)).Set("activatable", activatable)
            .Set("openSound", Sound("Open Sound", bag)).Set("lightSprite", SpriteOn(glow)).Set("itemsStacks", new List<Item.Stack>(items));
    }
}
