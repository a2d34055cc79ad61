/*
 * Builds the main menu, intro and end scenes in code from GameAssets.Current, and each one starts
 * with a Managers call. Menu creates the save list, a character creation screen, a yes/no prompt
 * and a tooltip, then hides the last three. It wires all of them into one UIMainMenu and hands
 * that menu back to the character creation. Intro and End each add a single controller with its
 * text labels and target scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Build;
using static CommonScene;

// Scene data of the main menu, the intro and the end menu.
public static class MenuScenes
{
    public static void Menu()
    {
        GameAssets a = GameAssets.Current;
        // Menu passes false to Managers, while Intro and End pass true.
        Managers(a, false);
        // UI buttons get no pointer or keyboard input without an EventSystem in the scene; of
        // these three scenes, only Menu creates one.
        Obj("EventSystem").AddComponent<EventSystem>();
        GameObject menu = Obj("MainMenu");

        GameObject selection = Obj("CharacterSelection", menu);
        GameObject list = Obj("SaveGameList", selection);
        Button newGame = Button("NewGame", selection);

        UIAttributeScreen attributes = AttributeScreen(a, menu);
        GameObject creationGo = Obj("CharacterCreation", menu);
        // With the tutorial on, the new game goes to Level1; with it off, it goes to the intro
        // scene, whose IntroController also starts Level1.
        UICharacterCreation creation = creationGo.AddComponent<UICharacterCreation>().Set("attributeScreen", attributes)
            .Set("tutorialScene", a.level1Scene).Set("nonTutorialScene", a.introScene)
            .Set("nameField", Obj("NameField", creationGo).AddComponent<InputField>())
            .Set("difficultyButton", Button("DifficultyButton", creationGo)).Set("difficultyText", Label("DifficultyText", creationGo))
            .Set("finishButton", Button("Finish", creationGo)).Set("toggleTutorialButton", Button("ToggleTutorial", creationGo))
            .Set("toggleTutorialText", Label("TutorialText", creationGo, "Tutorial"));
        creationGo.SetActive(false);

        GameObject promptGo = Obj("YesNoPrompt", menu);
        Label("Question", promptGo, "Delete this save?");
        YesNoPrompt prompt = promptGo.AddComponent<YesNoPrompt>().Set("yesButton", Button("Yes", promptGo)).Set("noButton", Button("No", promptGo));
        promptGo.SetActive(false);

        GameObject tooltipGo = Obj("Tooltip", menu);
        TooltipWindow tooltip = tooltipGo.AddComponent<TooltipWindow>().Set("text", Label("TooltipText", tooltipGo));
        tooltipGo.SetActive(false);

        menu.AddComponent<UIMainMenu>().Set("characterSelection", selection).Set("saveGameList", list.transform)
            .Set("saveGameVisualPrefab", a.saveGameVisual).Set("newGameButton", newGame).Set("characterCreation", creation)
            .Set("yesNoPrompt", prompt).Set("tooltipWindow", tooltip);
        // This is set only after UIMainMenu has been added, because the two components refer to
        // each other.
        creation.Set("uiMainMenu", menu.GetComponent<UIMainMenu>());
    }

    public static void Intro()
    {
        GameAssets a = GameAssets.Current;
        Managers(a, true);
        GameObject intro = Obj("IntroController");
        intro.AddComponent<IntroController>().Set("startScene", a.level1Scene).Set("storyText", Label("StoryText", intro))
            .Set("introDialogue00", a.intro0).Set("introDialogue01", a.intro1).Set("introDialogue02", a.intro2);
    }

    public static void End()
    {
        GameAssets a = GameAssets.Current;
        Managers(a, true);
        GameObject end = Obj("EndMenu");
        end.AddComponent<EndMenu>().Set("continueText", Label("ContinueText", end, "Press any key", -1f))
            .Set("scoreText", Label("ScoreText", end, "Items found: {0}%\nSecrets found: {1}%")).Set("continueTextDelay", 2f)
            .Set("targetScene", a.menuScene);
    }
}
