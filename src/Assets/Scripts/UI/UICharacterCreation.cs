/*
 * New-character form: the player types a name, spends all attribute points on the embedded
 * attribute screen, picks a difficulty and chooses whether to start in the tutorial. Enabling the
 * form resets every field and gives the attribute screen a fresh SaveGame with no player. Finish
 * checks the input, builds a new SaveGame from it, creates a slot through SaveGameManager and goes
 * back through the main menu.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UICharacterCreation : MonoBehaviour
{
    [SerializeField] private UIAttributeScreen attributeScreen;
    [SerializeField] private SceneReference tutorialScene;
    [SerializeField] private SceneReference nonTutorialScene;
    [SerializeField] private InputField nameField;
    [SerializeField] private Button difficultyButton;
    [SerializeField] private Text difficultyText;
    [SerializeField] private Button finishButton;
    [SerializeField] private UIMainMenu uiMainMenu;
    [SerializeField] private Button toggleTutorialButton;
    [SerializeField] private Text toggleTutorialText;

    /// <summary>
    /// Set only by the difficulty button, so the player must click it at least once, even to keep
    /// Normal.
    /// </summary>
    private bool difficultyButtonClicked = false;
    private SaveGame.Difficulty difficulty = SaveGame.Difficulty.Normal;

    private bool isTutorialSet = true;

    // Start is called before the first frame update
    void Start()
    {
        finishButton.onClick.AddListener(OnFinishButton);
        difficultyButton.onClick.AddListener(OnDifficultyButton);
        toggleTutorialButton.onClick.AddListener(OnToggleTutorial);
    }

    private void OnToggleTutorial()
    {
        isTutorialSet = !isTutorialSet;
        toggleTutorialText.color = isTutorialSet ? Color.white : Color.gray;
        // Deselects the button so it does not stay selected after the click.
        EventSystem.current.SetSelectedGameObject(null);
    }

    private void OnDifficultyButton()
    {
        // Steps through the values below Count and wraps the last one back to the first.
        difficulty = (SaveGame.Difficulty)(((int)difficulty +1) % (int)SaveGame.Difficulty.Count);
        ApplyDifficultyText();
        difficultyButtonClicked = true;
    }

    private void ApplyDifficultyText()
    {
        difficultyText.text = difficulty.ToString();
    }

    private void OnEnable()
    {
        Reset();
    }

    private void Reset()
    {
        // Toggles only when the flag is off, so after a reset the tutorial flag and its text color
        // are back to on.
        if (!isTutorialSet)
        {
            OnToggleTutorial();
        }
        difficulty = SaveGame.Difficulty.Normal;
        // Shows a label instead of a difficulty name until the button is first clicked.
        difficultyText.text = "Difficulty";
        nameField.text = string.Empty;
        difficultyButtonClicked = false;
        // A blank save with no player makes the attribute screen use base stats and whatever
        // unspent points a new SaveGame holds.
        attributeScreen.Init(new SaveGame(), null);
    }

    // Update is called once per frame
    void Update()
    {
        // Keeps the attribute screen's name label in step with the field while the player types.
        attributeScreen.SetName(nameField.text);
    }

    private bool CheckValidity()
    {
        return nameField.text.Length > 0 && !attributeScreen.HasPointsLeft() && difficultyButtonClicked;
    }

    private void OnFinishButton()
    {
        if(CheckValidity())
        {
            SaveGame save = new SaveGame();
            save.characterName = nameField.text;
            // Writes the spent points into the attribute screen's own save; those attributes are
            // then passed to the ActorAttributes constructor for the new save.
            attributeScreen.ApplyChanges();
            ActorAttributes attributes = new ActorAttributes(attributeScreen.GetSaveGame().GetPlayerAttributes());
            save.SetPlayerAttributes(attributes);
            // Validation requires every point to be spent, so the new save starts with none.
            save.playerUnspendAtrributePoints = 0;
            save.SetDifficulty(difficulty);
            // Tutorial saves start at checkpoint -1; the others start at checkpoint 0 of their
            // scene.
            if(isTutorialSet)
            {
                save.sceneName = tutorialScene.GetSceneName();
                save.checkpointId = -1;
            }
            else
            {
                save.sceneName = nonTutorialScene.GetSceneName();
                save.checkpointId = 0;
            }
            SaveGameManager.Instance.CreateNewSlot(save);
            uiMainMenu.ApplyBack();
        }
    }
}
