using UnityEngine;
using UnityEngine.UI;
using Lanretor.Events;
using Lanretor.Util;
using NorriZo;

/// <summary>
/// Results of a run: score, best and the coins earned, with the offers of bonus coins for a video
/// and of the Rivr earnings, and the ways back into a new run or to the main menu.
/// </summary>
public class PostGameFrame : ScalingFrame
{
	public Text scoreText;
	public Text bestText;
	public Text coinsText;

	public Button getCoinsButton;
	public Text getCoinsText;
	public Button rivrCollectButton;

	private bool _canWatchAds = true;

	private void Start()
	{
		GameManager game = SingletonBehaviour<GameManager>.Instance;
		PlayerDataManager playerData = SingletonBehaviour<PlayerDataManager>.Instance;

		scoreText.text = game.CurrentScore.ToString("n0");
		bestText.text = ((int)playerData.SaveData.PlayerStats.BestDistance).ToString("n0");

		// One bonus video per run, only for a run that earned coins and while today's post-game
		// views last.
		if (game.CurrentCoins <= 0 || GameDataManager.Instance.didWatchAdsOnPostGame || playerData.GetDailyPostGameAdViews() <= 0)
		{
			DisableWatchAds();
		}
		SetVideoButtonActivity(_canWatchAds);
		UpdateCoinsText();

		rivrCollectButton.gameObject.SetActive(SingletonBehaviour<RivrDataManager>.Instance.TimeRemainingToCollect() <= 0);
	}

	/// <summary>
	/// Turns the bonus-video button on or off; once DisableWatchAds has run it stays off.
	/// </summary>
	public void SetVideoButtonActivity(bool active)
	{
		getCoinsButton.interactable = active && _canWatchAds;
	}

	/// <summary>
	/// Shows the coins this run brings: doubled with the multiplier, plus half again once the bonus
	/// video of these results was watched, as WatchAdCoinsFrame grants it (a continue's video, which
	/// also sets the flag, turns the bonus video off).
	/// </summary>
	public void UpdateCoinsText()
	{
		int coins = SingletonBehaviour<GameManager>.Instance.CurrentCoins;
		if (SingletonBehaviour<PlayerDataManager>.Instance.IsCoinMultiplierBought())
		{
			coins *= 2;
		}
		if (GameDataManager.Instance.didWatchAdsOnPostGame && _canWatchAds)
		{
			coins += coins / 2;
		}
		coinsText.text = coins.ToString("n0");
	}

	public void DisableWatchAds()
	{
		_canWatchAds = false;
		getCoinsButton.interactable = false;
	}

	public void DidPressGetCoins()
	{
		if (_canWatchAds)
		{
			RMFrameManager.Instance.ShowWatchAdCoins(SingletonBehaviour<GameManager>.Instance.CurrentCoins);
		}
	}

	public void DidPressRivrCollect()
	{
		RMFrameManager.Instance.ShowConfirmPostGameRivrCollect();
	}

	/// <summary>
	/// Called by ConfirmRivrCollectFrame: grants the Rivr earnings as RivrFrame does and starts the
	/// next collect interval.
	/// </summary>
	public void ConfirmedCollectRivrEarnings()
	{
		RivrDataManager rivr = SingletonBehaviour<RivrDataManager>.Instance;
		PlayerDataManager playerData = SingletonBehaviour<PlayerDataManager>.Instance;

		double amount = rivr.GetCoinsToCollect();
		SingletonBehaviour<GameManager>.Instance.coinsBeforeGain = (int)playerData.GetCoins();
		playerData.AddCoins(amount, 0.85f);
		RMAnalyticsHelper.OnRivrIncomeCollected((int)amount, RivrIncomeCollectLocation.RunResults);
		rivr.UpdateCollectInterval();
		rivr.UpdateCoinsCollected();

		rivrCollectButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// A new run on a fresh scene: the reload plays the quick intro (ReloadGameScene.autoPlay), so the
	/// river and the run's distance start over.
	/// </summary>
	public void DidPressPlay()
	{
		SingletonBehaviour<EventManager>.Instance.TriggerEvent(new UniversalEvents.ReloadGameScene { autoPlay = true });
	}

	public void DidPressHome()
	{
		SingletonBehaviour<GameManager>.Instance.ExitToMainMenu();
	}

	public override void DidPressAndroidBack()
	{
		if (isFocused)
		{
			base.DidPressAndroidBack();
			DidPressHome();
		}
	}
}
