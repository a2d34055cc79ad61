using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The end-menu will show when the boss fight trigger is activated.
/// </summary>
public class EndMenu : MonoBehaviour
{
    /// <summary>
    /// The continue text component to notify that the player could continue to the main-menu.
    /// </summary>
    [SerializeField]
    private Text continueText;

    /// <summary>
    /// The score text component, containing final statistics of the player.
    /// The format of the text is the following:
    /// ItemCompletion: x%\n TouchstoneCompletion: y%
    /// </summary>
    [SerializeField]
    private Text scoreText;

    /// <summary>
    /// The delay until the continueText component show.
    /// </summary>
    [SerializeField]
    private float continueTextDelay;

    /// <summary>
    /// The current point in time of the countdown of the continue text.
    /// </summary>
    private float curContinueTextDelay;

    /// <summary>
    /// The scene the game should change to after the EndMenu
    /// </summary>
    [SerializeField]
    private SceneReference targetScene;

    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start()
    {
        this.curContinueTextDelay = continueTextDelay;
        this.continueText.gameObject.SetActive(false);

        SaveGame curSaveGame = SaveGameManager.Instance.GetCurrentLoadedSaveGame();
        // The authored scoreText is the format string, {0} for items and {1} for secrets; it is
        // overwritten, so this must run only once. Fractions are shown rounded: 0.456 becomes
        // "46". Requires a loaded save game.
        this.scoreText.text = string.Format(this.scoreText.text, (curSaveGame.GetItemPercent() * 100).ToString("0"), (curSaveGame.GetSecretPercent() * 100).ToString("0"));
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update()
    {
        // The countdown stops once negative; with a delay of 0 the text appears on the first
        // frame.
        if (this.curContinueTextDelay >= 0)
        {
            curContinueTextDelay -= Time.deltaTime;
        }

        if (this.curContinueTextDelay < 0 && !this.continueText.gameObject.activeSelf)
        {
            this.continueText.gameObject.SetActive(true);
        }

        // Input only counts after the continue text is shown, so key presses during the delay are
        // ignored.
        if (this.continueText.gameObject.activeSelf && Input.anyKeyDown)
        {
            LevelManager.Instance.ChangeLevel(targetScene.GetSceneName(), -1);
        }
    }
}
