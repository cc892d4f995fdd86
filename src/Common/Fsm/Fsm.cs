using System.Collections.Generic;
using UnityEngine;

namespace Common.Fsm
{
    /// <summary>
    /// A finite state machine driven by string events. An event follows the current state's
    /// transition for it, or else the machine's global one; otherwise it is ignored. Following a
    /// transition runs the exit actions of the state left, then the enter actions of the next
    /// (also when both are the same state).
    /// An event sent while the machine is busy (from inside an action) waits until the running
    /// actions have finished and is then handled against the state reached by then, so an enter
    /// action can send the machine straight on to another state.
    /// </summary>
    public class Fsm
    {
        readonly string _name;
        readonly Dictionary<string, FsmState> _states = new Dictionary<string, FsmState>();
        readonly Dictionary<string, FsmState> _globalTransitions = new Dictionary<string, FsmState>();
        readonly Queue<string> _pendingEvents = new Queue<string>();
        FsmState _currentState;
        bool _busy;

        public Fsm(string name)
        {
            _name = name;
        }

        public FsmState AddState(string name)
        {
            FsmState state = new FsmState(name, this);
            _states[name] = state;
            return state;
        }

        /// <summary>
        /// Taken from any state that has no transition of its own for the event.
        /// </summary>
        public void AddGlobalTransition(string eventId, FsmState to)
        {
            _globalTransitions[eventId] = to;
        }

        /// <summary>
        /// Enters the named state and runs its enter actions. Called again, it leaves the current
        /// state first (running its exit actions) and so restarts the machine there.
        /// </summary>
        public void Start(string stateName)
        {
            FsmState state;
            if (!_states.TryGetValue(stateName, out state))
            {
                Debug.LogError("Fsm " + _name + ": no state named " + stateName);
                return;
            }
            Run(() => ChangeState(state));
        }

        public void SendEvent(string eventId)
        {
            if (_busy)
            {
                _pendingEvents.Enqueue(eventId);
                return;
            }
            Run(() => HandleEvent(eventId));
        }

        /// <summary>
        /// Runs the current state's update actions; call it every frame.
        /// </summary>
        public void Update()
        {
            if (_currentState != null)
            {
                FsmState state = _currentState;
                Run(() => state.Update());
            }
        }

        public void FixedUpdate()
        {
            if (_currentState != null)
            {
                FsmState state = _currentState;
                Run(() => state.FixedUpdate());
            }
        }

        /// <summary>
        /// Runs the work with the machine busy, then the events that the work sent, in order.
        /// When the work is itself nested in a busy machine, it just runs.
        /// </summary>
        void Run(System.Action work)
        {
            if (_busy)
            {
                work();
                return;
            }

            _busy = true;
            try
            {
                work();
                while (_pendingEvents.Count > 0)
                {
                    HandleEvent(_pendingEvents.Dequeue());
                }
            }
            finally
            {
                // After an exception the events still waiting are dropped, so the machine does
                // not stay busy.
                _pendingEvents.Clear();
                _busy = false;
            }
        }

        void HandleEvent(string eventId)
        {
            if (_currentState == null || eventId == null)
            {
                return;
            }

            FsmState to = _currentState.GetTransition(eventId);
            if (to == null)
            {
                _globalTransitions.TryGetValue(eventId, out to);
            }
            if (to != null)
            {
                ChangeState(to);
            }
        }

        void ChangeState(FsmState to)
        {
            if (_currentState != null)
            {
                _currentState.Exit();
            }
            _currentState = to;
            to.Enter();
        }
    }
}
