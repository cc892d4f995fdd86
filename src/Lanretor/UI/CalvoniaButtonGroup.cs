/*
 * Adjusts the lock counts of CalvoniaButtons under this object in response to tutorial action
 * events. Awake caches the child buttons and subscribes ButtonAllEvent until destroy, while
 * ButtonLockEvent listens only while the group is enabled. A Frame load refreshes the cache. A
 * true value subtracts one from a lock count and false adds one, so locks stack and each false
 * needs a matching true to cancel it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lanretor.Util;
using Lanretor.Events;


namespace Lanretor.UI
{
	/// <summary>
	/// Maps tutorial action events onto the lock counts of child CalvoniaButtons, looked up by
	/// buttonKey.
	/// </summary>
	public class CalvoniaButtonGroup : MonoBehaviour
	{
		CalvoniaButton[] buttons;

		void Awake()
		{
			// Passing true includes inactive children, so buttons hidden at load still receive
			// lock changes.
			buttons = GetComponentsInChildren<CalvoniaButton>(true);
			var frame = GetComponent<Frame>();
			if(frame != null) {
				frame.OnFrameLoadAction += OnFrameLoad;
			}
			var eventManager = EventManager.Instance;
			if(eventManager != null) {
				EventManager.Instance.AddListener<Tutorial.TutorialActionEvent>(ButtonAllEvent);
			}
		}
		void OnDestroy()
		{
			var frame = GetComponent<Frame>();
			if(frame != null) {
				frame.OnFrameLoadAction -= OnFrameLoad;
			}
			var eventManager = EventManager.Instance;
			if(eventManager != null) {
				EventManager.Instance.RemoveListener<Tutorial.TutorialActionEvent>(ButtonAllEvent);
			}
		}
		void OnEnable()
		{
			var eventManager = EventManager.Instance;
			if(eventManager != null) {
				// Subscribed per enable, so ACTIVATE_BUTTONS events are ignored while the group is
				// disabled.
				EventManager.Instance.AddListener<Tutorial.TutorialActionEvent>(ButtonLockEvent);
			}
		}
		void OnDisable()
		{
			var eventManager = EventManager.Instance;
			if(eventManager != null) {
				EventManager.Instance.RemoveListener<Tutorial.TutorialActionEvent>(ButtonLockEvent);
			}
		}
		void OnFrameLoad()
		{
			// Re-scan so buttons that arrive with the newly loaded frame are found.
			buttons = GetComponentsInChildren<CalvoniaButton>(true);
		}

		public CalvoniaButton ButtonForKey(string key)
		{
			// Returns the first child with a matching key, skipping destroyed entries.
			for(int i=0;i<buttons.Length;i++) {
				if(buttons[i] != null && buttons[i].buttonKey == key) {
					return buttons[i];
				}
			}
			return null;
		}

		public void ChangeAllButtonValues(int change)
		{
			for (int i = 0; i < buttons.Length; i++) {
				CalvoniaButton btn = buttons[i];
				if (btn != null) {
					btn.UpdateLockCount(change);
				}
			}
		}

		public void ButtonAllEvent(Tutorial.TutorialActionEvent gameEvent)
		{
			if(gameEvent.eventKey == "ACTIVATE_ALL_BUTTONS") {
				if(gameEvent.table.ContainsKey("isActive")) {
					var isActive = (bool)gameEvent.table["isActive"];
					// For example, isActive true gives -1, lowering every lock count by one; an
					// event without isActive changes nothing.
					int change = isActive ? -1 : 1;
					ChangeAllButtonValues(change);
				}
			}
		}

		public void ButtonLockEvent(Tutorial.TutorialActionEvent gameEvent)
		{
			if(gameEvent.eventKey == "ACTIVATE_BUTTONS") {
				Hashtable table = gameEvent.table;
				if(table.ContainsKey("duration")) {
					// The value must be boxed as a float; any other numeric type makes this cast
					// throw.
					float duration = (float)table["duration"];
					StartCoroutine(SetKeysAfterPause(duration, table));
				} else {
					ProcessTable(table);
				}
			}
		}

		void ProcessTable(Hashtable table)
		{
			// Every other key is treated as a buttonKey whose value must be a bool; keys with no
			// matching button are ignored.
			foreach(string key in table.Keys) {
				if(key == "ALL") {
					continue; //this is designed for individual buttons, not complete changes
				}
				if(key != "duration") {
					var isActive = (bool)table[key];
					int change = isActive ? -1 : 1;
					var btn = ButtonForKey(key);
					if(btn != null) {
						btn.UpdateLockCount(change);
					}
				}
			}
		}

		IEnumerator SetKeysAfterPause(float duration, Hashtable table)
		{
			// The realtime wait ignores Time.timeScale, so the delay runs even while the game is
			// paused.
			yield return new WaitForSecondsRealtime(duration);
			ProcessTable(table);
		}
	}
}
