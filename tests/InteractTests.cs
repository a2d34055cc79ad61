/*
 * Drives Level1 through scripted input to check its activatables. Each test loads the scene,
 * places the player with MovePlayerTo and aims with a screen-space mouse position. It then presses
 * Activate or WeaponAttack and asserts on scene objects, the inventory and the Save record. The
 * gate tests stand above the gate with mouse y 0 and below it with mouse y 720, so a position and
 * a mouse y are always paired.
 */
using UnityEngine;
using Xunit;

// Activate and the world's activatables in Level1.
public class InteractTests : GameTest
{
    /// <summary>
    /// Looks the gate up on every access, so after a Load it reads the new scene's instance and not
    /// one held from an earlier scene.
    /// </summary>
    private static Gate TheGate => Host.Find("Gate").GetComponent<Gate>();

    private static void TakeLootBag()
    {
        // Stands beside the loot bag and aims at it; the wait lets the pick-up run before callers
        // assert.
        MovePlayerTo(-2f, 1f);
        Play("mouse 640 720", "press Activate", "wait 30");
    }

    [Fact]
    public void TheLootBagGivesTheKeyAndTheGateOpensWithIt()
    {
        Load("Level1");
        TakeLootBag();
        Assert.True(Player.GetInventory().HasItem(Assets.gateKey));
        Assert.Equal("+1 Gate Key", TextOf("PickUpText"));
        // The glow goes out at once while the bag is still there; only after the further wait is
        // the bag removed and the found-item count at 1.
        Assert.False(Host.Find("Glow").activeInHierarchy);
        Play("wait 60");
        Assert.Null(Host.Find("Loot Bag"));
        Assert.Equal(1, Save.foundItems);

        MovePlayerTo(10f, -1.3f);
        // From above the gate, aiming down, the key opens it: the blocker's collider is switched
        // off, the key is used up and the lever shows its on sprite.
        Play("mouse 640 0", "press Activate", "wait 60");
        Assert.True(TheGate.IsOpen);
        Assert.False(Host.Find("Blocker").GetComponent<Collider2D>().enabled);
        Assert.False(Player.GetInventory().HasItem(Assets.gateKey));
        Assert.Equal("Lever On", Find<SpriteRenderer>("Gate Lever").sprite.name);

        // A second Activate closes the gate again, though no key is left, and the blocker collides
        // once more.
        Play("press Activate", "wait 60");
        Assert.False(TheGate.IsOpen);
        Assert.True(Host.Find("Blocker").GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void AGateWithoutTheKeyOrFromTheWrongSideShowsADialogue()
    {
        Load("Level1");
        MovePlayerTo(10f, -1.3f);
        Play("mouse 640 0", "press Activate", "wait 60");
        Assert.False(TheGate.IsOpen);
        Assert.Equal("The gate is locked.", TextOf("Text"));

        Player.GetInventory().AddItem(Assets.gateKey, false);
        // Now the player has the key but stands below the gate and aims up, and the side check
        // refuses it.
        MovePlayerTo(10f, -3.2f);
        Play("wait 60", "mouse 640 720", "press Activate", "wait 60");
        Assert.False(TheGate.IsOpen);
        Assert.Equal("It does not open from this side.", TextOf("Text"));
        Assert.False(Player.GetInventory().HasItem(Assets.gateKey));
    }

    [Fact]
    public void TheSignShowsItsDialoguePartByPart()
    {
        Load("Level1");
        MovePlayerTo(2f, 1f);
        Play("mouse 640 720", "press Activate", "wait 30");
        WorldTextBox box = Find<WorldTextBox>("WorldTextBox(Clone)");
        Assert.StartsWith("Welcome", box.GetText());
        // The text is typed out. Just after activation only a prefix of the first part shows, and
        // 0.6 s later it is complete. A further second brings the part starting Beware, and 2 s
        // more hide the box.
        Assert.True(box.GetText().Length < "Welcome to the crypt gardens.".Length);
        Seconds(0.6f);
        Assert.Equal("Welcome to the crypt gardens.", box.GetText());
        Seconds(1f);
        Assert.StartsWith("Beware", box.GetText());
        Seconds(2f);
        Assert.False(box.gameObject.activeSelf);
    }

    [Fact]
    public void ACheckpointSavesRefillsAndBecomesTheRespawnPoint()
    {
        Load("Level1");
        PlayerActor.GetHealth().ChangeHealth(-40f, true);
        MovePlayerTo(14f, -0.2f);
        // With health at 60%, the checkpoint saves checkpoint 0 and the scene into slot 0. It
        // moves the player to its spot at (14, -2), refills health and lights the flame.
        Play("mouse 640 0", "press Activate", "wait 90");
        Assert.Equal(0, Save.checkpointId);
        Assert.Equal("Level1", Save.sceneName);
        Assert.Equal(0, SaveGameManager.Instance.GetAllSaveGames(true)[0].checkpointId);
        Assert.Equal(new Vector3(14f, -2f, 0f), PlayerActor.GetPosition());
        Assert.Equal(1f, PlayerActor.GetHealth().GetPercent());
        Assert.True(Host.Find("Flame").activeInHierarchy);
    }

    [Fact]
    public void TheTeleporterWithoutTheAmuletShowsADialogue()
    {
        Load("Level1");
        MovePlayerTo(16f, -1.2f);
        Play("mouse 640 720", "press Activate", "wait 60");
        Assert.Equal("Level1", Scene);
        Assert.StartsWith("The teleporter", TextOf("Text"));
    }

    [Fact]
    public void WalkingIntoATriggerShowsTheBridgeAndSetsTheFlagThatRemovesTheBlocker()
    {
        Load("Level1");
        Assert.False(Host.Find("Hidden Bridge").activeSelf);
        MovePlayerTo(6f, 2.5f);
        Seconds(0.5f);
        Assert.True(Host.Find("Hidden Bridge").activeSelf);
        Assert.True(Save.HasFlag(EProgressionFlags.TutorialFinished));
        // The blocker stays for the running scene; the flag takes it away only on the next load,
        // after the host is reset.
        Assert.NotNull(Host.Find("Tutorial Blocker"));

        Host.Reset();
        Load("Level1");
        Assert.Null(Host.Find("Tutorial Blocker"));
    }

    [Fact]
    public void TheInteractFeedbackShowsNearActivatables()
    {
        Load("Level1");
        PlayerLookFeedback feedback = Find<PlayerLookFeedback>("InteractFeedback");
        MovePlayerTo(0f, -6f);
        Play("wait 2");
        // Far from anything the feedback is off, beside the sign it is on, and walking away turns
        // it off again.
        Assert.False(feedback.IsInteractive);
        MovePlayerTo(2f, 1f);
        Play("wait 2");
        Assert.True(feedback.IsInteractive);
        MovePlayerTo(0f, -6f);
        Play("wait 2");
        Assert.False(feedback.IsInteractive);
    }

    [Fact]
    public void HittingTheSecretPassageFadesItAndCountsItAndHittingThePotSplitsIt()
    {
        Load("Level1");
        EquipFromInventory(Assets.sword, 1);
        // Level1 holds one secret. The sword strike to the left counts it and fades its sprite,
        // and 1.5 s later the passage is gone while its sound plays.
        Assert.Equal(1, Save.totalSecrets);
        MovePlayerTo(-4.6f, -0.5f);
        Play("mouse 0 360", "press WeaponAttack", "wait 60");
        Assert.Equal(1, Save.foundSecrets);
        Assert.True(Find<SpriteRenderer>("Secret Passage").color.a < 1f);
        Seconds(1.5f);
        Assert.Null(Host.Find("Secret Passage"));
        Assert.True(Find<AudioSource>("Hidden Passage Sound").isPlaying);

        MovePlayerTo(-3f, -1.1f);
        Play("mouse 640 0", "press WeaponAttack", "wait 60");
        Assert.Null(Host.Find("Pot"));
        Assert.NotNull(Host.Find("Pot Shard(Clone)"));
        Assert.True(Find<AudioSource>("Pot Break(Clone)").isPlaying);
    }
}
