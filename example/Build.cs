/*
 * Static helpers that create GameObjects and attach configured Unity components. Each helper
 * returns what it made, so scene and asset code can keep chaining setup calls. Obj is the base
 * that most of the others call: it parents the new object, places it at local x and y, and sets
 * its layer.
 */
using UnityEngine;
using UnityEngine.UI;

// Small helpers the scene data is written with.
public static class Build
{
    public static GameObject Obj(string name, GameObject parent = null, float x = 0f, float y = 0f, int layer = 0)
    {
        GameObject go = new GameObject(name);
        // A null parent leaves the object at the scene root, and so does a destroyed one, because
        // Unity's bool conversion treats it as false.
        if (parent)
        {
            go.transform.SetParent(parent.transform, false);
        }
        go.transform.localPosition = new Vector3(x, y, 0f);
        go.layer = layer;
        return go;
    }

    /// <summary>
    /// This is an extension method so a builder chain can end by deactivating the object; it
    /// returns the same object.
    /// </summary>
    public static GameObject Inactive(this GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    public static CircleCollider2D Circle(GameObject go, float radius)
    {
        CircleCollider2D collider = go.AddComponent<CircleCollider2D>();
        collider.radius = radius;
        return collider;
    }

    public static BoxCollider2D Box(GameObject go, float width, float height)
    {
        BoxCollider2D collider = go.AddComponent<BoxCollider2D>();
        collider.size = new Vector2(width, height);
        return collider;
    }

    public static SpriteRenderer SpriteOn(GameObject go)
    {
        SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
        // The placeholder sprite takes the owning object's name, so each blank sprite can still be
        // told apart by name.
        renderer.sprite = Placeholder(go.name);
        return renderer;
    }

    // Missing art: a blank sprite.
    public static Sprite Placeholder(string name)
    {
        return new Sprite { name = name };
    }

    public static Text Label(string name, GameObject parent, string text = "", float y = 0f)
    {
        Text label = Obj(name, parent, 0f, y).AddComponent<Text>();
        label.text = text;
        return label;
    }

    public static Image Picture(string name, GameObject parent)
    {
        return Obj(name, parent).AddComponent<Image>();
    }

    public static Button Button(string name, GameObject parent, float y = 0f)
    {
        GameObject go = Obj(name, parent, 0f, y);
        go.AddComponent<Image>();
        return go.AddComponent<Button>();
    }

    public static MySound Sound(string name, GameObject parent, MySound.Type type = MySound.Type.Sfx)
    {
        GameObject go = Obj(name, parent);
        AudioSource source = go.AddComponent<AudioSource>();
        // The AudioSource sits on the sound's own new child object and is handed to MySound
        // together with the sound type, which is Sfx unless given.
        return go.AddComponent<MySound>().Set("audioSource", source).Set("type", type);
    }

    public static Slider Bar(string name, GameObject parent, out Image foreground, out Image background)
    {
        GameObject go = Obj(name, parent);
        Slider slider = go.AddComponent<Slider>();
        // Fill is created before Background, so Fill is the first child. Both images come back
        // through the out parameters for the caller to pass on, as HealthBar does.
        foreground = Picture("Fill", go);
        background = Picture("Background", go);
        return slider;
    }
}
