/*
 * Runs the three scenes outside the levels: Menu character creation with its slot list, delete
 * prompt and attribute tooltips, the Intro story handing over to Level1, and the End score screen.
 * Slot files are checked directly in the test folder. A Menu load writes slot_00 itself, so a
 * created character lands in slot_01.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The Menu, Intro and End scenes.
public class MenuTests : GameTest
{
    [Fact]
    public void CharacterCreationWritesASlotThatIsListedDeletedOnYesAndPlayed()
    {
        Load("Menu");
        Assert.Null(Host.Find("Save Game(Clone)"));
        // DifficultyButton cycles, and two clicks from the start land on Easy.
        Play("click NewGame", "wait 2", "type NameField Mira", "click DifficultyButton", "click DifficultyButton");
        Assert.Equal("Easy", TextOf("DifficultyText"));
        // With the tutorial toggled, the new slot starts in the Intro at checkpoint 0; the second
        // character, made without it, starts in Level1 at checkpoint -1.
        Play("click ToggleTutorial");
        for (int i = 0; i < 5; i++)
        {
            Play("click IncreasePower");
        }
        // Five Power clicks spend every starting point, so the level, which sums the attributes,
        // reads 5 with none left.
        Play("click Finish", "wait 2");

        SaveGame saved = Assert.Single(SaveGameManager.Instance.GetAllSaveGames());
        Assert.Equal("Mira", saved.characterName);
        Assert.Equal(SaveGame.Difficulty.Easy, saved.GetDifficulty());
        Assert.Equal(5, saved.GetPlayerAttributes().GetPower());
        Assert.Equal(0, saved.playerUnspendAtrributePoints);
        Assert.Equal("Intro", saved.sceneName);
        Assert.Equal(0, saved.checkpointId);
        Assert.StartsWith("Mira - Level: 5\nDifficulty: Easy", TextOf("File Info"));

        // No closes the prompt and keeps the file; Yes removes both the file and its list entry.
        Play("click Delete", "click No");
        Assert.False(Host.Find("YesNoPrompt").activeSelf);
        Assert.True(File.Exists(Path.Combine(folder, "slot_01.sav")));
        Play("click Delete", "click Yes", "wait 1");
        Assert.False(File.Exists(Path.Combine(folder, "slot_01.sav")));
        Assert.Null(Host.Find("Save Game(Clone)"));

        Play("click NewGame", "wait 2", "type NameField Tarn", "click DifficultyButton");
        for (int i = 0; i < 5; i++)
        {
            Play("click IncreaseWillpower");
        }
        Play("click Finish", "wait 2");
        Assert.Equal("Level1", SaveGameManager.Instance.GetAllSaveGames()[0].sceneName);
        Assert.Equal(-1, SaveGameManager.Instance.GetAllSaveGames()[0].checkpointId);
        Play("click Play", "wait 2");
        Assert.Equal("Level1", Scene);
        Assert.Equal("Tarn", Save.characterName);
    }

    [Fact]
    public void FinishWritesNothingWithPointsLeftOrWithoutAName()
    {
        Load("Menu");
        // Finish with points unspent writes nothing; after spending them, a blank name blocks it
        // too, and only the named character is saved.
        Play("click NewGame", "wait 2", "type NameField Mira", "click DifficultyButton", "click Finish");
        Assert.Empty(SaveGameManager.Instance.GetAllSaveGames());
        Play("click IncreasePower", "click IncreaseSwiftness", "click IncreaseResistance", "click IncreaseWillpower", "click IncreasePower");
        Play("type NameField", "click Finish");
        Assert.Empty(SaveGameManager.Instance.GetAllSaveGames());
        Play("type NameField Mira", "click Finish", "wait 1");
        Assert.Equal(5, Assert.Single(SaveGameManager.Instance.GetAllSaveGames()).GetPlayerAttributes().GetLevel());
    }

    [Fact]
    public void AStartWithoutTheDebugSlotWritesItAgainAsSlot0()
    {
        Load("Menu");
        // Renaming the debug slot away and starting again from Setup makes the Menu load rewrite
        // slot_00 and select it.
        File.Move(Path.Combine(folder, "slot_00.sav"), Path.Combine(folder, "slot_01.sav"));
        Host.Reset();
        Program.Setup(folder);
        Load("Menu");
        Assert.Equal(0, Save.slot);
        Assert.True(File.Exists(Path.Combine(folder, "slot_00.sav")));
    }

    [Fact]
    public void HoveringAnAttributeShowsItsTooltipWithThePercentages()
    {
        Load("Menu");
        // Each hover shows that attribute's percentages, and unhovering the last one hides the
        // tooltip.
        Play("hover IncreasePower", "wait 1");
        Assert.True(Host.Find("Tooltip").activeSelf);
        Assert.Equal("Power: +5% damage", TextOf("TooltipText"));
        Play("unhover IncreasePower", "hover IncreaseSwiftness", "wait 1");
        Assert.Equal("Swiftness: +2.5% speed, +2.5% attack speed", TextOf("TooltipText"));
        Play("unhover IncreaseSwiftness", "hover IncreaseResistance", "wait 1");
        Assert.Equal("Resistance: +15% health", TextOf("TooltipText"));
        Play("unhover IncreaseResistance", "wait 1");
        Assert.False(Host.Find("Tooltip").activeSelf);
    }

    [Fact]
    public void TheIntroTellsItsDialoguesThenStartsTheGameAtCheckpointZero()
    {
        Load("Intro");
        Seconds(2f);
        Assert.StartsWith("Long ago the dead were quiet.\nThen", TextOf("StoryText"));
        Seconds(4f);
        Assert.StartsWith("The graves opened", TextOf("StoryText"));
        // Waits a second at a time, up to 30, until the Intro hands over; the save then points at
        // Level1 checkpoint 0, whose spot is (14, -2).
        for (int i = 0; i < 30 && Scene == "Intro"; i++)
        {
            Seconds(1f);
        }
        Assert.Equal("Level1", Scene);
        Assert.Equal("Level1", Save.sceneName);
        Assert.Equal(0, Save.checkpointId);
        Seconds(0.5f);
        Assert.Equal(new Vector3(14f, -2f, 0f), PlayerActor.GetPosition());
    }

    [Fact]
    public void TheEndMenuShowsTheScoreThenContinuesOnAnyKey()
    {
        Load("End");
        Save.foundItems = 1;
        Save.totalItems = 2;
        Save.foundSecrets = 1;
        Save.totalSecrets = 1;
        // End is loaded again after the counts are set so the score is built from them: 1 of 2
        // items is 50% and 1 of 1 secret is 100%.
        Load("End");
        Assert.Equal("Items found: 50%\nSecrets found: 100%", TextOf("ScoreText"));
        Assert.False(Host.Find("ContinueText").activeSelf);
        // Activate is ignored until the continue prompt appears 2 s later; after that it returns
        // to the Menu.
        Play("press Activate", "wait 1");
        Assert.Equal("End", Scene);
        Seconds(2f);
        Assert.True(Host.Find("ContinueText").activeSelf);
        Play("press Activate", "wait 60");
        Assert.Equal("Menu", Scene);
    }
}
