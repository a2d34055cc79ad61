// Stand-in for the Unity engine: plain holders of the UI (UnityEngine.UI, UnityEngine.EventSystems)
// and scene management. Buttons are clicked and pointers moved by the host.
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// These are plain value holders for the UI and scenes: Button.onClick is an event that the
    /// host invokes, and LoadScene only records the name in Engine.pendingScene for the host.
    /// </summary>
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public class RectTransform : Transform
    {
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
        public TextAnchor alignment;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class InputField : MonoBehaviour
    {
        public string text = string.Empty;
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        /// <summary>
        /// Does nothing here, whereas Unity changes the selected object and sends selection events.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected)
        {
        }

        private void OnEnable()
        {
            current = this;
        }
    }

    public class EventTrigger : MonoBehaviour
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };

        public static void LoadScene(string sceneName)
        {
            Engine.pendingScene = sceneName;
        }
    }
}
