/*
 * Public methods that activate, deactivate or flip this component's own GameObject.
 */
using UnityEngine;

public class ToggleGameObject : MonoBehaviour
{
    public void Enable()
    {
        gameObject.SetActive(true);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    public void Toggle()
    {
        // Uses activeSelf, the object's own flag, so an inactive parent does not change the
        // result.
        gameObject.SetActive(!gameObject.activeSelf);
    }
}
