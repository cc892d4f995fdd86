/*
 * Offers bonus followers for one character key in exchange for a rewarded video. SetData stores
 * the key, the watch button asks the ad manager for a video, and the closed and failed events,
 * subscribed only while the frame is enabled, settle the outcome. A completed view adds 5 percent
 * of the key's follower cap, stamps the watch time for that key and saves the player data;
 * otherwise the unavailable message is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Lanretor.Ads;
using Lanretor.Util;
using NorriZo;
using System;

public class WatchAdFollowersFrame : ScalingFrame
{
    public GameObject watchPanel;

    public Text resultText;

    private string characterKey;
    private Int32 addedFollowers;

    private void OnEnable()
    {
        SingletonBehaviour<DeltaDNAAdManager>.Instance.ClosedRewardedVideoAd += WatchAdSuccess;
        SingletonBehaviour<DeltaDNAAdManager>.Instance.FailedToShowRewardedVideoAd += WatchAdFail;
    }

    private void OnDisable()
    {
        var adManager = SingletonBehaviour<DeltaDNAAdManager>.Instance;

        if (adManager != null)
        {
            adManager.ClosedRewardedVideoAd -= WatchAdSuccess;
            adManager.FailedToShowRewardedVideoAd -= WatchAdFail;
        }
    }

    private void Start()
    {
        watchPanel.SetActive(true);
        resultText.gameObject.SetActive(false);

        RMAnalyticsHelper.OnRewardedAdPrompted(RewardedAdType.BonusFollowers, RewardedAdLocation.Rivr);
    }

    public override void DidPressAndroidBack()
    {
        if (isFocused)
        {
            base.DidPressAndroidBack();
            DidPressBack();
        }
    }

    public override void DidPressBack()
    {
        RMAnalyticsHelper.OnRewardedAdDeclined(RewardedAdType.BonusFollowers, RewardedAdLocation.Rivr);
        base.DidPressBack();
    }

    /// <summary>
    /// Only the key is stored; the amount granted is computed from the follower cap when the ad
    /// completes.
    /// </summary>
    public void SetData(string key, Int32 followers)
    {
        characterKey = key;
    }

    public void DidPressWatchAd()
    {
        RMFrameManager.Instance.ShowLoadingScreen();
        SingletonBehaviour<DeltaDNAAdManager>.Instance.ShowRewardedVideoAd();
    }

    private void WatchAdSuccess(bool completed)
    {
        if (completed)
        {
            SingletonBehaviour<PlayerDataManager>.Instance.AddRewardedAdsViewCount();
            RMAnalyticsHelper.OnRewardedAdShown(0, RewardedAdType.BonusFollowers, RewardedAdLocation.Rivr);

            watchPanel.SetActive(false);
            resultText.gameObject.SetActive(true);

            // The cap is the base maximum plus the key's bonus limit, both cast to int.
            int maxFollowersForKey = (int)SingletonBehaviour<RivrDataManager>.Instance.rivrUpgradeList.baseMaxFollowers + (int)SingletonBehaviour<RivrDataManager>.Instance.GetBonusFollowerLimit(characterKey);

            // Five percent, truncated toward zero: a cap of 1000 gives 50, and a cap of 19 gives
            // 0.
            addedFollowers = (int)(maxFollowersForKey * 0.05f);
            resultText.text = Localizer.GetFormattedText("ads.watch.gainfollowers", addedFollowers.ToString());

            SingletonBehaviour<RivrDataManager>.Instance.AddFollowersForKey(characterKey, addedFollowers);
            // Records the local time of this watch for the key before Save, so the saved data
            // holds both the new followers and the date.
            SingletonBehaviour<PlayerDataManager>.Instance.SetLastWatchedAdDateForKey(characterKey, DateTime.Now);

            SingletonBehaviour<PlayerDataManager>.Instance.Save();
        }
        else
        {
            // An ad closed before completion takes the failure path; the loading screen is hidden
            // either way.
            WatchAdFail();
        }

        RMFrameManager.Instance.HideLoadingScreen();
    }

    private void WatchAdFail()
    {
        watchPanel.SetActive(false);
        resultText.gameObject.SetActive(true);
        resultText.text = Localizer.GetText("ads.watch.unavailable");
        RMFrameManager.Instance.HideLoadingScreen();
    }

    private void WatchAdFail(string errorMessage)
    {
        WatchAdFail();
    }
}
