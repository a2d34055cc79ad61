/*
 * Pause menu whose buttons resume the game, open or close the controls screen through UIManager,
 * go to the target scene or quit. Listeners are attached in Start, and Show, Hide and Toggle
 * switch the menu's own GameObject.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIGamePauseMenu : MonoBehaviour
{
    [SerializeField] private Button resumeButton;
    [SerializeField] private Button mainMenuButton;
    [SerializeField] private Button exitButton;
    [SerializeField] private Button controlsButton;
    [SerializeField] private Button controlsBackButton;
    [SerializeField] private SceneReference targetScene;

    // Start is called before the first frame update
    void Start()
    {
        resumeButton.onClick.AddListener(Resume);
        exitButton.onClick.AddListener(ExitGame);
        mainMenuButton.onClick.AddListener(ChangeScene);
        controlsButton.onClick.AddListener(ControlScreen);
        controlsBackButton.onClick.AddListener(CloseControlScreen);
    }

    private void CloseControlScreen()
    {
        UIManager.Instance.ShowControls(false);
    }

    private void ControlScreen()
    {
        UIManager.Instance.ShowControls(true);
    }

    private void Resume()
    {
        UIManager.Instance.ResumeGame();
    }

    private void ChangeScene()
    {
        // ResumeGame runs before ChangeLevel, so leaving goes through the same resume step as the
        // resume button.
        UIManager.Instance.ResumeGame();
        LevelManager.Instance.ChangeLevel(targetScene.GetSceneName(), -1); // Go to beginning of the map
    }

    public void ExitGame() 
    { 
        // Application.Quit has no effect inside the Unity Editor, only in a built player.
        Application.Quit();        
    }

    public bool IsVisible()
    {
        return gameObject.activeSelf;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Toggle()
    {
        gameObject.SetActive(!gameObject.activeSelf);
    }
}
