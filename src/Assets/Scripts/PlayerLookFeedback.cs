/*
 * Stores an interactive flag and mirrors it to the Animator's "Interactive" bool, with
 * "TransitionSpeed" set to 1/transitionTime, so 0.25 gives 4.
 */
using UnityEngine;

public class PlayerLookFeedback : MonoBehaviour
{
    [SerializeField]
    Animator animator;
    [SerializeField]
    float transitionTime;

    bool isInteractive;
    public bool IsInteractive
    {
        get { return isInteractive; }
    }

    public void SetInteractive(bool value)
    {
        isInteractive = value;
        animator.SetFloat("TransitionSpeed", 1 / transitionTime);
        animator.SetBool("Interactive", value);

    }
}
