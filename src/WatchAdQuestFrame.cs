using Lanretor.Ads;
using Lanretor.Events;
using Lanretor.Util;
using UnityEngine.UI;
using UnityEngine;

public class WatchAdQuestFrame : ScalingFrame
{
	public GameObject watchPanel;		//Contains watch ad button and quest related information
	public GameObject successPanel;		//Contains result of the ad play if successful, displays result of ad play
	public Text resultText;				//Text display for results

	//Register events once enabled
	void OnEnable()
    {
        // Subscribes every time the frame is enabled, so OnDisable must remove the same handlers
        // or a later ad result would run them twice.
        SingletonBehaviour<DeltaDNAAdManager>.Instance.ClosedRewardedVideoAd += WatchAdSuccess;
        SingletonBehaviour<DeltaDNAAdManager>.Instance.FailedToShowRewardedVideoAd += WatchAdFail;
    }

    /// <summary>
    /// Unregister event listeners
    /// </summary>
	void OnDisable()
    {
        // The singleton may already be gone while the scene is shutting down, so the null check
        // guards the unsubscribe.
        var adManager = SingletonBehaviour<DeltaDNAAdManager>.Instance;
        if  (null != adManager)
        {
            adManager.ClosedRewardedVideoAd -= WatchAdSuccess;
            adManager.FailedToShowRewardedVideoAd -= WatchAdFail;
        }
    }

    /// <summary>
    /// Reset Panels
    /// </summary>
	void Start () {
		watchPanel.SetActive(true);
		successPanel.SetActive(false);

		RMAnalyticsHelper.OnRewardedAdPrompted(RewardedAdType.NewQuest, RewardedAdLocation.Quests);
	}
	
	/// <summary>
	/// Watch the rewarded ad when pressed
	/// </summary>
	public void DidPressWatchAd()
	{
		// The loading screen covers the wait for the ad; every result path (success, not
		// completed, failed) hides it again.
		NorriZo.RMFrameManager.Instance.ShowLoadingScreen();
		SingletonBehaviour<DeltaDNAAdManager>.Instance.ShowRewardedVideoAd();
		RMAnalyticsHelper.OnRewardedAdShown(0, RewardedAdType.NewQuest, RewardedAdLocation.Quests);
    }

    /// <summary>
	/// Leave this frame
	/// </summary>
	public override void DidPressBack()
	{
		RMAnalyticsHelper.OnRewardedAdDeclined(RewardedAdType.NewQuest, RewardedAdLocation.Quests);
        base.DidPressBack();
    }
	
	/// <summary>
	/// Only the focused frame reacts to the hardware back key, so a back press is not handled by
	/// frames underneath.
	/// </summary>
	public override void DidPressAndroidBack()
    {
        if (isFocused)
        {
            base.DidPressAndroidBack();
            DidPressBack();
        }
    }

	/// <summary>
	/// Raised when the rewarded video closes; completed is false when the player skipped it, which
	/// is treated like a failure and shows the unavailable message.
	/// </summary>
	private void WatchAdSuccess(bool completed)
	{
		if(completed)
		{
			// The view count and the new quest are granted only for a completed view, before the
			// frame closes.
			SingletonBehaviour<PlayerDataManager>.Instance.AddRewardedAdsViewCount();
			SingletonBehaviour<Stats.StatManager>.Instance.AddNewQuest();
            // Calls the base back directly so a rewarded view is not also reported as a declined
            // ad by the DidPressBack override.
            base.DidPressBack();
        }
		else
		{
			WatchAdFail();
		}

        NorriZo.RMFrameManager.Instance.HideLoadingScreen();
    }

    /// <summary>
    /// Error handling incase ad fails
    /// </summary>
	private void WatchAdFail()
	{
		// Swaps to the result panel so the player sees why no quest was granted instead of the
		// watch button.
		watchPanel.SetActive(false);
		successPanel.SetActive(true);
		resultText.gameObject.SetActive(true);
		resultText.text = Localizer.GetText("ads.watch.unavailable");

		NorriZo.RMFrameManager.Instance.HideLoadingScreen();
	}

    /// <summary>
    /// Overload method for error handling
    /// </summary>
    /// <param name="errorMessage"></param>
	private void WatchAdFail(string errorMessage)
	{
		WatchAdFail();
	}
}
