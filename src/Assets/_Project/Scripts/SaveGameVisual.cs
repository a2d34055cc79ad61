/*
 * Shows one save game as a main menu entry: assigning TheSaveGame fills the info text, Play makes
 * that save current and loads its scene, and Delete opens the menu's yes/no prompt. A confirmed
 * delete removes the slot file and rebuilds the character selection list, and either answer hides
 * the prompt. SetMainMenu has to be called before Delete is clicked, since the prompt comes from
 * that menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveGameVisual : MonoBehaviour
{
    [SerializeField]
    private Text fileInfoText;
    [SerializeField]
    private Button playButton;
    [SerializeField]
    private Button deleteButton;
    private UIMainMenu uiMainMenu;
    private SaveGame theSaveGame;

    public SaveGame TheSaveGame
    {
        get
        {
            return theSaveGame;
        }
        set
        {
            SetSaveGame(value);
        }
    }

    private void Start()
    {
        playButton.onClick.AddListener(ClickedPlay);
        deleteButton.onClick.AddListener(ClickedDelete);
    }

    // Set Info & assign in menu
    private void SetSaveGame(SaveGame value)
    {
        theSaveGame = value;
        // Lines show character name and level, difficulty as its enum name, the level name and the
        // save time.
        this.fileInfoText.text = value.characterName + " - Level: " + value.GetPlayerAttributes().GetLevel() + "\n" + "Difficulty: " + value.GetDifficulty() + "\n" + value.levelName + "\n" + value.timeStamp;
    }

    // Save selected .sav load in game
    private void ClickedPlay()
    {
        SaveGameManager.Instance.SetSlotAndScene(theSaveGame);
    }

    // init prompt diag screen
    private void ClickedDelete()
    {
        YesNoPrompt yesNoPrompt = uiMainMenu.GetYesNoPrompt();
        yesNoPrompt.gameObject.SetActive(true);
        yesNoPrompt.onYes.AddListener(DeleteSaveGame);
        yesNoPrompt.onNo.AddListener(ClosePrompt);
    }

    // Delete save game and close prompt screen
    private void DeleteSaveGame()
    {
        if (theSaveGame != null && SaveGameManager.Instance.DeleteSaveGame(theSaveGame.slot))
        {
            uiMainMenu.InitCharacterSelectionMenu();
        }
        ClosePrompt();
    }

    // Close prompt screen
    private void ClosePrompt()
    {
        YesNoPrompt yesNoPrompt = uiMainMenu.GetYesNoPrompt();
        yesNoPrompt.gameObject.SetActive(false);
    }

    // Set the main menu
    public void SetMainMenu(UIMainMenu uiMainMenu)
    {
        this.uiMainMenu = uiMainMenu;
    }
}
