// Stand-in for the Unity engine: Object.Instantiate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Cloning
    {
        internal static T Instantiate<T>(T original) where T : Object
        {
            if (original is ScriptableObject asset)
            {
                ScriptableObject copy = (ScriptableObject)Activator.CreateInstance(asset.GetType(), true);
                Serialization.CopyFields(asset, copy, new Dictionary<Object, Object>());
                copy.name = asset.name + "(Clone)";
                return (T)(Object)copy;
            }
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone;
            Engine.suspendActivation++;
            try
            {
                clone = CloneTree(source, null, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component component && !(component is Transform))
                    {
                        Serialization.CopyFields(component, pair.Value, map);
                    }
                }
                clone.name = source.name + "(Clone)";
                clone.transform.localPosition = source.transform.position;
                clone.transform.localRotation = source.transform.rotation;
            }
            finally
            {
                Engine.suspendActivation--;
            }
            Engine.ActivateCreated(clone);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name);
            clone.activeState = source.activeState;
            clone.layer = source.layer;
            clone.isStatic = source.isStatic;
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            clone.transform.localScale = source.transform.localScale;
            if (parent != null)
            {
                clone.transform.SetParent(parent, false);
            }
            foreach (Component component in source.components)
            {
                if (component is Transform || !component)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.owner = clone;
                clone.components.Add(copy);
                map[component] = copy;
            }
            for (int i = 0; i < source.transform.childCount; i++)
            {
                CloneTree(source.transform.GetChild(i).gameObject, clone.transform, map);
            }
            return clone;
        }
    }
}
