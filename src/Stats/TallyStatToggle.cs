/*
 * Tracker with the same counting window as the multi-toggle tracker, but with one on trigger and
 * one off trigger.
 */
using UnityEngine;

namespace Stats
{
	[CreateAssetMenu(fileName = "TallyStatToggle", menuName = "Lanretor/Stats/DailyQuestTrackers/TallyStatToggle",
		order = 2)]
	public class TallyStatToggle : StatTracker
	{
		[SerializeField]
		private StatTriggers _toggleOn;
		
		[SerializeField]
		private StatTriggers _toggleOff;

		[SerializeField]
		private bool resetOnEnd;

		private int currentCount;

		private bool tracking;

		public override void Initialize(TrackerTrigger delegatedTrigger, TrackerDisable delegateDisable, StatTriggers mainTrigger, int condition)
		{
			base.Initialize(delegatedTrigger, delegateDisable, mainTrigger, condition);
			_activeTriggers.Add(_toggleOn);
			_activeTriggers.Add(_toggleOff);
		}

		public override void Trigger(StatTriggers trigger, int value)
		{
			// The checks run on, then off, then main, so if on and off are the same trigger, it
			// only ever opens the window.
			if (trigger == _toggleOn)
			{
				tracking = true;
				currentCount = 0;
				if (resetOnEnd)
				{
					OnTrigger(0);
				}
			}
			else if (trigger == _toggleOff)
			{
				tracking = false;
				if (specialConditionValue == IGNORE_CONDITION_VALUE)
				{
					OnTrigger(currentCount);
				}
				else
				{
					OnTrigger(Mathf.Clamp(currentCount, 0, specialConditionValue));
				}
				// The count is cleared after each report, so a second off with no new on reports
				// 0.
				currentCount = 0;
			}
			else if (tracking && trigger == mainTrigger)
			{
				// Main-trigger values outside a window are dropped. For example, values 4 then 2
				// inside one window, with no condition, report 6 at off.
				currentCount += value;
				if (specialConditionValue != IGNORE_CONDITION_VALUE && currentCount >= specialConditionValue)
				{
					OnTrigger(specialConditionValue);
				}
			}
		}

		public override void Disable()
		{
			base.Disable();
			OnDisable(_toggleOn, this);
			OnDisable(_toggleOff, this);
		}
	}
}
