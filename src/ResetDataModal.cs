/*
 * Confirmation for wiping player data. Each time the modal is shown, a disabled yes button with a
 * five-second countdown replaces the real one, and the real one appears when the count ends.
 * Confirming deletes all PlayerPrefs and then resets player data.
 */
using Lanretor.Util;
using System.Collections;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using SmartLocalization.Editor;
using MovementEffects;
using PlayFab;
using PlayFab.ClientModels;
using Lanretor;
using System.Collections.Generic;

public class ResetDataModal : ScalingFrame
{
	[SerializeField] private Text message = null;
	[SerializeField] private Text disabledYesButtonLabel = null;
	[SerializeField] private GameObject yesButton;
	[SerializeField] private GameObject disabledYesButton;

	private int countdown;

	protected override void DidShow()
	{
		base.DidShow();
		disabledYesButton.gameObject.SetActive( true );
		yesButton.gameObject.SetActive( false );
		countdown = 5;
		this.StartCoroutine( StartYesButtonCountdown() );
	}

    public override void DidPressBack() {
        base.DidPressBack();
        // Stopping the coroutine ends any countdown still running; DidShow restarts it at 5 the
        // next time the modal opens.
        this.StopAllCoroutines();
    }

	public void DidPressConfirm()
	{
		PlayerPrefs.DeleteAll();
		PlayerDataManager.Instance.ResetData();
	}

	/// <summary>
	/// The label shows the localized yes text followed by (5), (4) down to (1), one second apart,
	/// so the real button appears after five seconds.
	/// </summary>
	private IEnumerator StartYesButtonCountdown()
	{
		while ( countdown > 0 )
		{
			disabledYesButtonLabel.text =
				string.Format( "{0}({1})", Localizer.GetText( "button.yes" ), countdown );
			yield return new WaitForSeconds( 1 );
			countdown--;
		}

		disabledYesButton.gameObject.SetActive( false );
		yesButton.gameObject.SetActive( true );
	}
}
