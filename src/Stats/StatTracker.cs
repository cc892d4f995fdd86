/*
 * Base for the stat trackers: a cloned asset that holds a report callback, an unregister callback,
 * a main trigger and a condition value. Subclasses override Trigger to decide what to report.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Stats
{
	[Serializable]
	public class StatTracker : ScriptableObject
	{

		public enum TriggerTypeEnum
		{
			INCREMENT,
			SET_VALUE,
			UPDATE
		}
		
		public const int IGNORE_CONDITION_VALUE = -1;
		
		[SerializeField]
		protected TriggerTypeEnum _triggerType;
		public TriggerTypeEnum TriggerType => _triggerType;

		protected List<StatTriggers> _activeTriggers;
		public List<StatTriggers> ActiveTriggers => _activeTriggers;
		
		protected TrackerTrigger OnTrigger;
		protected TrackerDisable OnDisable;
		protected StatTriggers mainTrigger;
		protected int specialConditionValue;

		public virtual void Initialize(TrackerTrigger delegatedTrigger, TrackerDisable delegateDisable, StatTriggers mainTrigger, int condition)
		{
			OnTrigger = delegatedTrigger;
			OnDisable = delegateDisable;
			this.mainTrigger = mainTrigger;
			specialConditionValue = condition;
			// The list is rebuilt on every Initialize and starts with the main trigger, and
			// subclasses append theirs after calling base. Disable unregisters only the main
			// trigger.
			_activeTriggers = new List<StatTriggers>();
			_activeTriggers.Add(mainTrigger);
		}

		public virtual void Trigger(StatTriggers trigger, int value)
		{
			
		}

		public virtual void Disable()
		{
			OnDisable(mainTrigger, this);
		}
	}
}
