/*
 * Exercises character progress in Level1: levelling and spending attribute points, the inventory
 * list and quick bar, usable items and checkpoint refills, and saving to slot files. Items are
 * reached through the inventory UI or the quick bar as a player would. Saved state is checked by
 * reloading slot 0, or by resetting the host and loading the scene again.
 */
using System.IO;
using UnityEngine;
using Xunit;

// Levels and attributes, inventory and items, saving and loading.
public class ProgressTests : GameTest
{
    // Puts the item into the quick slots, turns the quick bar to it and uses it.
    private static void UseFromQuickSlot(Item item)
    {
        ClickInInventory(item, "QuickSlotItem");
        // Caps the search at 10 turns of the bar.
        for (int i = 0; i < 10 && Find<UnityEngine.UI.Image>("CurQuickItem").sprite != item.GetItemIconSprite(); i++)
        {
            Play("axis NextItem 1", "wait 1", "axis NextItem 0", "wait 1");
        }
        Play("press UseItem", "wait 1");
        // Waits until the actor's state is back to None, so the next use starts only after this
        // one has finished.
        while (PlayerActor.GetState() != Actor.State.None)
        {
            Play("wait 1");
        }
    }

    [Fact]
    public void ExpPastTheHurdleLevelsUpAndPointsSpentRaiseHealthAndAreSaved()
    {
        Load("Level1");
        PlayerActor.GetHealth().ChangeHealth(-30f, true);
        // Health is at 70%. 250 exp passes the hurdle of 200 and carries 50 toward the next hurdle
        // of 350, granting points and refilling health.
        PlayerActor.AddExp(250);
        Assert.Equal(6, Save.playerUnspendAtrributePoints);
        Assert.Equal("50 / 350", TextOf("ExpText"));
        Assert.True(Host.Find("LevelUp").activeSelf);
        Assert.Equal(1f, PlayerActor.GetHealth().GetPercent());

        // One point each in Resistance, Willpower and Power gives health 100 × 1.15 = 115, mana
        // 100 × 1.1 = 110 and damage × 1.05, leaving 3 points.
        Play("press Pause", "wait 1", "click IncreaseResistance", "click IncreaseWillpower", "click IncreasePower");
        Assert.Equal("3", TextOf("UnspentPoints"));
        Assert.Equal("115/115", TextOf("HealthValue"));
        Assert.Equal(110f, PlayerActor.GetMaxMana(), 3);
        Assert.Equal(1.05f, PlayerActor.Attributes.GetDamageIncrease(), 3);
        // Reloading slot 0 shows the spending was written: the level, summing attributes, is 3.
        SaveGameManager.Instance.LoadSlot(0);
        Assert.Equal(3, Save.GetPlayerAttributes().GetLevel());
        Assert.Equal(3, Save.playerUnspendAtrributePoints);
    }

    [Fact]
    public void TheInventoryListsSortedStacksAndUsesEquipsAndAssignsItems()
    {
        Load("Level1");
        // The list is sorted by type then name; > marks the selected entry and [Q] an item in the
        // quick slots.
        Assert.StartsWith("> Bone Sword x1\n  Fireball x1\n  Elixir x1\n  Ghost Lantern x1\n  Health Potion x3 [Q]\n  Mana Potion x2\n", TextOf("ItemList"));

        PlayerActor.GetHealth().ChangeHealth(-60f, true);
        // Health 40 plus the potion's 50 gives 90, and the potion stack falls to 2.
        Play("press UseItem", "wait 70");
        Assert.Equal(90f, PlayerActor.GetHealth().CurrentHealth, 3);
        Assert.Equal("2", TextOf("CurQuickCount"));

        EquipFromInventory(Assets.fireball, 2);
        Assert.Contains("Fireball x1 [2]", TextOf("ItemList"));
        // Set 2 shows the fireball; turning to set 1, which has no spell, hides the icon.
        Play("press Set2", "wait 1");
        Assert.Same(Assets.fireball.GetItemIconSprite(), Find<UnityEngine.UI.Image>("SpellIcon").sprite);
        Assert.Equal("2", TextOf("EquipSet"));
        Play("axis NextSet 1", "wait 1", "axis NextSet 0", "wait 1");
        Assert.Equal("1", TextOf("EquipSet"));
        Assert.False(Find<UnityEngine.UI.Image>("SpellIcon").enabled);

        ClickInInventory(Assets.manaPotion, "QuickSlotItem");
        Assert.Contains("Mana Potion x2 [Q]", TextOf("ItemList"));
        Play("axis NextItem 1", "wait 1", "axis NextItem 0", "wait 1");
        Assert.Same(Assets.manaPotion.GetItemIconSprite(), Find<UnityEngine.UI.Image>("CurQuickItem").sprite);
        // Mana 20 plus the potion's 50 gives 70.
        PlayerActor.ChangeMana(-80f, false);
        Play("press UseItem", "wait 2");
        Assert.Equal(70f, PlayerActor.GetCurMana(), 3);
        Assert.Equal("1", TextOf("CurQuickCount"));
    }

