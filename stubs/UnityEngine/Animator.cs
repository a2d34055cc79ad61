// Stand-in for the Unity engine: the Animator as a plain state machine that the host's data
// defines (RuntimeAnimatorController). No animation is played; states only keep time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Carries only normalizedTime, unlike Unity's AnimatorStateInfo, which also reports the
    /// state's hash, length, speed and more.
    /// </summary>
    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
    }

    /// <summary>
    /// Only OnStateEnter and OnStateUpdate exist and are called here; Unity also calls OnStateExit,
    /// OnStateMove and OnStateIK.
    /// </summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    // Host data: one transition. It fires when all of its conditions hold: the trigger is set,
    // the bool parameter has the value, the state has reached its end.
    public class AnimatorTransition
    {
        public string to;
        public string trigger;
        public string boolName;
        public bool boolValue = true;
        public bool atEnd;
    }

    // Host data: one state, with a length in seconds at speed 1 and an optional speed parameter.
    public class AnimatorState
    {
        public string name;
        public float length = 1f;
        public string speedParameter;
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        public List<AnimatorTransition> transitions = new List<AnimatorTransition>();
    }

    // Host data: the state machine; the first state is the default one.
    public class RuntimeAnimatorController : Object
    {
        public List<AnimatorState> states = new List<AnimatorState>();
        public List<AnimatorTransition> anyStateTransitions = new List<AnimatorTransition>();
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;

        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        private readonly HashSet<string> triggers = new HashSet<string>();
        private Dictionary<StateMachineBehaviour, StateMachineBehaviour> instances;
        private AnimatorState current;
        private float normalizedTime;

        public string CurrentStateName => current?.name;

        public void SetFloat(string name, float value) => floats[name] = value;
        public void SetBool(string name, bool value) => bools[name] = value;
        public void SetInteger(string name, int value) => ints[name] = value;
        public void SetTrigger(string name) => triggers.Add(name);
        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0f;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            List<T> list = new List<T>();
            foreach (StateMachineBehaviour behaviour in Instances().Values)
            {
                if (behaviour is T t)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        private Dictionary<StateMachineBehaviour, StateMachineBehaviour> Instances()
        {
            if (instances == null)
            {
                instances = new Dictionary<StateMachineBehaviour, StateMachineBehaviour>();
                if (runtimeAnimatorController != null)
                {
                    foreach (AnimatorState state in runtimeAnimatorController.states)
                    {
                        foreach (StateMachineBehaviour template in state.behaviours)
                        {
                            instances[template] = Object.Instantiate(template);
                        }
                    }
                }
            }
            return instances;
        }

        internal void Evaluate(float deltaTime)
        {
            if (runtimeAnimatorController == null || runtimeAnimatorController.states.Count == 0)
            {
                return;
            }
            if (current == null)
            {
                Enter(runtimeAnimatorController.states[0]);
                return;
            }
            float speed = current.speedParameter != null && floats.TryGetValue(current.speedParameter, out float s) ? s : 1f;
            normalizedTime += deltaTime * speed / current.length;
            foreach (StateMachineBehaviour template in current.behaviours)
            {
                Instances()[template].OnStateUpdate(this, new AnimatorStateInfo { normalizedTime = normalizedTime }, 0);
            }
            AnimatorTransition transition = Find(runtimeAnimatorController.anyStateTransitions) ?? Find(current.transitions);
            if (transition != null)
            {
                if (transition.trigger != null)
                {
                    triggers.Remove(transition.trigger);
                }
                // The switch is instant, unlike Unity, which blends over the transition's duration
                // and calls OnStateExit on the old state's behaviours; this stub never does
                // either.
                Enter(runtimeAnimatorController.states.Find(state => state.name == transition.to));
            }
        }

        private AnimatorTransition Find(List<AnimatorTransition> transitions)
        {
            foreach (AnimatorTransition t in transitions)
            {
                if ((t.trigger == null || triggers.Contains(t.trigger))
                    && (t.boolName == null || GetBool(t.boolName) == t.boolValue)
                    && (!t.atEnd || normalizedTime >= 1f))
                {
                    return t;
                }
            }
            return null;
        }

        private void Enter(AnimatorState state)
        {
            current = state;
            normalizedTime = 0f;
            foreach (StateMachineBehaviour template in state.behaviours)
            {
                Instances()[template].OnStateEnter(this, new AnimatorStateInfo(), 0);
            }
        }
    }
}
