/*
 * Adapts up to four routines into an FsmAction, so a state's work can be given as delegates
 * instead of a subclass; each override hands its routine the owning state, through which the
 * routine can send events to the machine.
 */
namespace Common.Fsm
{
    public delegate void FsmActionRoutine(FsmState owner);

    /// <summary>
    /// An action made of routines; any of them may be null.
    /// </summary>
    public class FsmDelegateAction : FsmAction
    {
        readonly FsmActionRoutine _onEnter;
        readonly FsmActionRoutine _onUpdate;
        readonly FsmActionRoutine _onExit;
        readonly FsmActionRoutine _onFixedUpdate;

        /// <summary>
        /// Only onEnter has to be passed, though it may be null as well; onExit comes before
        /// onFixedUpdate in the parameter order.
        /// </summary>
        public FsmDelegateAction(FsmState owner, FsmActionRoutine onEnter, FsmActionRoutine onUpdate = null,
            FsmActionRoutine onExit = null, FsmActionRoutine onFixedUpdate = null) : base(owner)
        {
            _onEnter = onEnter;
            _onUpdate = onUpdate;
            _onExit = onExit;
            _onFixedUpdate = onFixedUpdate;
        }

        public override void OnEnter()
        {
            Run(_onEnter);
        }

        public override void OnUpdate()
        {
            Run(_onUpdate);
        }

        public override void OnFixedUpdate()
        {
            Run(_onFixedUpdate);
        }

        public override void OnExit()
        {
            Run(_onExit);
        }

        /// <summary>
        /// Skipping a null routine is what lets any of the four be left out.
        /// </summary>
        void Run(FsmActionRoutine routine)
        {
            if (routine != null)
            {
                routine(GetOwner());
            }
        }
    }
}
