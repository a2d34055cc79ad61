using UnityEngine;
using Xunit;

// Enemies and bosses.
public class EnemyTests : GameTest
{
    [Fact]
    public void TheSkeletonApproachesAndHitsThePlayer()
    {
        Load("Level1");
        Actor skeleton = Host.Find("Skeleton").GetComponent<Actor>();
        MovePlayerTo(18f, 0f);
        // Stops at the first damage to the player, or after 20 half-seconds (10 s).
        for (int i = 0; i < 20 && PlayerActor.GetHealth().GetPercent() == 1f; i++)
        {
            Seconds(0.5f);
        }
        // The player stands at x = 18, so this checks that the skeleton came toward it.
        Assert.True(skeleton.GetPosition().x < 21.5f);
        Assert.True(PlayerActor.GetHealth().GetPercent() < 1f);
    }

    [Fact]
    public void ASkeletonThatHasNotNoticedThePlayerComesAtItsAttacker()
    {
        Load("Level1");
        EquipFromInventory(Assets.fireball, 1);
        Actor skeleton = Host.Find("Skeleton").GetComponent<Actor>();
        // It wanders, so a shot can miss: shoot again from 8 away until one hits.
        for (int shot = 0; shot < 5 && skeleton.GetHealth().GetPercent() == 1f; shot++)
        {
            // Repositions every attempt, because the skeleton wanders. With the camera on the
            // player, mouse 1280 360 aims straight right at it.
            MovePlayerTo(skeleton.GetPosition().x - 8f, skeleton.GetPosition().y);
            Play("mouse 1280 360", "press SpellAttack");
            // Up to 90 frames (1.5 s) for each shot to land.
            for (int i = 0; i < 90 && skeleton.GetHealth().GetPercent() == 1f; i++)
            {
                Play("wait 1");
            }
        }
        // The skeleton has not picked the player as a target, yet it still closes from 7-10 away
        // to within 5 over 2.5 s.
        Assert.False(skeleton.GetComponent<AIActor>().ClosestActorTarget);
        Assert.InRange((skeleton.GetPosition() - PlayerActor.GetPosition()).magnitude, 7f, 10f);
        Seconds(2.5f);
        Assert.InRange((skeleton.GetPosition() - PlayerActor.GetPosition()).magnitude, 0f, 5f);
    }

    [Fact]
    public void AKilledEnemyGivesExpDropsItsLootAndLeavesACorpse()
    {
        Load("Level1");
        Actor skeleton = Host.Find("Skeleton").GetComponent<Actor>();
        // Passing the player as the source is what credits it with the kill's exp.
        skeleton.GetHealth().ChangeHealth(-1000f, true, null, PlayerActor);
        Play("wait 1");
        Assert.Equal(50, PlayerActor.GetExp());
        Assert.Equal("50 / 200", TextOf("ExpText"));
        // A destroyed Unity object compares as false.
        Assert.False(skeleton);
        Assert.NotNull(Host.Find("Skeleton - corpse"));
        // Find throws if no loot dropped, so this line alone checks the drop.
        PickupItem loot = Find<PickupItem>("Loot Drop(Clone)");
        MovePlayerTo(22f, -0.3f);
        // Mouse 640 720 is the bottom middle of the screen, so this aims down.
        Play("mouse 640 720", "press Activate", "wait 30");
        Assert.Equal(3, Player.GetInventory().GetItemStack(Assets.manaPotion).Num);
        // Enemy loot does not count toward found items, unlike the loot bag.
        Assert.Equal(0, Save.foundItems);
    }

    [Fact]
    public void TheZombieHidesUntilThePlayerIsNearThenAttacks()
    {
        Load("Level1");
        ZombieActor zombie = Find<ZombieActor>("Zombie");
        Actor actor = zombie.GetComponent<Actor>();
        Seconds(1f);
        Assert.Equal(Actor.State.Hidden, actor.GetState());
        Assert.False(actor.GetHealth().IsHealthColliderEnabled());
        MovePlayerTo(22f, 4f);
        Seconds(4f);
        Assert.NotEqual(Actor.State.Hidden, actor.GetState());
        Assert.True(actor.GetHealth().IsHealthColliderEnabled());
        Seconds(4f);
        Assert.True(PlayerActor.GetHealth().GetPercent() < 1f);
    }

    [Fact]
    public void TheBattleDummyFiresAtIntervals()
    {
        Load("Level1");
        MovePlayerTo(0f, -13f);
        Seconds(1f);
        Assert.NotNull(Host.Find("Dummy Fireball(Clone)"));
        // Each dummy fireball takes 25 health: one within the first second, another within the
        // next two.
        Assert.Equal(75f, PlayerActor.GetHealth().CurrentHealth, 3);
        Seconds(2f);
        Assert.Equal(50f, PlayerActor.GetHealth().CurrentHealth, 3);
    }

