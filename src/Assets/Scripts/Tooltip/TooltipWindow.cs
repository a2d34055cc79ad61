/*
 * A UI panel whose Text shows tooltip content. Its visibility is the GameObject's own active flag,
 * and Show and Hide change that flag only when it differs from the requested state. SetPosition
 * passes the point on to StayInsideBounds.
 */
using UnityEngine;
using UnityEngine.UI;

public class TooltipWindow : MonoBehaviour
{
    [SerializeField] private Text text;
    [SerializeField] private RectTransform myRectTransform;   

    public void SetToolTip(string text)
    {
        // The field named text is shadowed by the parameter, so this.text is the Text component
        // and text is the new string.
        this.text.text = text;
    }

    public void SetPosition(Vector3 pos)
    {
        StayInsideBounds(pos);
    }

    public void SetAlignment(TextAnchor anchor)
    {
        text.alignment = anchor;
    }

    public void Show()
    {
        if (!IsVisible())
        {
            gameObject.SetActive(true);
        }
    }

    public void Hide()
    {

        if (IsVisible())
        {
            gameObject.SetActive(false);
        }
    }

    public void Toggle()
    {
        gameObject.SetActive(!gameObject.activeSelf);
    }

    public bool IsVisible()
    {
        return gameObject.activeSelf;
    }

    private void StayInsideBounds(Vector3 pos)
    {       
       
    }

    public void SetParentRect(RectTransform rectTransform)
    {
    }
}
