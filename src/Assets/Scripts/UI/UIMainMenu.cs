/*
 * Main menu controller that lists one SaveGameVisual per save from SaveGameManager and switches
 * between the selection screen and character creation. Awake publishes it as Instance, and Start
 * hooks up the new game button and builds the list. ApplyBack returns from character creation and
 * rebuilds the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMainMenu : MonoBehaviour
{
    public static UIMainMenu Instance { get; private set; }

    [SerializeField] private GameObject characterSelection;
    [SerializeField] private Transform saveGameList;
    [SerializeField] private SaveGameVisual saveGameVisualPrefab;
    [SerializeField] private Button newGameButton;
    [SerializeField] private UICharacterCreation characterCreation;
    [SerializeField] private YesNoPrompt yesNoPrompt;
    [SerializeField] private TooltipWindow tooltipWindow;

    private List<SaveGameVisual> saveGameVisuals = new List<SaveGameVisual>();

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        newGameButton.onClick.AddListener(OpenCharacterCreation);
        InitCharacterSelectionMenu();
    }

    public void InitCharacterSelectionMenu()
    {
        // Old rows are destroyed before the rebuild so they are not duplicated. Unity's Destroy
        // takes effect at the end of the frame, but the list is cleared at once.
        for (int i = 0; i < saveGameVisuals.Count; i++)
        {
            Destroy(saveGameVisuals[i].gameObject);
        }
        saveGameVisuals.Clear();

        List<SaveGame> saveGames = SaveGameManager.Instance.GetAllSaveGames();
        for (int i = 0; i < saveGames.Count; i++)
        {
            SaveGameVisual visual = Instantiate(saveGameVisualPrefab);
            // Passing false keeps the local transform values under the list. Each row sits one
            // unit lower than the one before it, so row 2 is at y -2.
            visual.transform.SetParent(saveGameList, false);
            visual.transform.localPosition = new Vector3(0f, -i, 0f);
            visual.SetMainMenu(this);
            visual.TheSaveGame = saveGames[i];
            saveGameVisuals.Add(visual);
        }
    }

    private void OpenCharacterCreation()
    {
        characterSelection.SetActive(false);
        characterCreation.gameObject.SetActive(true);
    }

    public void ApplyBack()
    {
        characterCreation.gameObject.SetActive(false);
        characterSelection.SetActive(true);
        InitCharacterSelectionMenu();
    }

    public YesNoPrompt GetYesNoPrompt()
    {
        return yesNoPrompt;
    }

    public TooltipWindow GetTooltipWindow()
    {
        return tooltipWindow;
    }
}
