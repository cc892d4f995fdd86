/*
 * Tracker that, when its main trigger fires, reports the progress of its linked string condition
 * group and ignores the trigger's value.
 */
using System;
using UnityEngine;

namespace Stats
{
	[Serializable]
	[CreateAssetMenu(fileName = "TallyStringCondition", menuName = "Lanretor/Stats/DailyQuestTrackers/TallyStringCondition",
		order = 4)]
	public class TallyStringCondition : StatTracker
	{
		[SerializeField]
		private StringConditionGroup stringGroup;
		
		public override void Trigger(StatTriggers trigger, int value)
		{
			if (mainTrigger != trigger)
			{
				return;
			}
			OnTrigger(stringGroup.GetProgress());
		}

		public override void Disable()
		{
			
			base.Disable();
		}
	}
}
