using UnityEngine;
using UnityEngine.UI;

// A yes/no question; its listeners are removed when it closes, so the next question starts clean
public class YesNoPrompt : MonoBehaviour
{
    [SerializeField]
    private Button yesButton;
    [SerializeField]
    private Button noButton;

    public VoidEvent onYes;
    public VoidEvent onNo;

    private void Awake()
    {
        yesButton.onClick.AddListener(onYes.Invoke);
        noButton.onClick.AddListener(onNo.Invoke);
    }

    private void OnDisable()
    {
        onYes.RemoveAllListeners();
        onNo.RemoveAllListeners();
    }
}
