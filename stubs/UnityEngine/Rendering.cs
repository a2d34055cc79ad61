// Stand-in for the Unity engine: plain holders for what the game sets on renderers, sprites,
// materials, textures and audio. Nothing is drawn or played.
namespace UnityEngine
{
    /// <summary>
    /// These classes only hold values: SetPass always returns true, and Blit, SetTexture and every
    /// GL and Gizmos call do nothing, where Unity would render.
    /// </summary>
    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public bool SetPass(int pass) => true;

        public void SetTexture(string name, Texture value)
        {
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer
    {
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public float pitch = 1f;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        /// <summary>
        /// The delay is ignored here, so isPlaying turns true at once.
        /// </summary>
        public void PlayDelayed(float delay) => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material material)
        {
        }
    }

    public static class GL
    {
        public const int QUADS = 7;

        public static void PushMatrix()
        {
        }

        public static void PopMatrix()
        {
        }

        public static void LoadOrtho()
        {
        }

        public static void Begin(int mode)
        {
        }

        public static void End()
        {
        }

        public static void TexCoord2(float x, float y)
        {
        }

        public static void Vertex3(float x, float y, float z)
        {
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }
    }
}
