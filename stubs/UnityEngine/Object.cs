// Stand-in for the Unity engine: the object model (Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour, ScriptableObject) with Unity's null semantics for destroyed objects.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal bool dontDestroyOnLoad;
        private string objectName = string.Empty;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static implicit operator bool(Object obj) => !ReferenceEquals(obj, null) && !obj.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aAlive = a;
            bool bAlive = b;
            if (!aAlive || !bAlive)
            {
                return aAlive == bAlive;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Compares references only, so a destroyed object's Equals(null) is false here, while
        /// Unity's Equals treats a destroyed object as equal to null, as == does.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        /// <summary>
        /// Returns the bare name; Unity's Object.ToString appends the type in parentheses, as in
        /// "Player (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name;

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (obj)
            {
                Engine.ScheduleDestroy(obj, t);
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Cloning.Instantiate(original);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go)
            {
                go.transform.root.gameObject.dontDestroyOnLoad = true;
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeState = true;
        private readonly Transform ownTransform;

        public int layer;
        public bool isStatic;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            ownTransform = new Transform();
            ownTransform.owner = this;
            components.Add(ownTransform);
            Engine.Register(this);
        }

        public Transform transform => ownTransform;
        public GameObject gameObject => this;
        public bool activeSelf => activeState;
        public bool activeInHierarchy => activeState && (ownTransform.parent == null || ownTransform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeState == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            activeState = value;
            if (wasActive != activeInHierarchy)
            {
                Engine.OnActiveChanged(this, !wasActive);
            }
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && c)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t && c)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
            {
                return default(T);
            }
            Component own = GetComponent(typeof(T));
            if (own)
            {
                return (T)(object)own;
            }
            for (int i = 0; i < ownTransform.childCount; i++)
            {
                T found = ownTransform.GetChild(i).gameObject.GetComponentInChildren<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (needed != null && !GetComponent(needed))
                    {
                        AddComponent(needed.IsAbstract && needed == typeof(Collider2D) ? typeof(CircleCollider2D) : needed);
                    }
                }
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            component.owner = this;
            Serialization.FillDefaults(component, 0);
            components.Add(component);
            Engine.OnComponentAdded(component);
            return component;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(Type type) => owner.GetComponent(type);
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        private readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;
        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException from the list here, where Unity
        /// throws a UnityException.
        /// </summary>
        public Transform GetChild(int index) => children[index];

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
        }

        private static float Divide(float value, float by) => by == 0f ? 0f : value / by;

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        /// <summary>
        /// With worldPositionStays true this keeps world position and rotation but not world scale,
        /// because localScale is left as it was; Unity also adjusts localScale so the world scale
        /// stays the same. For example, a child with localScale 1 moved under a parent of scale 2
        /// grows to a world scale of 2 here, but stays at 1 in Unity.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
            }
            if (wasActive != gameObject.activeInHierarchy)
            {
                Engine.OnActiveChanged(gameObject, !wasActive);
            }
        }

        internal void SetParentSilently(Transform newParent)
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        internal bool enabledState = true;

        public bool enabled
        {
            get { return enabledState; }
            set
            {
                if (enabledState != value)
                {
                    enabledState = value;
                    Engine.OnEnabledChanged(this);
                }
            }
        }

        public bool isActiveAndEnabled => enabledState && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
            Serialization.FillDefaults(instance, 0);
            Engine.SendMessage(instance, "Awake");
            Engine.SendMessage(instance, "OnEnable");
            return instance;
        }
    }
}
