// Stand-in for the Unity engine: input read from a state that the host sets, the camera,
// the screen, the application and the console.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Input is set by the host: Press adds a name to held and down, Release moves it to up, and
    /// EndFrame clears both sets and then releases the names pressed with releaseAfterFrame.
    /// </summary>
    public enum KeyCode
    {
        None,
        Delete,
        F,
        P,
        R,
        U,
        Y,
        F5,
        F9,
        F10,
        F11,
        F12,
        LeftControl
    }

    public static class Input
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly HashSet<string> held = new HashSet<string>();
        private static readonly HashSet<string> down = new HashSet<string>();
        private static readonly HashSet<string> up = new HashSet<string>();
        private static readonly HashSet<string> releaseNextFrame = new HashSet<string>();
        internal static string[] joystickNames = new string[0];

        public static Vector3 mousePosition { get; internal set; }
        public static bool anyKeyDown => down.Count > 0;

        /// <summary>
        /// Returns the raw value with no smoothing, unlike Unity, and an axis that was never set
        /// gives 0 here, where Unity throws an ArgumentException.
        /// </summary>
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);
        public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => up.Contains(buttonName);
        public static bool GetKey(KeyCode key) => held.Contains(key.ToString());
        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());
        public static string[] GetJoystickNames() => joystickNames;

        internal static void SetAxis(string axisName, float value) => axes[axisName] = value;

        internal static void Press(string name, bool releaseAfterFrame)
        {
            if (held.Add(name))
            {
                down.Add(name);
            }
            if (releaseAfterFrame)
            {
                releaseNextFrame.Add(name);
            }
        }

        internal static void Release(string name)
        {
            if (held.Remove(name))
            {
                up.Add(name);
            }
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            foreach (string name in releaseNextFrame)
            {
                Release(name);
            }
            releaseNextFrame.Clear();
        }

        internal static void Reset()
        {
            axes.Clear();
            held.Clear();
            down.Clear();
            up.Clear();
            releaseNextFrame.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float depth;
        public Color backgroundColor = Color.black;
        public RenderTexture targetTexture;

        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>
        /// Takes the first active, enabled camera in Engine.objects and ignores the MainCamera tag
        /// that Unity requires.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                {
                    Camera camera = go.activeInHierarchy ? go.GetComponent<Camera>() : null;
                    if (camera && camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = orthographicSize * 2f / Screen.height;
            Vector3 center = transform.position;
            return new Vector3(center.x + (position.x - Screen.width * 0.5f) * unitsPerPixel, center.y + (position.y - Screen.height * 0.5f) * unitsPerPixel, center.z + position.z);
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
    }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = ".";
        public static int targetFrameRate { get; set; } = -1;

        public static void Quit()
        {
            Engine.quitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }
}
