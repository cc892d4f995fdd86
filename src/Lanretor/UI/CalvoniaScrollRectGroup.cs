using System.Collections;
using UnityEngine;
using Lanretor.Util;
using Lanretor.Events;

namespace Lanretor.UI
{
	/// <summary>
	/// Applies ACTIVATE_SCROLL tutorial events to child scroll rects.
	/// </summary>
	public class CalvoniaScrollRectGroup : MonoBehaviour
	{
		CalvoniaScrollRect[] scrollRects;

		void Awake()
		{
			// Inactive children are not collected.
			scrollRects = GetComponentsInChildren<CalvoniaScrollRect>();

			if(EventManager.Instance != null) {
				// Registered in Awake and removed in OnDestroy, so events still arrive while this
				// object is disabled.
				EventManager.Instance.AddListener<Tutorial.TutorialActionEvent>(ScrollLockEvent);
			}
			var frame = GetComponent<Frame>();
			if(frame != null) {
				frame.OnFrameLoadAction += OnFrameLoad;
			}
		}

		protected void OnDestroy()
		{
			var frame = GetComponent<Frame>();
			if(frame != null) {
				frame.OnFrameLoadAction -= OnFrameLoad;
			}

			var eventManager = EventManager.Instance;
			if(eventManager != null) {
				eventManager.RemoveListener<Tutorial.TutorialActionEvent>(ScrollLockEvent);
			}
		}
		void OnFrameLoad()
		{
			scrollRects = GetComponentsInChildren<CalvoniaScrollRect>();
		}

		public CalvoniaScrollRect ScrollRectForKey(string key)
		{
			for(int i=0;i<scrollRects.Length;i++) {
				// Unlike the button group, this does not skip null entries, so a destroyed child
				// throws here.
				if(scrollRects[i].scrollKey == key) {
					return scrollRects[i];
				}
			}
			return null;
		}

		public void ChangeAllLockCounts(int change)
		{
			for (int i = 0; i < scrollRects.Length; i++) {
				CalvoniaScrollRect scrollRect = scrollRects[i];
				scrollRect.UpdateLockCount(change);
			}
		}

		public void ScrollLockEvent(Tutorial.TutorialActionEvent gameEvent)
		{
			//this call only accepts hashtables being sent to it
			//the event key must be "ACTIVATE_SCROLL"
			//and the hashtable contains bool keyvaluepairs where the string
			//is the name of the scrollKey (or ALL for all scroll rects)
			//and the bool is true for active or false for inactive
			if(gameEvent.eventKey == "ACTIVATE_SCROLL") {
				Hashtable table = gameEvent.table;
				// "ALL" is applied before the per-key entries, so individual keys in the same
				// table override it.
				if(table.ContainsKey("ALL")) {
					var isActive = (bool)table["ALL"];
					int change = isActive ? -1 : 1;
					ChangeAllLockCounts(change);
				}
				foreach(string key in table.Keys) {
					if(key == "ALL") {
						continue; //this is designed for individual buttons, not complete changes. look above
					}
					// Each value must be a boxed bool.
					var isActive = (bool)table[key];
					int change = isActive ? -1 : 1;
					var scrollRect = ScrollRectForKey(key);
					if(scrollRect != null) {
						scrollRect.UpdateLockCount(change);
					}
				}
			}
		}
	}
}