    [Fact]
    public void UsableItemsHealOverTimeRestoreManaGrantPointsPlayMusicAndReturnToTheCheckpoint()
    {
        Load("Level1");
        UseFromQuickSlot(Assets.skillPoint);
        PlayerActor.GetHealth().ChangeHealth(-80f, true);
        PlayerActor.ChangeMana(-80f, false);
        // From 20 health and 20 mana the combined potion restores 30 of each, to 50.
        UseFromQuickSlot(Assets.healthAndManaPotion);
        Assert.Equal(50f, PlayerActor.GetHealth().CurrentHealth, 3);
        Assert.Equal(50f, PlayerActor.GetCurMana(), 3);
        UseFromQuickSlot(Assets.musicBox);
        UseFromQuickSlot(Assets.regenerationPotion);
        Assert.Equal(6, Save.playerUnspendAtrributePoints);
        Assert.True(Host.Find("Heal Effect(Clone)").activeSelf);
        Assert.True(Find<AudioSource>("Music Box Tune(Clone)").isPlaying);
        // Over 10.5 s the regeneration heals to between 94.9 and 100 and its effect ends; using
        // the music box again stops its tune.
        Seconds(10.5f);
        Assert.InRange(PlayerActor.GetHealth().CurrentHealth, 94.9f, 100f);
        Assert.False(Host.Find("Heal Effect(Clone)").activeSelf);
        Assets.musicBox.OnUse(Player);
        Assert.False(Find<AudioSource>("Music Box Tune(Clone)").isPlaying);

        MovePlayerTo(5f, 5f);
        // The teleport stone takes the player back to (0, -2) within 1.5 s.
        Assets.teleportStone.OnUse(Player);
        Seconds(1.5f);
        Assert.Equal(new Vector3(0f, -2f, 0f), PlayerActor.GetPosition());
    }

    [Fact]
    public void HealthPotionsAreRefilledAtACheckpoint()
    {
        Load("Level1");
        // Two potions take the stack from 3 to 1, and the checkpoint puts it back to 3.
        Play("press UseItem", "wait 70", "press UseItem", "wait 70");
        Assert.Equal("1", TextOf("CurQuickCount"));
        MovePlayerTo(14f, -0.2f);
        Play("mouse 640 0", "press Activate", "wait 90");
        Assert.Equal(3, Player.GetInventory().GetItemStack(Assets.healthPotion).Num);
        Assert.Equal("3", TextOf("CurQuickCount"));
    }

    [Fact]
    public void ASaveKeepsTheGameAndLoadingTheSlotRestoresIt()
    {
        Load("Level1");
        EquipFromInventory(Assets.sword, 1);
        ClickInInventory(Assets.manaPotion, "QuickSlotItem");
        Player.GetInventory().RemoveItem(Assets.manaPotion);
        Player.GetInventory().AddItem(Assets.gateKey, false);
        PlayerActor.AddExp(40);
        Save.SetFlag("Visited");
        MovePlayerTo(5f, 1f);
        // Typing F, U, R, Y turns debug mode on, and Ctrl+F5 then writes slot_00.
        Play("press F", "wait 1", "press U", "wait 1", "press R", "wait 1", "press Y", "wait 1");
        Assert.Equal("Debug on", TextOf("DebugText"));
        Play("down LeftControl", "press F5", "wait 1", "up LeftControl");
        Assert.Equal("DebugSave", TextOf("DebugText"));
        Assert.True(File.Exists(Path.Combine(folder, "slot_00.sav")));

        // After a reset and reload, the exp, flag, stored x, equipment, quick slot and key are all
        // back, but the player spawns at (0, -2) rather than at the saved x of 5.
        Host.Reset();
        Load("Level1");
        Assert.Equal(40, PlayerActor.GetExp());
        Assert.True(Save.HasFlag("Visited"));
        Assert.Equal(5f, Save.playerPosX, 3);
        Assert.Equal(1, Save.totalSecrets);
        Assert.Contains("Bone Sword x1 [1]", TextOf("ItemList"));
        Assert.Contains("Mana Potion x1 [Q]", TextOf("ItemList"));
        Assert.Contains("Gate Key x1", TextOf("ItemList"));
        Assert.Same(Assets.sword.GetItemIconSprite(), Find<UnityEngine.UI.Image>("WeaponIcon").sprite);
        Assert.Equal(new Vector3(0f, -2f, 0f), PlayerActor.GetPosition());
    }

    [Fact]
    public void DebugKeysReloadAtTheSavedPlaceAndChangeItemsNoclipAndFlags()
    {
        Load("Level1");
        Play("press F", "wait 1", "press U", "wait 1", "press R", "wait 1", "press Y", "wait 1");
        Save.SetFlag("Visited");
        MovePlayerTo(5f, 1f);
        // LeftControl stays held to the end, so every later key goes with it. F9 reloads at the
        // position saved by F5.
        Play("down LeftControl", "press F5", "wait 1");
        MovePlayerTo(-5f, -5f);
        Play("press F9", "wait 3");
        Assert.Equal(new Vector3(5f, 1f, 0f), PlayerActor.GetPosition());

        // F10 empties the inventory, F12 adds the amulet, and F11 turns on noclip with no health
        // collider and a top speed of 12.
        Play("press F10", "wait 1");
        Assert.Equal(string.Empty, TextOf("ItemList"));
        Play("press F12", "wait 1");
        Assert.True(Player.GetInventory().HasItem(Assets.cryptAmulet));
        Play("press F11", "wait 1");
        Assert.Equal("Noclip on", TextOf("DebugText"));
        Assert.False(PlayerActor.GetHealth().IsHealthColliderEnabled());
        Assert.Equal(12f, PlayerActor.GetMaxSpeed(), 3);
        Play("press Delete", "wait 1", "up LeftControl");
        Assert.False(Save.HasFlag("Visited"));
    }
}
