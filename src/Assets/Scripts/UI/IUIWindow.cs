/// <summary>
/// Contract for a window that reports whether it is visible and can be shown, hidden or toggled.
/// </summary>
public interface IUIWindow
{
    bool IsVisible();

    void Show();

    void Hide();

    void Toggle();
}
