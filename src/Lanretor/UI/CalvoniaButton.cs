using System;
using UnityEngine;
using Lanretor;
using Lanretor.Events;
using Lanretor.Util;

namespace Lanretor.UI
{
	/// <summary>
	/// A button that sends "did_press_" plus buttonKey through the EventManager and records itself
	/// under buttonKey in a static registry while enabled.
	/// </summary>
	public class CalvoniaButton : UnityEngine.UI.Button
	{
		public bool playSFX;
		public string sfxKey;
		public string buttonKey;

		public Action OnClickEvent;

		public int lockCount = 0;

		public bool autoRegister = true;

		protected override void OnEnable()
		{
			base.OnEnable();
			// Listening starts in OnEnable and stops in OnDisable, so a disabled button sends no
			// events and re-enabling adds no extra listener.
			onClick.AddListener(OnButtonClick);

			if(autoRegister)
			{
				this.RegisterButton();
			}
		}

		public void RegisterButton()
		{
			RegisterButton(this.buttonKey, this);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			onClick.RemoveListener(OnButtonClick);
			// Removes the key only while this button holds it, so disabling a duplicate keeps the
			// button that registered first.
			if(ButtonForKey(this.buttonKey) == this)
				DeregisterButton(this.buttonKey);
		}

		protected void OnButtonClick()
		{
			if(SingletonBehaviour<EventManager>.Instance != null)
			{
				SingletonBehaviour<EventManager>.Instance.TriggerEvent(new UniversalEvents.ButtonPressEvent("did_press_" + this.buttonKey));
			}
		}

		public static void RegisterButton (string key, CalvoniaButton button)
		{
			// The first button registered under a key keeps it; later duplicates are ignored.
			if(!CalvoniaButton.activeButtonList.ContainsKey(key))
                CalvoniaButton.activeButtonList.Add(key, button);
		}

		public static void DeregisterButton (string key)
		{
			if (CalvoniaButton.activeButtonList.ContainsKey(key))
				CalvoniaButton.activeButtonList.Remove (key);
		}

		public static CalvoniaButton ButtonForKey(string key)
		{
			if(CalvoniaButton.activeButtonList.ContainsKey(key))
			{
				return CalvoniaButton.activeButtonList[key];
			}

			return null;
		}

		public void UpdateLockCount( int difference )
		{
			// The argument is added to lockCount: the button stays disabled while lockCount is
			// positive and is enabled once it drops to zero or below.
			this.lockCount += difference;
			if( this.lockCount > 0 )
			{
				this.interactable = false;
			}
			else
			{
				this.interactable = true;
			}
		}

		public static System.Collections.Generic.Dictionary<string, CalvoniaButton> activeButtonList = new System.Collections.Generic.Dictionary<string, CalvoniaButton>();
	}
}
