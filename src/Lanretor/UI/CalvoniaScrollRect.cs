using System.Collections.Generic;
using System;
using UnityEngine;
using Lanretor.Util;
using Lanretor.Events;
using UnityEngine.UI;

namespace Lanretor.UI
{
	/// <summary>
	/// A ScrollRect that can be found by scrollKey and locked by tutorial events.
	/// </summary>
	public class CalvoniaScrollRect : ScrollRect {
		public string scrollKey;
		public Action OnClickEvent;
		public int lockCount = 0;

		public static Dictionary<string, CalvoniaScrollRect> activeScrollList = new Dictionary<string, CalvoniaScrollRect>();

		//auto register is set to true by default, meaning the scrollKey needs to be set in editor.
		//or, you will need to call RegisterButton in OnEnable with your specified scrollKey
		public bool autoRegister = true;

		protected override void OnEnable()
		{
			base.OnEnable();
			if(autoRegister) {
				RegisterButton();
			}
		}

		public void RegisterButton()
		{
			RegisterScrollRect(scrollKey, this);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			// Deregisters only while this instance holds the key, so disabling a duplicate keeps
			// the instance that registered first.
			if(ScrollForKey(scrollKey) == this) {
				DeregisterScrollRect(scrollKey);
			}
		}

		public static void RegisterScrollRect(string key, CalvoniaScrollRect scrollRect)
		{
			// Only the first scroll rect under a key is kept.
			if(!activeScrollList.ContainsKey(key)) {
				activeScrollList.Add(key, scrollRect);
			}
		}

		public static void DeregisterScrollRect(string key)
		{
			if(activeScrollList.ContainsKey(key)) {
				activeScrollList.Remove(key);
			}
		}

		public static CalvoniaScrollRect ScrollForKey(string key)
		{
			if(activeScrollList.ContainsKey(key)) {
				return activeScrollList[key];
			}
			return null;
		}

		public void UpdateLockCount(int difference)
		{
			// The change is added to lockCount: scrolling stays disabled while lockCount is
			// positive and is enabled once it drops to zero or below.
			lockCount += difference;
			if(lockCount > 0)
				enabled = false;
			else
				enabled = true;
		}
	}

}
