// Stand-in for the Unity engine: the host's side. What Unity's player does around the scripts
// (scene data, layers, screen, input devices, the loop) is set and driven from here.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        public static bool QuitRequested => Engine.quitRequested;

        // Exceptions thrown by the game's messages and coroutines (Unity logs them and goes on).
        public static IReadOnlyList<Exception> Exceptions => Engine.exceptions;

        public static void RegisterScene(string name, Action build) => Engine.scenes[name] = build;

        public static void LoadScene(string name) => Engine.LoadSceneNow(name);

        // The project's script execution order: lower runs first; scripts not named run at 0.
        public static void SetExecutionOrder(Type script, int order) => Engine.executionOrder[script] = order;

        public static void SetLayerName(int layer, string name) => LayerMask.layerNames[layer] = name;

        public static void SetPersistentDataPath(string path) => Application.persistentDataPath = path;

        public static void SetJoystickNames(params string[] names) => Input.joystickNames = names;

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !Engine.quitRequested; i++)
            {
                Engine.Frame();
            }
        }

        public static void SetAxis(string name, float value) => Input.SetAxis(name, value);

        // A button or key held down for the next frame only.
        public static void Press(string name) => Input.Press(name, true);

        public static void Down(string name) => Input.Press(name, false);

        public static void Up(string name) => Input.Release(name);

        public static void SetMousePosition(float x, float y) => Input.mousePosition = new Vector3(x, y, 0f);

        // The first live GameObject of that name, an active one before an inactive one.
        public static GameObject Find(string name)
        {
            GameObject inactive = null;
            foreach (GameObject go in Engine.objects)
            {
                if (go && go.name == name)
                {
                    if (go.activeInHierarchy)
                    {
                        return go;
                    }
                    inactive = inactive ?? go;
                }
            }
            return inactive;
        }

        public static List<GameObject> ActiveObjects() => Engine.objects.FindAll(go => go && go.activeInHierarchy);

        // Pointer events come inside a frame, after the pending Start calls, as Unity's EventSystem sends them.
        public static bool Click(GameObject target)
        {
            Engine.RunStarts();
            Button button = target ? target.GetComponent<Button>() : null;
            if (!button || !button.isActiveAndEnabled)
            {
                return false;
            }
            foreach (IPointerDownHandler handler in target.GetComponents<IPointerDownHandler>())
            {
                handler.OnPointerDown(new PointerEventData(EventSystem.current));
            }
            button.onClick.Invoke();
            return true;
        }

        public static void Hover(GameObject target, bool enter)
        {
            Engine.RunStarts();
            if (!target.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in target.GetComponents<Component>())
            {
                if (enter && component is IPointerEnterHandler enterHandler)
                {
                    enterHandler.OnPointerEnter(new PointerEventData(EventSystem.current));
                }
                else if (!enter && component is IPointerExitHandler exitHandler)
                {
                    exitHandler.OnPointerExit(new PointerEventData(EventSystem.current));
                }
            }
        }

        // Destroys every object, DontDestroyOnLoad ones too, and clears time, input and physics.
        public static void Reset() => Engine.Reset();
    }
}
