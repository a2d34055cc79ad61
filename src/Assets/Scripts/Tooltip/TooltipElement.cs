/*
 * Shows a shared tooltip window while the pointer is over this element, and hides it when the
 * pointer leaves or the element is disabled. On enter, the window's text is filled, preferring a
 * TooltipText asset over the plain string, and the window is shown; Update then repositions it
 * every frame while pointerInside is set. The window is looked up on every use from UIManager, or
 * from UIMainMenu when there is no UIManager, and each step does nothing when neither returns one.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class TooltipElement : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private TooltipText tooltipText;
    [SerializeField] private string text;
    /// <summary>
    /// Chooses the anchor used in Update: true follows the mouse, false uses this element's
    /// transform position.
    /// </summary>
    private bool useMousePos = false;
    private bool pointerInside = false;


    public void SetText(string text)
    {
        this.text = text;
    }

    /// <summary>
    /// Clears the hover state and hides the window, so the tooltip does not stay on screen when
    /// this element is turned off while hovered.
    /// </summary>
    private void OnDisable()
    {
        if (pointerInside)
        {
            pointerInside = false;
            var window = GetTooltipWindow();
            if (window)
            {
                window.Hide();
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {

    }


    private void OnMouseEnter(BaseEventData data)
    {
        useMousePos = true;
        OnEnter(data);
    }

    private void OnButtonEnter(BaseEventData data)
    {
        useMousePos = false;
        OnEnter(data);
    }

    private void OnEnter(BaseEventData data)
    {
        pointerInside = true;
        TooltipWindow window = GetTooltipWindow();
        if (window)
        {
            // An assigned TooltipText asset wins, so the serialized string is used only when no
            // asset is set.
            if (tooltipText != null)
            {
                window.SetToolTip(tooltipText.GetText());
            }
            else
            {
                window.SetToolTip(text);
            }
            window.Show();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (pointerInside)
        {
            TooltipWindow window = GetTooltipWindow();
            if (window)
            {
                if (useMousePos)
                {
                    // Input.mousePosition is in screen pixels, while the other branch passes the
                    // transform's world position; both go to the window unchanged.
                    window.SetPosition(Input.mousePosition);
                }
                else
                {
                    window.SetPosition(gameObject.transform.position);
                }
            }
        }
    }

    private void OnExit(BaseEventData data)
    {
        pointerInside = false;
        TooltipWindow window = GetTooltipWindow();
        if (window)
        {
            window.Hide();
        }
    }

    /// <summary>
    /// Looked up on every call instead of cached, so it follows whichever manager exists at the
    /// time; UIManager takes priority over UIMainMenu.
    /// </summary>
    private TooltipWindow GetTooltipWindow()
    {
        TooltipWindow window = null;
        if (UIManager.Instance)
        {
            window = UIManager.Instance.GetTooltipWindow();
        }
        else if (UIMainMenu.Instance)
        {
            window = UIMainMenu.Instance.GetTooltipWindow();
        }
        return window;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Pointer events take the mouse path, so the tooltip follows the cursor.
        OnMouseEnter(eventData);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        OnExit(eventData);
    }
}
