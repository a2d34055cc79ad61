// Stand-in for the Unity engine: UnityEvent and UnityAction. Persistent listeners stand for the
// calls that scene data wires; they survive Instantiate (pointed at the clone) and are not removed
// by RemoveAllListeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> persistentCalls = new List<Delegate>();
        private readonly List<Delegate> calls = new List<Delegate>();

        protected void Add(Delegate call) => calls.Add(call);
        /// <summary>
        /// Removes only the first matching delegate in this stub; Unity removes every runtime call
        /// with the same target and method, so there a listener added twice is gone after one
        /// RemoveListener.
        /// </summary>
        protected void Remove(Delegate call) => calls.Remove(call);
        protected void AddPersistent(Delegate call) => persistentCalls.Add(call);

        public void RemoveAllListeners() => calls.Clear();

        protected List<Delegate> Listeners()
        {
            List<Delegate> all = new List<Delegate>(persistentCalls);
            all.AddRange(calls);
            return all;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        /// <summary>
        /// Unity's UnityEvent has no such runtime method; its persistent calls come from serialized
        /// data.
        /// </summary>
        public void AddPersistentListener(UnityAction call) => AddPersistent(call);

        public void Invoke()
        {
            foreach (Delegate call in Listeners())
            {
                ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void AddPersistentListener(UnityAction<T0> call) => AddPersistent(call);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in Listeners())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => Remove(call);

        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            foreach (Delegate call in Listeners())
            {
                ((UnityAction<T0, T1, T2>)call)(arg0, arg1, arg2);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) => Remove(call);

        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3)
        {
            foreach (Delegate call in Listeners())
            {
                ((UnityAction<T0, T1, T2, T3>)call)(arg0, arg1, arg2, arg3);
            }
        }
    }
}
