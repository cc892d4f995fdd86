/*
 * Tracker that reports each value it receives, capped at the condition when one is set. For
 * example, with a condition of 10, a value of 12 reports 10 and a value of 4 reports 4. It does
 * not check which trigger fired.
 */
using System;
using UnityEngine;

namespace Stats
{
	[Serializable]
	[CreateAssetMenu(fileName = "TallyValueCondition", menuName = "Lanretor/Stats/DailyQuestTrackers/TallyValueCondition",
		order = 3)]
	public class TallyValueCondition : StatTracker
	{
		public override void Trigger(StatTriggers trigger, int value)
		{
			if (specialConditionValue == IGNORE_CONDITION_VALUE)
			{
				OnTrigger(value);
			}
			else if (value >= specialConditionValue)
			{
				OnTrigger(specialConditionValue);
			} else
			{
				OnTrigger(value);
			}
			
		}

		public override void Disable()
		{
			
			base.Disable();
		}
	}
}
