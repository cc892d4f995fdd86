/*
 * Tracker that reports 1 each time its main trigger fires, whatever value was passed with it.
 */
using System;
using UnityEngine;

namespace Stats
{
	[CreateAssetMenu(fileName = "TallySingleStat", menuName = "Lanretor/Stats/DailyQuestTrackers/TallySingleStat",
		order = 1)]
	[Serializable]
	public class TallySingleStat : StatTracker
	{
		public override void Trigger(StatTriggers trigger, int value)
		{
			if (mainTrigger != trigger)
			{
				return;
			}
			OnTrigger(1);
		}

		public override void Disable()
		{
			base.Disable();
		}
	}
}
