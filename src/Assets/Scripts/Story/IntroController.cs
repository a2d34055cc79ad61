/*
 * Plays the game intro as three dialogues in a row, mirroring each one's text into a UI Text
 * instead of a world text box. Each dialogue gets a fresh hidden WorldTextBox whose part-finished
 * and dialogue-finished events feed oldText and dialogueHasFinished. Update copies the finished
 * parts plus the part in progress into storyText every frame. After the last dialogue and a pause,
 * the coroutine points the loaded save game at the start scene and loads it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IntroController : MonoBehaviour
{
    [SerializeField] private SceneReference startScene;
    [SerializeField] private Text storyText;
    [SerializeField] private Dialogue introDialogue00;
    [SerializeField] private Dialogue introDialogue01;
    [SerializeField] private Dialogue introDialogue02;
    private WorldTextBox worldTextBox;
    private string currentText;
    /// <summary>
    /// Finished parts of the current dialogue, one per line.
    /// </summary>
    private string oldText = string.Empty;
    private bool dialogueHasFinished;

    void Start()
    {           
        // The first CreateWorldText call runs synchronously inside StartCoroutine, so worldTextBox
        // is already set before the first Update reads it.
        StartCoroutine(IntroRoutine());
    }

    private void OnDialogueFinished()
    {
        dialogueHasFinished = true;
    }
        
    private void OnPartFinished()
    {
        // Freezes the completed part above the next part's text.
        oldText += currentText + "\n";
    }
        
    void Update()
    {
        currentText = worldTextBox.GetText();
        storyText.text = oldText + currentText;
    }

    private void CreateWorldText(Dialogue dialogue)
    {        
        // Each dialogue starts on a blank page.
        oldText = string.Empty;
        dialogueHasFinished = false;
        if (worldTextBox)
        {
            // The previous box is only deactivated, because it was told to stay alive when its
            // dialogue ended.
            worldTextBox.gameObject.SetActive(false);
        }
        worldTextBox = LevelManager.Instance.CreateDialogueBox(dialogue, gameObject);        
        worldTextBox.SetDestroyOnDialogueEnd(false);            
        worldTextBox.SetDeactivateOnEnd(false);
        // Hidden so the text shows only through storyText.
        worldTextBox.Hide();       
        worldTextBox.onPartFinished.AddListener(OnPartFinished);                                      
        worldTextBox.onDialogueFinished.AddListener(OnDialogueFinished);
    }

    private IEnumerator IntroRoutine()
    {
        CreateWorldText(introDialogue00);

        while (!dialogueHasFinished)
        {
            yield return new WaitForEndOfFrame();
        }
       

        yield return new WaitForSeconds(2f);

        CreateWorldText(introDialogue01);

        while (!dialogueHasFinished)
        {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(2f);

        CreateWorldText(introDialogue02);

        while (!dialogueHasFinished)
        {
            yield return new WaitForEndOfFrame();
        }


        yield return new WaitForSeconds(2f);
        // Checkpoint 0 is stored before the level change so that loading starts the new save at
        // the scene's first checkpoint.
        SaveGameManager.Instance.GetCurrentLoadedSaveGame().sceneName = startScene.GetSceneName();
        SaveGameManager.Instance.GetCurrentLoadedSaveGame().checkpointId = 0;
        LevelManager.Instance.ChangeLevel(startScene.GetSceneName(), -1);
    }        
}
