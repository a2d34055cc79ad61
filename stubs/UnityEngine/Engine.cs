// Stand-in for the Unity engine: the frame loop, messages sent by name, coroutines, Destroy and
// scene loading. The host (Host) drives it; nothing of the game's logic is here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float time { get; internal set; }
        internal static int frameCount { get; set; }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitingFor;
        internal float resumeAt;
        internal int yieldFrame;
        internal bool done;
    }

    internal static class Engine
    {
        internal const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Exception> exceptions = new List<Exception>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<Type, int> executionOrder = new Dictionary<Type, int>();
        internal static int suspendActivation;
        internal static string activeScene = string.Empty;
        internal static string pendingScene;
        internal static bool quitRequested;

        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static float fixedAccumulator;
        private static RenderTexture screenSource;
        private static RenderTexture screenTarget;

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        // ---- messages ----

        private static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            if (methods.TryGetValue((type, name, argCount), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == argCount && !m.IsAbstract)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            methods[(type, name, argCount)] = found;
            return found;
        }

        internal static void SendMessage(object target, string name, params object[] args)
        {
            MethodInfo method = FindMethod(target.GetType(), name, args.Length);
            if (method == null)
            {
                return;
            }
            try
            {
                object result = method.Invoke(target, args);
                // Here any message method that returns IEnumerator runs as a coroutine, Update
                // included. Unity allows this for Start and some event messages but refuses Update
                // as a coroutine.
                if (result is IEnumerator routine && target is MonoBehaviour behaviour)
                {
                    StartCoroutine(behaviour, routine);
                }
            }
            catch (TargetInvocationException ex)
            {
                exceptions.Add(ex.InnerException);
                Debug.LogError(ex.InnerException.GetType().Name + ": " + ex.InnerException.Message + "\n" + ex.InnerException.StackTrace);
            }
        }

        // ---- activation ----

        internal static void OnComponentAdded(Component component)
        {
            if (suspendActivation == 0 && component is MonoBehaviour behaviour && component.gameObject.activeInHierarchy)
            {
                AwakeAndEnable(behaviour);
            }
        }

        private static void AwakeAndEnable(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                SendMessage(behaviour, "Awake");
            }
            if (behaviour && behaviour.enabledState && behaviour.gameObject.activeInHierarchy)
            {
                SendMessage(behaviour, "OnEnable");
            }
        }

        internal static void OnEnabledChanged(Behaviour behaviour)
        {
            if (suspendActivation > 0 || !(behaviour is MonoBehaviour mono) || !mono.awoken || !behaviour.gameObject.activeInHierarchy)
            {
                return;
            }
            SendMessage(mono, behaviour.enabledState ? "OnEnable" : "OnDisable");
        }

        internal static void OnActiveChanged(GameObject go, bool nowActive)
        {
            if (suspendActivation > 0)
            {
                return;
            }
            if (nowActive)
            {
                Activate(go);
            }
            else
            {
                Deactivate(go);
            }
        }

        internal static void ActivateCreated(GameObject root)
        {
            if (suspendActivation == 0 && root && root.activeInHierarchy)
            {
                Activate(root);
            }
        }

        private static void Activate(GameObject go)
        {
            foreach (Component component in go.components.ToArray())
            {
                if (component is MonoBehaviour behaviour && behaviour && go.activeInHierarchy)
                {
                    AwakeAndEnable(behaviour);
                }
            }
            for (int i = 0; i < go.transform.childCount; i++)
            {
                GameObject child = go.transform.GetChild(i).gameObject;
                if (child.activeInHierarchy)
                {
                    Activate(child);
                }
            }
        }

        private static void Deactivate(GameObject go)
        {
            foreach (Component component in go.components.ToArray())
            {
                if (component is MonoBehaviour behaviour && behaviour && behaviour.awoken && behaviour.enabledState)
                {
                    SendMessage(behaviour, "OnDisable");
                }
            }
            for (int i = 0; i < go.transform.childCount; i++)
            {
                GameObject child = go.transform.GetChild(i).gameObject;
                if (child.activeSelf)
                {
                    Deactivate(child);
                }
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    Deactivate(go);
                }
                DestroyTree(go);
                go.transform.SetParentSilently(null);
            }
            else if (obj is Component component)
            {
                if (component is MonoBehaviour behaviour && behaviour.awoken)
                {
                    if (behaviour.enabledState && behaviour.gameObject.activeInHierarchy)
                    {
                        SendMessage(behaviour, "OnDisable");
                    }
                    SendMessage(behaviour, "OnDestroy");
                }
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            for (int i = 0; i < go.transform.childCount; i++)
            {
                DestroyTree(go.transform.GetChild(i).gameObject);
            }
            foreach (Component component in go.components.ToArray())
            {
                if (component is MonoBehaviour behaviour && behaviour.awoken)
                {
                    SendMessage(behaviour, "OnDestroy");
                }
                component.destroyed = true;
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        private static void ProcessDestroyQueue()
        {
            List<KeyValuePair<Object, float>> due = destroyQueue.FindAll(entry => entry.Value <= Time.time);
            destroyQueue.RemoveAll(entry => entry.Value <= Time.time);
            foreach (KeyValuePair<Object, float> entry in due)
            {
                DestroyNow(entry.Key);
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        private static void Step(Coroutine coroutine)
        {
            if (!coroutine.owner || !coroutine.owner.gameObject.activeInHierarchy)
            {
                coroutine.done = true;
                return;
            }
            try
            {
                coroutine.done = !coroutine.routine.MoveNext();
            }
            catch (Exception ex)
            {
                coroutine.done = true;
                exceptions.Add(ex);
                Debug.LogError(ex.GetType().Name + ": " + ex.Message + "\n" + ex.StackTrace);
                return;
            }
            if (!coroutine.done)
            {
                coroutine.waitingFor = coroutine.routine.Current;
                coroutine.yieldFrame = Time.frameCount;
                if (coroutine.waitingFor is WaitForSeconds wait)
                {
                    coroutine.resumeAt = Time.time + wait.seconds;
                }
            }
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.done)
                {
                    continue;
                }
                object waiting = coroutine.waitingFor;
                bool resume = endOfFrame
                    ? waiting is WaitForEndOfFrame && coroutine.yieldFrame < Time.frameCount
                    : waiting is WaitForSeconds ? coroutine.resumeAt <= Time.time : !(waiting is WaitForEndOfFrame) && coroutine.yieldFrame < Time.frameCount;
                if (resume)
                {
                    Step(coroutine);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- the frame ----

        private static List<MonoBehaviour> ActiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component component in go.components)
                    {
                        if (component is MonoBehaviour behaviour && behaviour.enabledState && behaviour.awoken)
                        {
                            list.Add(behaviour);
                        }
                    }
                }
            }
            if (executionOrder.Count == 0)
            {
                return list;
            }
            return new List<MonoBehaviour>(System.Linq.Enumerable.OrderBy(list, b => executionOrder.TryGetValue(b.GetType(), out int order) ? order : 0));
        }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour behaviour in ActiveBehaviours())
            {
                if (behaviour.started && behaviour.isActiveAndEnabled)
                {
                    SendMessage(behaviour, message);
                }
            }
        }

        internal static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                List<MonoBehaviour> pending = ActiveBehaviours().FindAll(b => !b.started);
                if (pending.Count == 0)
                {
                    return;
                }
                foreach (MonoBehaviour behaviour in pending)
                {
                    if (!behaviour.started && behaviour.isActiveAndEnabled)
                    {
                        behaviour.started = true;
                        SendMessage(behaviour, "Start");
                    }
                }
            }
        }

        internal static void Frame()
        {
            Time.frameCount++;
            // Every frame lasts a fixed 1/60 s scaled by timeScale, unlike Unity, where deltaTime
            // follows the real time the frame took.
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
            }
            RunStarts();
            // Only FixedUpdate and Update are broadcast. Unity also sends LateUpdate after Update
            // and animation, and this stub never does.
            Broadcast("Update");
            ResumeCoroutines(false);
            foreach (GameObject go in objects.ToArray())
            {
                Animator animator = go.activeInHierarchy ? go.GetComponent<Animator>() : null;
                if (animator && animator.enabled)
                {
                    animator.Evaluate(Time.deltaTime);
                }
            }
            Render();
            ResumeCoroutines(true);
            ProcessDestroyQueue();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadSceneNow(scene);
            }
            Input.EndFrame();
        }

        private static void Render()
        {
            if (screenSource == null)
            {
                screenSource = new RenderTexture(Screen.width, Screen.height, 0);
                screenTarget = new RenderTexture(Screen.width, Screen.height, 0);
            }
            foreach (GameObject go in objects.ToArray())
            {
                Camera camera = go.activeInHierarchy ? go.GetComponent<Camera>() : null;
                if (camera && camera.enabled)
                {
                    foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
                    {
                        if (behaviour.isActiveAndEnabled && behaviour.started)
                        {
                            // Nothing is drawn. Each camera script gets the same two
                            // RenderTextures, created once, whereas in Unity OnRenderImage
                            // receives the camera's rendered image as source.
                            SendMessage(behaviour, "OnRenderImage", screenSource, screenTarget);
                        }
                    }
                }
            }
        }

        internal static void LoadSceneNow(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                // Scenes come from Actions registered by the host, not from Unity's build
                // settings, so this error text differs from Unity's.
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (go && go.transform.parent == null && !go.dontDestroyOnLoad)
                {
                    DestroyNow(go);
                }
            }
            activeScene = name;
            int first = objects.Count;
            suspendActivation++;
            try
            {
                build();
            }
            finally
            {
                suspendActivation--;
            }
            foreach (GameObject go in objects.GetRange(first, objects.Count - first))
            {
                if (go && go.transform.parent == null)
                {
                    ActivateCreated(go);
                }
            }
        }

        internal static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go && go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            exceptions.Clear();
            pendingScene = null;
            quitRequested = false;
            activeScene = string.Empty;
            fixedAccumulator = 0f;
            Time.time = 0f;
            Time.timeScale = 1f;
            Input.Reset();
            Physics2D.Reset();
        }
    }
}
