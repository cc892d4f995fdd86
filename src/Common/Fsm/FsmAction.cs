namespace Common.Fsm
{
    /// <summary>
    /// Work done by a state: when it is entered, every frame while it is current (Update and
    /// FixedUpdate), and when it is left.
    /// </summary>
    public class FsmAction
    {
        readonly FsmState _owner;

        public FsmAction(FsmState owner)
        {
            _owner = owner;
        }

        public FsmState GetOwner()
        {
            return _owner;
        }

        public virtual void OnEnter()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnFixedUpdate()
        {
        }

        public virtual void OnExit()
        {
        }
    }
}
