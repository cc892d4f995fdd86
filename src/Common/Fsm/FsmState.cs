using System.Collections.Generic;

namespace Common.Fsm
{
    /// <summary>
    /// A named state of an Fsm: its actions, and its transitions (event to next state).
    /// </summary>
    public class FsmState
    {
        readonly string _name;
        readonly Fsm _fsm;
        readonly List<FsmAction> _actions = new List<FsmAction>();
        readonly Dictionary<string, FsmState> _transitions = new Dictionary<string, FsmState>();

        internal FsmState(string name, Fsm fsm)
        {
            _name = name;
            _fsm = fsm;
        }

        public string GetName()
        {
            return _name;
        }

        public void AddAction(FsmAction action)
        {
            _actions.Add(action);
        }

        /// <summary>
        /// The target may be this state itself: the event then leaves and re-enters it. Adding
        /// the same event again replaces its target.
        /// </summary>
        public void AddTransition(string eventId, FsmState to)
        {
            _transitions[eventId] = to;
        }

        /// <summary>
        /// Sends the event to the machine that owns this state (for use inside the actions).
        /// </summary>
        public void SendEvent(string eventId)
        {
            _fsm.SendEvent(eventId);
        }

        internal FsmState GetTransition(string eventId)
        {
            FsmState to;
            return _transitions.TryGetValue(eventId, out to) ? to : null;
        }

        internal void Enter()
        {
            foreach (FsmAction action in _actions.ToArray())
            {
                action.OnEnter();
            }
        }

        internal void Update()
        {
            foreach (FsmAction action in _actions.ToArray())
            {
                action.OnUpdate();
            }
        }

        internal void FixedUpdate()
        {
            foreach (FsmAction action in _actions.ToArray())
            {
                action.OnFixedUpdate();
            }
        }

        internal void Exit()
        {
            foreach (FsmAction action in _actions.ToArray())
            {
                action.OnExit();
            }
        }
    }
}
