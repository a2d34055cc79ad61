/*
 * Game-over overlay that runs a timed sequence each time it is enabled: a pause, a fade-in, a
 * short wait, then a restart prompt. OnEnable resets the timers and alphas and plays the death
 * sound. Update advances whichever stage's countdown is still running. Once the prompt is up, any
 * key refills the player's mana and health and passes the current save to
 * SaveGameManager.SetSlotAndScene.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameOverScreen : MonoBehaviour
{
    [SerializeField] private Image gameOverImage;
    [SerializeField] private Text gameOverText;
    [SerializeField] private Text lostExpText;
    [SerializeField]private Text restartText;
    [SerializeField] private MySound diedSound;
    const float fadeInTime = 2f;
    float fadeInTimeCur;
    const float timeToRestart = 0.5f;
    float timeToRestartCur;

    const float MIN_IMAGE_ALPHA = 0;
    const float MAX_IMAGE_ALPHA = 0.75f;

    const float MIN_TEXT_ALPHA = 0;
    const float MAX_TEXT_ALPHA = 0.75f;

    /// <summary>
    /// With these values the overlay stays clear for 1.5 seconds, fades in over 2 seconds, and the
    /// prompt appears 0.5 seconds after that, about 4 seconds in all.
    /// </summary>
    const float SHOW_DELAY = 1.5f;
    float timeToShow;
    // Start is called before the first frame update
    void OnEnable()
    {
        fadeInTimeCur = fadeInTime;
        timeToRestartCur = timeToRestart;
        // Called with the full fade time still left, so the image and the text both start at alpha
        // 0.
        ApplyFade();
        if (restartText.gameObject.activeSelf)
        {
            restartText.gameObject.SetActive(false);
        }
        Color textColor = lostExpText.color;
        textColor.a = 0;
        lostExpText.color = textColor;
        timeToShow = SHOW_DELAY;
        diedSound.Play();
    }

    // Update is called once per frame
    void Update()
    {
        if(timeToShow >= 0)
        {
            timeToShow -= Time.deltaTime;
        }
        else
        {
            if (fadeInTimeCur >= 0)
            {
                fadeInTimeCur -= Time.deltaTime;
                ApplyFade();
            }
            else
            {
                timeToRestartCur -= Time.deltaTime;
                if (timeToRestartCur <= 0)
                {
                    // The prompt's active flag records that this step has run, so the
                    // lost-experience fade starts only once.
                    if (!restartText.gameObject.activeSelf)
                    {
                        StartCoroutine(HelpUtil.FadeAlphaIn(lostExpText, 0f, 1f, 1f));
                        restartText.gameObject.SetActive(true);
                    }
                    // Input is checked only at this stage, so keys pressed before the prompt
                    // appears are ignored.
                    if (Input.anyKeyDown)
                    {
                        LevelManager.Instance.GetPlayer().GetPlayerActor().RefillManaAndHealth();
                        SaveGameManager.Instance.SetSlotAndScene(SaveGameManager.Instance.GetCurrentLoadedSaveGame());
                    }
                }
            }
        }
    }

    private void ApplyFade()
    {
        Color imageCol = gameOverImage.color;
        Color textCol = gameOverText.color;
        // This is the fraction of the fade done: with fadeInTimeCur at 1 of 2 it is 0.5 and both
        // alphas are 0.375; at or below zero it is 1 and both reach 0.75.
        float lerpVal = 1f - Mathf.Clamp(fadeInTimeCur / fadeInTime, 0f, 1f);
        textCol.a = (1f - lerpVal) * MIN_TEXT_ALPHA + lerpVal * MAX_TEXT_ALPHA;
        imageCol.a = (1f - lerpVal) * MIN_IMAGE_ALPHA + lerpVal * MAX_IMAGE_ALPHA;
        gameOverImage.color = imageCol;
        gameOverText.color = textCol;
    }
}
