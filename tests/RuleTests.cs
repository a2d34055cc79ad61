/*
 * Pins the numeric and storage rules the other tests lean on. These are attribute multipliers and
 * exp hurdles, damage rolls and how Health scales and clamps them, and flags and their keys. They
 * also include the slot file with its failure case, item order and stack limits. The attribute,
 * damage and item-order tests need no scene; the rest load Level1 first.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The rules the game rests on: attributes, damage, flags, the save file, item order and stacks.
public class RuleTests : GameTest
{
    [Fact]
    public void AttributesRaiseDamageHealthManaSpeedAndLevel()
    {
        ActorAttributes attributes = new ActorAttributes(4, 2, 2, 5);
        // The level sums the four attributes: 4 + 2 + 2 + 5 = 13.
        Assert.Equal(13, attributes.GetLevel());
        // Damage is 1 + 4 × 0.05, health 1 + 2 × 0.15, mana 1 + 5 × 0.1, movement 1 + 2 × 0.025
        // and attack speed 1 − 2 × 0.025.
        Assert.Equal(1.2f, attributes.GetDamageIncrease(), 4);
        Assert.Equal(1.3f, attributes.GetHealthIncrease(), 4);
        Assert.Equal(1.5f, attributes.GetManaIncrease(), 4);
        Assert.Equal(1.05f, attributes.GetMovementIncrease(), 4);
        Assert.Equal(0.95f, attributes.GetAttackSpeedIncrease(), 4);
        Assert.Equal(200, SaveGameManager.GetExpHurdle(5));
        Assert.Equal(0.3f, SaveGameManager.GetDamageReduceFactor(SaveGame.Difficulty.Easy));
        Assert.Equal(0.65f, SaveGameManager.GetDamageReduceFactor(SaveGame.Difficulty.Normal));
    }

    [Fact]
    public void DamageLiesBetweenMinAndMaxPlusTheChargeBonus()
    {
        Damage damage = new Damage { minDmg = 10f, maxDmg = 15f, bonusDamage = 10f };
        for (int i = 0; i < 50; i++)
        {
            Assert.InRange(damage.GetDamage(), 10f, 15f);
            // The charge adds that fraction of the bonus: 0.5 adds 5, while 3 adds no more than
            // the full 10.
            Assert.InRange(damage.GetDamage(0.5f), 15f, 20f);
            Assert.InRange(damage.GetDamage(3f), 20f, 25f);
        }
    }

    [Fact]
    public void HealthScalesDamageByPowerAndDifficultyAndBlocksHitsWhileInvincible()
    {
        Load("Level1");
        Health dummy = Host.Find("Battle Dummy").GetComponent<Actor>().GetHealth();
        PlayerActor.SetAttributes(new ActorAttributes(4, 0, 0, 0));
        dummy.SetDamageFactor(0.5f);
        dummy.ChangeHealth(-10f, false, null, PlayerActor);
        // Power 4 makes the 10 damage 12, and the dummy's factor of 0.5 halves it to 6.
        Assert.Equal(50f - 6f, dummy.CurrentHealth, 3);

        // A normal hit right after is blocked while the dummy is invincible, but the same hit
        // passed with true still takes 6.
        dummy.ChangeHealth(-10f, false, null, PlayerActor);
        Assert.Equal(44f, dummy.CurrentHealth, 3);
        dummy.ChangeHealth(-10f, true, null, PlayerActor);
        Assert.Equal(38f, dummy.CurrentHealth, 3);

        // Healing stops at the maximum of 50, and a huge hit stops at 0 and calls onZeroHealth
        // just once.
        dummy.ChangeHealth(100f, true);
        Assert.Equal(50f, dummy.CurrentHealth, 3);
        int zeroCalls = 0;
        dummy.onZeroHealth.AddListener((h, d, s) => zeroCalls++);
        dummy.ChangeHealth(-500f, true);
        Assert.Equal(0f, dummy.CurrentHealth);
        Assert.Equal(1, zeroCalls);
    }

    [Fact]
    public void FlagsAreSetOnceSavedAndCleared()
    {
        Load("Level1");
        string log = Log(() =>
        {
            SaveGameManager.Instance.SetFlag(EProgressionFlags.TutorialFinished);
            // The same flag set twice, through the manager and through Save, logs that it is
            // already set.
            Save.SetFlag(EProgressionFlags.TutorialFinished);
        });
        Assert.Contains("already set", log);
        Assert.True(SaveGameManager.Instance.HasFlag(EProgressionFlags.TutorialFinished));
        SaveGameManager.Instance.LoadSlot(0);
        Assert.True(SaveGameManager.Instance.HasFlag("TutorialFinished"));
        // The key is the name, then the position times 20 as integers joined by an underscore,
        // then the scene: -3 gives -60 and -2 gives -40.
        Assert.Equal("Pot-60_-40Level1", SaveGameManager.CreateProgressString("Pot", new Vector3(-3f, -2f, 0f)));

        // Reloading slot 0 after the reset shows the cleared flags were written too.
        SaveGameManager.Instance.ResetFlags();
        SaveGameManager.Instance.LoadSlot(0);
        Assert.False(SaveGameManager.Instance.HasFlag(EProgressionFlags.TutorialFinished));
    }

    [Fact]
    public void ASaveSlotRoundTripsThroughItsFile()
    {
        Load("Level1");
        SaveGame save = new SaveGame { characterName = "Mira", sceneName = "Level2", checkpointId = 1 };
        save.SetDifficulty(SaveGame.Difficulty.Easy);
        save.SetPlayerAttributes(new ActorAttributes(1, 2, 3, 4));
        save.SetInventory(new System.Collections.Generic.List<Item.Stack> { new Item.Stack(Assets.manaPotion, 2) });
        save.SetQuickSlotItems(new System.Collections.Generic.List<Item> { Assets.manaPotion });
        save.SetFlag("Secret");
        // Slot 0 is taken, so the new save goes to slot_01; it reads back with level 1 + 2 + 3 + 4
        // = 10 and the same item objects.
        SaveGameManager.Instance.CreateNewSlot(save);
        Assert.True(File.Exists(Path.Combine(folder, "slot_01.sav")));

        SaveGame loaded = Assert.Single(SaveGameManager.Instance.GetAllSaveGames());
        Assert.Equal(1, loaded.slot);
        Assert.Equal("Mira", loaded.characterName);
        Assert.Equal(SaveGame.Difficulty.Easy, loaded.GetDifficulty());
        Assert.Equal(10, loaded.GetPlayerAttributes().GetLevel());
        Assert.True(loaded.HasFlag("Secret"));
        Item.Stack stack = Assert.Single(loaded.GetInventory());
        Assert.Same(Assets.manaPotion, stack.item);
        Assert.Equal(2, stack.Num);
        Assert.Same(Assets.manaPotion, Assert.Single(loaded.GetQuickSlotItems()));
        // Passing true includes slot 0, hence two.
        Assert.Equal(2, SaveGameManager.Instance.GetAllSaveGames(true).Count);

        Assert.True(SaveGameManager.Instance.DeleteSaveGame(1));
        Assert.False(SaveGameManager.Instance.DeleteSaveGame(1));
        Assert.Empty(SaveGameManager.Instance.GetAllSaveGames());
    }

    [Fact]
    public void ABrokenSaveFileIsSkipped()
    {
        Load("Level1");
        // An unreadable slot file is logged as an error and left out of the list, and loading it
        // fails.
        File.WriteAllText(Path.Combine(folder, "slot_03.sav"), "not a save");
        string log = Log(() => Assert.Empty(SaveGameManager.Instance.GetAllSaveGames()));
        Assert.Contains("Error:", log);
        Assert.False(SaveGameManager.Instance.LoadSlot(3));
    }

    [Fact]
    public void ItemsSortByTypeThenName()
    {
        // Weapon before spell before potions before key; among potions, Health comes before Mana.
        Assert.True(Assets.sword.CompareTo(Assets.fireball) < 0);
        Assert.True(Assets.fireball.CompareTo(Assets.manaPotion) < 0);
        Assert.True(Assets.healthPotion.CompareTo(Assets.manaPotion) < 0);
        Assert.True(Assets.manaPotion.CompareTo(Assets.gateKey) < 0);
        Assert.Equal("-Spell-\n\nHurls a ball of fire.", Assets.fireball.GetItemDescription());
    }

    [Fact]
    public void InventoryStacksGrowUpToTheirSizeAndVanishWhenEmpty()
    {
        Load("Level1");
        PlayerInventory inventory = Player.GetInventory();
        inventory.AddItem(Assets.gateKey, false);
        // A stack holds at most 5 keys, so 1 + 9 stops at 5. Removing 4 leaves 1, and removing the
        // last deletes the stack and its list line.
        inventory.AddItem(new Item.Stack(Assets.gateKey, 9), false);
        Assert.Equal(5, inventory.GetItemStack(Assets.gateKey).Num);
        inventory.RemoveItem(new Item.Stack(Assets.gateKey, 4));
        Assert.Equal(1, inventory.GetItemStack(Assets.gateKey).Num);
        inventory.RemoveItem(Assets.gateKey);
        Assert.False(inventory.HasItem(Assets.gateKey));
        Assert.DoesNotContain("Gate Key", TextOf("ItemList"));
    }
}
