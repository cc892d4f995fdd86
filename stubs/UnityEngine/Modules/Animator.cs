// Stand-in for UnityEngine's Animator and its state machine hooks (plain: no clips are played). The Animator
// keeps its parameters. What the game's animation controllers and clips would do is tied on by the host:
// AddState makes a trigger enter a state for a time (StateMachineBehaviours get OnStateEnter/OnStateExit and
// GetCurrentAnimatorStateInfo reports it), and AddEvent makes a trigger, a state or an int parameter that
// becomes non-zero send an animation event:
// after a delay, a message to the MonoBehaviours on the Animator's GameObject, as a clip's event would.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode
    {
        Normal = 0,
        UnscaledTime = 2,
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public class Animator : Behaviour
    {
        private static readonly List<Animator> _animators = new List<Animator>();

        // What the host tied on (shared by clones of a template).
        private List<Tie> _ties = new List<Tie>();

        [NonSerialized] private Dictionary<string, object> _parameters = new Dictionary<string, object>();
        [NonSerialized] private List<Pending> _pending = new List<Pending>();
        [NonSerialized] private Tie _state;
        [NonSerialized] private float _stateLeft;

        static Animator()
        {
            EngineLoop.Ticked += deltaTime => TickAll(deltaTime, Time.unscaledDeltaTime);
        }

        public Animator()
        {
            _animators.Add(this);
        }

        // Scaled time (Normal) or real time (UnscaledTime) runs the delays and state lengths.
        public AnimatorUpdateMode updateMode { get; set; }

        public void SetTrigger(string name)
        {
            _parameters[name] = true;
            foreach (Tie tie in _ties.ToArray())
            {
                if (tie.Key == name)
                {
                    _parameters[name] = false;
                    Begin(tie);
                }
            }
        }

        public void ResetTrigger(string name)
        {
            _parameters[name] = false;
        }

        public void SetBool(string name, bool value)
        {
            _parameters[name] = value;
        }

        // An int parameter that becomes non-zero starts what is tied to its name (a transition on "name > 0").
        public void SetInteger(string name, int value)
        {
            bool starts = value != 0 && GetInteger(name) == 0;
            _parameters[name] = value;
            foreach (Tie tie in _ties.ToArray())
            {
                if (starts && tie.Key == name)
                {
                    Begin(tie);
                }
            }
        }

        public int GetInteger(string name)
        {
            return Get<int>(name);
        }

        public void SetFloat(string name, float value)
        {
            _parameters[name] = value;
        }

        public float GetFloat(string name)
        {
            return Get<float>(name);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { fullPathHash = _state == null ? 0 : StringToHash(_state.State) };
        }

        // A stable 32-bit hash of the name (FNV-1a).
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name)
            {
                hash = (hash ^ c) * 16777619;
            }
            return unchecked((int)hash);
        }

        // Host-facing: when SetTrigger(triggerOrState) is called, an int parameter of that name becomes non-zero,
        // or the state of that name is entered, after delay seconds (of the animator's time; paused while the
        // Animator is not active and enabled) the message methodName (with argument, if the method takes one)
        // is sent to every MonoBehaviour on this GameObject. An event tied to a state is dropped if the state is left first.
        public void AddEvent(string triggerOrState, float delay, string methodName, object argument = null)
        {
            _ties.Add(new Tie { Key = triggerOrState, Delay = delay, Method = methodName, Argument = argument });
        }

        // Host-facing: SetTrigger(trigger) enters the state statePath (e.g. "Base.LeftTrick") for length
        // seconds, then the Animator is back in no named state. Entering or leaving calls OnStateEnter or
        // OnStateExit (layer 0) on the behaviours given.
        public void AddState(string trigger, string statePath, float length, params StateMachineBehaviour[] behaviours)
        {
            _ties.Add(new Tie { Key = trigger, State = statePath, Delay = length, Behaviours = behaviours });
        }

        private T Get<T>(string name)
        {
            object value;
            return _parameters.TryGetValue(name, out value) && value is T ? (T)value : default(T);
        }

        private void Begin(Tie tie)
        {
            if (tie.State == null)
            {
                _pending.Add(new Pending { Tie = tie, Left = tie.Delay });
                return;
            }
            LeaveState();
            _state = tie;
            _stateLeft = tie.Delay;
            foreach (StateMachineBehaviour behaviour in tie.Behaviours)
            {
                behaviour.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
            }
            foreach (Tie eventTie in _ties.ToArray())
            {
                if (eventTie.State == null && eventTie.Key == tie.State)
                {
                    _pending.Add(new Pending { Tie = eventTie, Left = eventTie.Delay, InState = true });
                }
            }
        }

        private void LeaveState()
        {
            if (_state == null)
            {
                return;
            }
            AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
            Tie left = _state;
            _state = null;
            _pending.RemoveAll(p => p.InState);
            foreach (StateMachineBehaviour behaviour in left.Behaviours)
            {
                behaviour.OnStateExit(this, info, 0);
            }
        }

        // Advances every live Animator's delays by one frame (after the Updates).
        private static void TickAll(float deltaTime, float unscaledDeltaTime)
        {
            _animators.RemoveAll(a => a == null);
            foreach (Animator animator in _animators.ToArray())
            {
                if (animator != null && animator.gameObject != null && animator.isActiveAndEnabled)
                {
                    animator.Tick(animator.updateMode == AnimatorUpdateMode.UnscaledTime ? unscaledDeltaTime : deltaTime);
                }
            }
        }

        private void Tick(float dt)
        {
            if (_state != null)
            {
                _stateLeft -= dt;
                if (_stateLeft <= 1e-5f)
                {
                    LeaveState();
                }
            }
            foreach (Pending pending in _pending.ToArray())
            {
                pending.Left -= dt;
                if (pending.Left <= 1e-5f && _pending.Remove(pending) && this != null)
                {
                    if (!Send(pending.Tie.Method, pending.Tie.Argument))
                    {
                        Debug.LogError("AnimationEvent '" + pending.Tie.Method + "' on " + name + " has no receiver.");
                    }
                }
            }
        }

        // Sent to every MonoBehaviour on the GameObject, enabled or not, as animation events are.
        private bool Send(string method, object argument)
        {
            bool received = false;
            foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
            {
                if (behaviour != null)
                {
                    received |= argument == null ? MessageSender.Call(behaviour, method) : MessageSender.Call(behaviour, method, argument);
                }
            }
            return received;
        }

        [Serializable]
        private class Tie
        {
            public string Key;
            public string State;
            public float Delay;
            public string Method;
            public object Argument;
            public StateMachineBehaviour[] Behaviours;
        }

        private class Pending
        {
            public Tie Tie;
            public float Left;
            public bool InState;
        }
    }
}
