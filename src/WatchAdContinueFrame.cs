/*
 * Offers to continue a run after a rewarded ad and reports the outcome through the OnSuccess and
 * OnFail events. Pressing watch completes at once, with the player's online state as the result:
 * online runs the success path and closes the frame, offline shows the result text. Backing out
 * logs a decline, closes the frame and raises OnFail.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Lanretor.Ads;
using Lanretor.Util;
using Lanretor.PlayFab;
using NorriZo;

public class WatchAdContinueFrame : ScalingFrame
{
	[SerializeField] private GameObject watchPanel;
	[SerializeField] private Text resultText;

    public event Action OnSuccess
    {
        add
        {
            // Removing before adding keeps each handler subscribed once: adding the same handler
            // twice leaves one copy.
            _onSuccess -= value;
            _onSuccess += value;
		}
        remove
        {
            _onSuccess -= value;
        }
	}

    public event Action OnFail
    {
        add
        {
            _onFail -= value;
            _onFail += value;
        }
        remove
        {
            _onFail -= value;
        }
    }

	private Action _onSuccess;
    private Action _onFail;

    private void OnEnable()
	{
	}

	private void OnDisable()
	{
	}

	private void Start()
	{
		watchPanel.SetActive(true);
		resultText.gameObject.SetActive(false);

        RMAnalyticsHelper.OnRewardedAdPrompted(RewardedAdType.Continue, RewardedAdLocation.RunContinue);
    }

	public override void DidPressAndroidBack()
    {
        if(isFocused)
		{
            base.DidPressAndroidBack();
            DidPressBack();
        }
    }

	public void DidPressWatchAd()
	{
		RMFrameManager.Instance.ShowLoadingScreen();
        WatchAdSuccess(SingletonBehaviour<PlayFabSyncManager>.Instance.IsOnline());
	}

	private void WatchAdSuccess(bool completed)
	{
        if(completed){
			SingletonBehaviour<PlayerDataManager>.Instance.AddRewardedAdsViewCount();
            GameDataManager.Instance.didWatchAdsOnPostGame = true;

			watchPanel.SetActive(false);
			resultText.gameObject.SetActive(false);

			// A handler must be subscribed to OnSuccess before this runs, since the delegate is
			// invoked without a null check; it is raised before the frame hides.
			_onSuccess();
			RMFrameManager.Instance.HideCurrent(true);
        }else{
            WatchAdFail();
        }
        RMFrameManager.Instance.HideLoadingScreen();
	}

	private void WatchAdFail()
	{
		watchPanel.SetActive(false);
        resultText.gameObject.SetActive(true);
        RMFrameManager.Instance.HideLoadingScreen();
	}

    private void WatchAdFail(string errorMessage)
    {
		Debug.LogErrorFormat("Failed running Ad: {0}", errorMessage);
        WatchAdFail();
    }

    public override void DidPressBack()
    {
        RMAnalyticsHelper.OnRewardedAdDeclined(RewardedAdType.Continue, RewardedAdLocation.RunContinue);
        base.DidPressBack();
        // Needs an OnFail handler as well, and it is invoked after the base close.
        _onFail();
	}
}
