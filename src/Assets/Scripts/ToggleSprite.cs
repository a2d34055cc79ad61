/*
 * Sets the sibling SpriteRenderer to one of two assigned sprites according to a serialized on/off
 * flag. Start caches the renderer and applies the initial state; ExecuteInEditMode makes this run
 * in the editor as well. Toggle flips the flag and applies it again.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
[ExecuteInEditMode]
public class ToggleSprite : MonoBehaviour
{
    private SpriteRenderer mySpriteRenderer;
    [SerializeField] private Sprite onSprite;
    [SerializeField] private Sprite offSprite;
    [SerializeField] private bool toggled = false;

    // Start is called before the first frame update
    void Start()
    {
        mySpriteRenderer = GetComponent<SpriteRenderer>();
        ApplySprite();
    }

    public void Toggle()
    {
        toggled = !toggled;
        ApplySprite();
    }

    private void ApplySprite()
    {
        if(toggled) 
        { 
            mySpriteRenderer.sprite = onSprite; 
        }
        else 
        { 
            mySpriteRenderer.sprite = offSprite; 
        }
    }
}
