/*
 * Tracker that adds up main-trigger values only inside a window, opened by any toggle-on trigger
 * and closed by any toggle-off trigger. It reports the total when the window closes, and on
 * Disable it unregisters every trigger it listens to.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stats
{
	[CreateAssetMenu(fileName = "TallyStatMultiToggle", menuName = "Lanretor/Stats/DailyQuestTrackers/TallyStatMultiToggle",
		order = 5)]
	public class TallyStatMultiToggle : StatTracker
	{
		[SerializeField]
		private List<StatTriggers> _toggleOn;

		[SerializeField]
		private List<StatTriggers> _toggleOff;

		[SerializeField]
		private bool resetOnEnd;

		private int currentCount;

		private bool tracking;

		public override void Initialize(TrackerTrigger delegatedTrigger, TrackerDisable delegateDisable,
			StatTriggers mainTrigger, int condition)
		{
			base.Initialize(delegatedTrigger, delegateDisable, mainTrigger, condition);
			foreach (var toggleOnTrigger in _toggleOn)
			{
				_activeTriggers.Add(toggleOnTrigger);
			}
			foreach (var toggleOffTrigger in _toggleOff)
			{
				_activeTriggers.Add(toggleOffTrigger);
			}
		}

		public override void Trigger(StatTriggers trigger, int value)
		{
			// Toggle-on is checked first, so a trigger that is in both lists, or equal to the main
			// trigger, only opens a window. A new on restarts the count, and with resetOnEnd it
			// also reports 0 at once.
			if (_toggleOn.Contains(trigger))
			{
				tracking = true;
				currentCount = 0;
				if (resetOnEnd)
				{
					OnTrigger(0);
				}
			}
			else if (_toggleOff.Contains(trigger))
			{
				tracking = false;
				if (specialConditionValue == IGNORE_CONDITION_VALUE)
				{
					OnTrigger(currentCount);
				}
				else
				{
					// With a condition set, the report is capped. For example, a condition of 5
					// and a count of 7 reports 5.
					OnTrigger(Mathf.Clamp(currentCount, 0, specialConditionValue));
				}
				currentCount = 0;
			}
			else if (tracking && trigger == mainTrigger)
			{
				currentCount += value;
				// Reaching the condition reports it early, and again on each later main trigger in
				// the window. For example, a condition of 3 and values 2 then 2 reports 3 after
				// the second value.
				if (specialConditionValue != IGNORE_CONDITION_VALUE && currentCount >= specialConditionValue)
				{
					OnTrigger(specialConditionValue);
				}
			}
		}

		public override void Disable()
		{
			base.Disable();
			foreach (var toggleOnTrigger in _toggleOn)
			{
				OnDisable(toggleOnTrigger, this);
			}
			foreach (var toggleOffTrigger in _toggleOff)
			{
				OnDisable(toggleOffTrigger, this);
			}
		}
	}
}
