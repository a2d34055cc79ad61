/*
 * Collects every SpriteRenderer on this object and its descendants once at Start. Hide and Show
 * then switch them all off or on together, with one flag tracking visibility.
 */
using System.Collections.Generic;
using UnityEngine;


public class LookFeedback : MonoBehaviour
{
    private bool isVisible = true;
    private List<SpriteRenderer> spriteRenderer = new List<SpriteRenderer>();

    // Use this for initialization
    void Start()
    {
        // Renderers on children added after Start are not in the list and are never hidden or
        // shown.
        GetComponentRecursive(gameObject, spriteRenderer);
    }

    public void Hide()
    {
        // The flag check skips redundant loops. It starts true, so Show before any Hide does
        // nothing.
        if (IsVisible())
        {
            isVisible = false;
            for (int i = 0; i < spriteRenderer.Count; ++i)
            {
                spriteRenderer[i].enabled = false;
            }
        }
    }

    public void Show()
    {
        if (!IsVisible())
        {
            isVisible = true;
            for (int i = 0; i < spriteRenderer.Count; ++i)
            {
                spriteRenderer[i].enabled = true;
            }
        }
    }

    public bool IsVisible()
    {
        return isVisible;
    }

    private void GetComponentRecursive<T>(GameObject gameObject, List<T> list) where T : Component
    {
        // Depth-first: this object's first component of type T is added, then each child is
        // searched in order.
        T component = gameObject.GetComponent<T>();
        if (component)
        {
            list.Add(component);
        }

        for (int i = 0; i < gameObject.transform.childCount; ++i)
        {
            GetComponentRecursive<T>(gameObject.transform.GetChild(i).gameObject, list);
        }
    }
}