    [Fact]
    public void TheRavenFleesFromThePlayerAndTheGhostFollowsIt()
    {
        Load("Level1");
        GameObject raven = Host.Find("Raven");
        MovePlayerTo(-8f, 4f);
        Seconds(1f);
        Assert.Equal("Flee", raven.GetComponent<Animator>().CurrentStateName);
        Assert.False(raven.transform.GetChild(0).gameObject.activeSelf);
        // The raven has moved more than 2 away from (-8, 6).
        Assert.True((raven.transform.position - new Vector3(-8f, 6f, 0f)).magnitude > 2f);

        Assets.ghostSummon.OnUse(Player);
        GameObject ghost = Host.Find("Mini Ghost(Clone)");
        ghost.transform.position = PlayerActor.GetCenter() + new Vector3(5f, 0f, 0f);
        Seconds(6.3f);
        Assert.True((ghost.transform.position - PlayerActor.GetCenter()).magnitude < 3f);
        // A second use dismisses the ghost that the first use summoned.
        Assets.ghostSummon.OnUse(Player);
        Play("wait 1");
        Assert.False(ghost);
    }

    [Fact]
    public void TheNecroTeleportsAndCastsVoidPortals()
    {
        Load("Level2");
        MovePlayerTo(0f, 11f);
        Seconds(1f);
        Assert.Equal("Necro", TextOf("BossName"));
        bool portal = false;
        // Polls every 0.25 s for at most 10 s. A null GameObject converts to false.
        for (int i = 0; i < 40 && !portal; i++)
        {
            Seconds(0.25f);
            portal = Host.Find("Void Portal(Clone)");
        }
        Assert.True(portal);
        Actor necro = Host.Find("Necro").GetComponent<Actor>();
        necro.GetHealth().ChangeHealth(-1000f, true, null, PlayerActor);
        Play("wait 1");
        Assert.False(Host.Find("BossBar").activeSelf);
        Assert.True(Host.Find("BossDefeated").activeSelf);
    }

    [Fact]
    public void TheSkeletonArmyWakesItsSkeletonsSharesOneBarAndPaysAtTheEnd()
    {
        Load("Level2");
        Transform army = Host.Find("Skeleton Army").transform;
        SkeletonActor[] skeletons = { army.GetChild(0).GetComponent<SkeletonActor>(), army.GetChild(1).GetComponent<SkeletonActor>(), army.GetChild(2).GetComponent<SkeletonActor>() };
        Seconds(1f);
        MovePlayerTo(14f, -0.5f);
        Seconds(1f);
        Assert.Equal("Skeleton Army", TextOf("BossName"));
        Assert.Equal(1f, Find<UnityEngine.UI.Slider>("BossBar").value);
        Assert.False(Host.Find("Arena Gate").GetComponent<Gate>().IsOpen);
        Seconds(2.5f);
        // Array.Find returns null if no skeleton has risen, so GetActor would then throw.
        Actor risen = System.Array.Find(skeletons, s => s.GetActor().GetState() != Actor.State.Hidden).GetActor();
        Assert.InRange((risen.GetPosition() - PlayerActor.GetPosition()).magnitude, 0f, 3.5f);
        skeletons[0].GetActor().GetHealth().ChangeHealth(-1000f, true, null, PlayerActor);
        // The shared bar drops by a third per skeleton with no frame needed, but exp is only paid
        // once all three are dead.
        Assert.Equal(2f / 3f, Find<UnityEngine.UI.Slider>("BossBar").value, 3);
        Assert.Equal(0, PlayerActor.GetExp());
        skeletons[1].GetActor().GetHealth().ChangeHealth(-1000f, true, null, PlayerActor);
        skeletons[2].GetActor().GetHealth().ChangeHealth(-1000f, true, null, PlayerActor);
        Seconds(1f);
        Assert.Equal(100, PlayerActor.GetExp());
        Assert.Equal(6, Save.playerUnspendAtrributePoints);
        Assert.True(Host.Find("BossDefeated").activeSelf);
        Assert.True(Host.Find("Arena Gate").GetComponent<Gate>().IsOpen);
        Assert.True(Save.HasFlag("SkeletonArmyBossDefeated_Level2"));
    }

    [Fact]
    public void ABossShowsItsBarAndIsGoneForGoodOnceBeaten()
    {
        Load("Level2");
        MovePlayerTo(-12f, -0.5f);
        Seconds(2f);
        Assert.Equal("Gravekeeper", TextOf("BossName"));
        Actor boss = Host.Find("Gravekeeper").GetComponent<Actor>();
        boss.GetHealth().ChangeHealth(-1000f, true, null, PlayerActor);
        Play("wait 1");
        Assert.False(Host.Find("BossBar").activeSelf);
        Assert.True(Host.Find("BossDefeated").activeSelf);

        // The save outlives the reset, and it keeps the beaten boss inactive on the next load.
        Host.Reset();
        Load("Level2");
        Assert.False(Host.Find("Gravekeeper").activeSelf);
    }
}
