/*
 * Animator state behaviour that fires one stat trigger, with value 1, when its state is entered,
 * and another when the state is exited.
 */
using UnityEngine;

namespace Stats
{
	public class StatTriggerBehaviour : StateMachineBehaviour
	{
		[SerializeField]
		private StatTriggers onEnterTrigger;
		
		[SerializeField]
		private StatTriggers onExitTrigger;

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			StatManager.Instance.Trigger(onEnterTrigger);
		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			StatManager.Instance.Trigger(onExitTrigger);
		}
	}
}
