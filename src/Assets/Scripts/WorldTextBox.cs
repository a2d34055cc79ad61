/*
 * Sets its position to the anchor plus an offset every frame and types out a Dialogue part by
 * part. Each part reveals characters over time, stays for its stay duration, then raises
 * onPartFinished and moves to the next part. After the last part it clears the text, raises
 * onDialogueFinished, and is then destroyed, deactivated or left active depending on two flags.
 * Nothing advances until SetDialogue is called.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a Dialogue above its anchor, part by part, one character at a time.
/// </summary>
public class WorldTextBox : MonoBehaviour
{
    [SerializeField]
    private Text text;

    [SerializeField]
    private GameObject visualRoot;

    [SerializeField]
    private Vector3 anchorOffset = new Vector3(0f, 1.5f, 0f);

    public VoidEvent onPartFinished;
    public VoidEvent onDialogueFinished;

    private GameObject anchor;
    private Dialogue dialogue;
    private int partId;
    private float partTime;
    /// <summary>
    /// Both flags default to true, and destroy is checked first, so by default the box is destroyed
    /// and deactivateOnEnd only matters once destroy is turned off.
    /// </summary>
    private bool destroyOnDialogueEnd = true;
    private bool deactivateOnEnd = true;

    public void SetAnchor(GameObject anchor)
    {
        this.anchor = anchor;
        FollowAnchor();
    }

    public void SetDialogue(Dialogue dialogue)
    {
        this.dialogue = dialogue;
        gameObject.SetActive(true);
        visualRoot.SetActive(true);
        StartPart(0);
    }

    public void SetDestroyOnDialogueEnd(bool value)
    {
        destroyOnDialogueEnd = value;
    }

    public void SetDeactivateOnEnd(bool value)
    {
        deactivateOnEnd = value;
    }

    /// <summary>
    /// Hides only the visuals; Update keeps advancing the dialogue and raising its events.
    /// </summary>
    public void Hide()
    {
        visualRoot.SetActive(false);
    }

    public string GetText()
    {
        return text.text;
    }

    private void StartPart(int id)
    {
        partId = id;
        partTime = 0f;
        text.text = string.Empty;
    }

    private void FollowAnchor()
    {
        if (anchor)
        {
            gameObject.transform.position = anchor.transform.position + anchorOffset;
        }
    }

    private void Update()
    {
        FollowAnchor();
        Dialogue.Part part = dialogue ? dialogue.GetPart(partId) : null;
        if (part == null)
        {
            return;
        }

        partTime += Time.deltaTime;
        string partText = part.GetText();
        float revealTime = partText.Length * part.GetTimePerChar();
        // For example, 10 characters at 0.05 s each with partTime 0.23 show 4 characters. A zero
        // or negative time per character shows the whole text at once.
        int numChars = part.GetTimePerChar() > 0f ? Mathf.Min(partText.Length, (int)(partTime / part.GetTimePerChar())) : partText.Length;
        text.text = partText.Substring(0, numChars);

        // With that example (revealTime 0.5) and a stay of 2, the part ends once partTime reaches
        // 2.5.
        if (partTime >= revealTime + part.GetStayDuration())
        {
            onPartFinished.Invoke();
            if (dialogue.GetPart(partId + 1) != null)
            {
                StartPart(partId + 1);
            }
            else
            {
                EndDialogue();
            }
        }
    }

    private void EndDialogue()
    {
        dialogue = null;
        text.text = string.Empty;
        onDialogueFinished.Invoke();
        if (destroyOnDialogueEnd)
        {
            Destroy(gameObject);
        }
        else if (deactivateOnEnd)
        {
            gameObject.SetActive(false);
        }
    }
}
