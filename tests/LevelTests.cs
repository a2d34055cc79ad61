/*
 * Covers what surrounds play in Level1: the teleporter fade into Level2 and the look applied
 * there, the HUD widgets tied to health, mana, exp and quick slots, the pause menu, the game-over
 * screen and the camera. Tests mostly set state directly on PlayerActor or Player. They let a few
 * waits pass so the HUD can catch up, then read widgets by object name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Level flow, HUD, pause menu, game over, camera and screen effects.
public class LevelTests : GameTest
{
    [Fact]
    public void TheTeleporterFadesToLevel2AndTheLevelInfoSetsItsLook()
    {
        Load("Level1");
        Player.GetInventory().AddItem(Assets.cryptAmulet, false);
        // Health at 50 and mana at 70 out of 100 must come through the level change unchanged, as
        // 0.5 and 0.7.
        PlayerActor.GetHealth().ChangeHealth(-50f, true);
        PlayerActor.ChangeMana(-30f, false);
        MovePlayerTo(16f, -1.2f);
        Play("mouse 640 720", "press Activate", "wait 20");
        // After 20 waits the fade has started but the scene is still Level1; the load happens
        // within the next 1.5 s.
        Assert.True(LevelManager.Instance.LevelIsFading);
        Assert.Equal("Level1", Scene);
        Seconds(1.5f);
        Assert.Equal("Level2", Scene);
        Assert.Equal(new Vector3(0f, -1.5f, 0f), PlayerActor.GetPosition());
        Assert.Equal(0.5f, PlayerActor.GetHealth().GetPercent(), 3);
        Assert.Equal(0.7f, PlayerActor.GetManaPercent(), 3);
        Assert.Equal("Necropolis", TextOf("LevelText"));
        Assert.Equal(new Color(1f, 0.8f, 0.6f), Find<SpriteRenderer>("Light").color);
        Assert.True(Host.Find("Fog").activeSelf);
        Assert.False(Host.Find("Rain").activeSelf);
        // The ambient colour of the light camera is reached only after further time, by which
        // point the fading flag is cleared.
        Seconds(2f);
        Color ambient = Find<Camera>("Light Camera").backgroundColor;
        Assert.Equal(0.05f, ambient.g, 3);
        Assert.False(LevelManager.Instance.LevelIsFading);
    }

    [Fact]
    public void TheHudShowsBarsExpQuickSlotsWeaponsAndTheBloodEffect()
    {
        Load("Level1");
        Assert.Equal(1f, Find<Slider>("HealthBar").value);
        Assert.Equal("0 / 200", TextOf("ExpText"));
        Assert.Equal("3", TextOf("CurQuickCount"));
        Assert.False(Find<Image>("ScreenBlood").enabled);

        // Losing 60 of 100 health and 25 of 100 mana gives bar values of 0.4 and 0.75, and the
        // blood overlay is on after the hit.
        PlayerActor.GetHealth().ChangeHealth(-60f, true);
        PlayerActor.ChangeMana(-25f, false);
        PlayerActor.AddExp(30);
        Play("wait 2");
        Assert.Equal(0.4f, Find<Slider>("HealthBar").value, 3);
        Assert.Equal(0.75f, Find<Slider>("ManaBar").value, 3);
        Assert.Equal("30 / 200", TextOf("ExpText"));
        Assert.True(Find<Image>("ScreenBlood").enabled);

        // The two new slots join the health potions: the current slot keeps its 3, the mana potion
        // with 2 is next, and the slot counting 1 wraps round to previous.
        Player.SetQuickSlotItem(Assets.manaPotion, true, false);
        Player.SetQuickSlotItem(Assets.healthAndManaPotion, true, false);
        Assert.Equal("1", TextOf("PrevQuickCount"));
        Assert.Equal("3", TextOf("CurQuickCount"));
        Assert.Equal("2", TextOf("NextQuickCount"));
        EquipFromInventory(Assets.sword, 1);
        Assert.True(Find<Image>("WeaponIcon").enabled);
        Assert.Same(Assets.sword.GetItemIconSprite(), Find<Image>("WeaponIcon").sprite);
    }

    [Fact]
    public void PauseStopsTimeAndItsMenuResumesShowsControlsAndLeaves()
    {
        Load("Level1");
        Play("press Pause", "wait 1");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(UIManager.Instance.GameIsPaused);
        Assert.True(Host.Find("PauseMenu").activeSelf);
        Assert.True(Host.Find("InventoryWindow").activeSelf);
        Assert.True(Host.Find("AttributeScreen").activeSelf);
        Vector3 before = PlayerActor.GetPosition();
        // With time stopped the move axis is ignored, so the position is unchanged after 30 waits.
        Play("axis MoveX 1", "wait 30", "axis MoveX 0");
        Assert.Equal(before, PlayerActor.GetPosition());

        Play("click ControlsButton");
        Assert.True(Host.Find("Controls").activeSelf);
        Play("click ControlsBack", "click Resume", "wait 1");
        Assert.False(Host.Find("Controls").activeSelf);
        Assert.False(Host.Find("PauseMenu").activeSelf);
        Assert.Equal(1f, Time.timeScale);

        // Main menu leaves for the Menu scene; Exit only sets the host's quit request, which is
        // all the test can read.
        Play("press Pause", "wait 2", "click MainMenu", "wait 60");
        Assert.Equal("Menu", Scene);
        Load("Level1");
        Play("press Pause", "wait 2", "click Exit");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void AtZeroHealthHalfTheExpIsLostAndAnyKeyReloadsAtTheCheckpoint()
    {
        Load("Level1");
        PlayerActor.AddExp(100);
        MovePlayerTo(5f, 5f);
        float size = Find<Camera>("Main Camera").orthographicSize;
        // The player had 100 exp. Dying halves it to 50, opens the game-over screen and zooms the
        // main camera in over the next second.
        PlayerActor.GetHealth().ChangeHealth(-1000f, true);
        Assert.Equal(50, PlayerActor.GetExp());
        Assert.True(Host.Find("GameOver").activeSelf);
        Seconds(1f);
        Assert.True(Find<Camera>("Main Camera").orthographicSize < size);
        // An early Activate does nothing. After 4 s the restart prompt shows, and Activate then
        // puts the player at (0, -2) with full health, keeping the halved exp.
        Play("press Activate", "wait 1");
        Assert.False(Host.Find("RestartText").activeSelf);
        Seconds(4f);
        Assert.True(Host.Find("RestartText").activeSelf);
        Play("press Activate", "wait 60");
        Assert.False(Host.Find("GameOver").activeSelf);
        Assert.Equal(new Vector3(0f, -2f, 0f), PlayerActor.GetPosition());
        Assert.Equal(1f, PlayerActor.GetHealth().GetPercent());
        Assert.Equal(50, PlayerActor.GetExp());
    }

    /// <summary>
    /// Appends its QueueId to one static list each time it renders, so the list shows the order
    /// across all instances; it is cleared before the checked frame.
    /// </summary>
    private class RecordingEffect : AScreenEffect
    {
        public static readonly List<int> calls = new List<int>();

        public override void OnScreenEffect(RenderTexture src, RenderTexture dest) => calls.Add(QueueId);
    }

    [Fact]
    public void TheCameraFollowsInPixelStepsShakesOnHitsAndRunsEffectsInOrder()
    {
        Load("Level1");
        Transform camera = Host.Find("Main Camera").transform;
        MovePlayerTo(0f, 0f);
        Play("mouse 1280 360", "wait 2");
        Vector3 start = camera.position;
        PlayerActor.SetPosition(6f, 0f);
        Play("wait 2");
        // The camera eases after the player: two waits after a 6-unit jump it has moved, but by
        // under 2 units, and after 120 more it is past x 5.
        Assert.InRange(camera.position.x, start.x + 0.01f, start.x + 2f);
        Play("wait 120");
        Assert.True(camera.position.x > 5f);
        // Its x times 72 is a whole number, so the camera rests on steps of 1/72 unit.
        Assert.Equal(Mathf.Round(camera.position.x * 72f), camera.position.x * 72f, 3);

        Vector3 settled = camera.position;
        // Even a 5-point hit moves the settled camera within one wait.
        PlayerActor.GetHealth().ChangeHealth(-5f, false);
        Play("wait 1");
        Assert.NotEqual(settled, camera.position);

        ScreenEffectedCam effected = camera.GetComponent<ScreenEffectedCam>();
        RecordingEffect late = camera.gameObject.AddComponent<RecordingEffect>();
        late.QueueId = 5;
        RecordingEffect early = camera.gameObject.AddComponent<RecordingEffect>();
        early.QueueId = 0;
        RecordingEffect off = camera.gameObject.AddComponent<RecordingEffect>();
        off.QueueId = 3;
        off.ScreenEffectDisabled = true;
        // Effects added as 5, 0, 3 run sorted by QueueId, and the disabled 3 is skipped, giving 0
        // then 5.
        effected.AddScreenEffect(late);
        effected.AddScreenEffect(early);
        effected.AddScreenEffect(off);
        RecordingEffect.calls.Clear();
        Play("wait 1");
        Assert.Equal(new[] { 0, 5 }, RecordingEffect.calls);
        Assert.True(effected.HasScreenEffect(Find<ScreenLighting>("Light Camera")));
        // The overlay camera sits one depth above the main camera and the light camera one below.
        Assert.Equal(Find<Camera>("Main Camera").depth + 1f, Find<Camera>("Overlay Camera").depth);
        Assert.Equal(Find<Camera>("Main Camera").depth - 1f, Find<Camera>("Light Camera").depth);
    }
}
