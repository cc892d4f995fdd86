/*
 * Offers bonus coins for watching a rewarded video after a run. SetData works out the bonus, the
 * watch button asks the ad manager to show a video, and the ad manager's closed and failed events,
 * subscribed only while the frame is enabled, drive the result. A completed view grants the coins,
 * updates the counters and refreshes the post-game frame. A failure, or a video that was not
 * completed, shows the unavailable message and disables further ad offers on the post-game frame.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Lanretor.Ads;
using Lanretor.Util;
using NorriZo;

public class WatchAdCoinsFrame : ScalingFrame {

	public GameObject watchPanel;

	public Text coinsScoredText;
	public Text resultText;

	private int coinsScored;
	private int coinsAdded;

	private void OnEnable()
	{
		SingletonBehaviour<DeltaDNAAdManager>.Instance.ClosedRewardedVideoAd += WatchAdSuccess;
		SingletonBehaviour<DeltaDNAAdManager>.Instance.FailedToShowRewardedVideoAd += WatchAdFail;
	}

	private void OnDisable()
	{
		var adManager = SingletonBehaviour<DeltaDNAAdManager>.Instance;

		// The null check lets disabling finish when no ad manager instance is returned.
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

        RMAnalyticsHelper.OnRewardedAdPrompted(RewardedAdType.BonusCoins, RewardedAdLocation.RunResults);
    }

	public override void DidPressAndroidBack()
    {
        if(isFocused){
            base.DidPressAndroidBack();
            DidPressBack();
        }
    }
    
	public void SetData(int coins)
	{
		if (SingletonBehaviour<PlayerDataManager>.Instance.IsCoinMultiplierBought()) {
			coinsScored = coins*2;
		} else {
			coinsScored = coins;
		}
		// The bonus is half the run coins after the multiplier, rounded down: 100 coins give 50,
		// or 100 with the multiplier; 5 coins give 2.
		coinsAdded = coinsScored / 2; 
		coinsScoredText.text = Localizer.GetFormattedText("ads.watch.gains",coinsAdded.ToString());
	}

	public void DidPressWatchAd()
	{
		GameManager.Instance.postGameFrame.SetVideoButtonActivity(false);
		RMFrameManager.Instance.ShowLoadingScreen();
		SingletonBehaviour<DeltaDNAAdManager>.Instance.ShowRewardedVideoAd();
	}

	private void WatchAdSuccess(bool completed)
	{
        if(completed){
			SingletonBehaviour<PlayerDataManager>.Instance.AddRewardedAdsViewCount();
            GameDataManager.Instance.didWatchAdsOnPostGame = true;
            // Spends one of today's post-game ad views.
            SingletonBehaviour<PlayerDataManager>.Instance.SetDailyPostGameAdViews(SingletonBehaviour<PlayerDataManager>.Instance.GetDailyPostGameAdViews() - 1);
            RMAnalyticsHelper.OnRewardedAdShown(coinsAdded, RewardedAdType.BonusCoins, RewardedAdLocation.RunResults);

			watchPanel.SetActive(false);
			resultText.gameObject.SetActive(true);
			// Read before AddCoins, so coinsBeforeRun holds the balance without this bonus.
			GameManager.Instance.coinsBeforeRun = (int)SingletonBehaviour<PlayerDataManager>.Instance.SaveData.PlayerInfo.Resources.Coins;
			if(SingletonBehaviour<PlayerDataManager>.Instance.IsCoinMultiplierBought()){
				// With the multiplier, coinsAdded was doubled in SetData, so halving it gives the
				// bonus before the multiplier: 100 run coins give coinsAdded 100 and coinsToAdd
				// 50.
				GameManager.Instance.coinsToAdd = coinsAdded / 2;
			} else {
				GameManager.Instance.coinsToAdd = coinsAdded;
			}
			SingletonBehaviour<PlayerDataManager>.Instance.AddCoins(coinsAdded, 0);
			resultText.text = Localizer.GetFormattedText("ads.watch.coins.earnedmore", coinsAdded.ToString());
            GameManager.Instance.postGameFrame.getCoinsButton.interactable = false;
            GameManager.Instance.postGameFrame.getCoinsText.text = Localizer.GetText("post.ads.thanks");
			GameManager.Instance.postGameFrame.UpdateCoinsText();
        }else{
            // An ad closed before completion takes the failure path.
            WatchAdFail();
        }
		RMFrameManager.Instance.HideLoadingScreen();
	}

	private void WatchAdFail()
	{
		watchPanel.SetActive(false);
        resultText.gameObject.SetActive(true);
        resultText.text = Localizer.GetText("ads.watch.unavailable");
        GameManager.Instance.postGameFrame.getCoinsButton.interactable = false;
        GameManager.Instance.postGameFrame.getCoinsText.text = Localizer.GetText("post.ads.unavailable");
        GameManager.Instance.postGameFrame.UpdateCoinsText();
        GameManager.Instance.postGameFrame.DisableWatchAds();
        RMFrameManager.Instance.HideLoadingScreen();
	}

    /// <summary>
    /// Matches the failed-to-show event, which passes an error message; the message is not used.
    /// </summary>
    private void WatchAdFail(string errorMessage)
    {
        WatchAdFail();
    }

    public override void DidPressBack()
    {
        RMAnalyticsHelper.OnRewardedAdDeclined(RewardedAdType.BonusCoins, RewardedAdLocation.RunResults);
        base.DidPressBack();
    }
}
