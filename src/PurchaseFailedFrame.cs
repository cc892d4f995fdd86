/*
 * Shows a purchase-failure message set through SetText, and handles Android back only while the
 * frame is focused.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.Audio;

public class PurchaseFailedFrame : ScalingFrame {

	public Text message;

    public void SetText(string text) {
		message.text = text;
	}

	public override void DidPressAndroidBack()
	{
		if (isFocused)
		{
			base.DidPressAndroidBack();
			DidPressBack();
		}
	}
}
