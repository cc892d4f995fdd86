/*
 * Demo component that drives the app's singleton managers: PlayFab, purchasing, Facebook, save
 * data, sync, gifts, rewards, ads and analytics. Awake caches the singletons and makes the PlayFab
 * manager the purchase validator. It also subscribes to sync and purchase events and registers
 * this object as the sync delegate. Each public method starts one action or asynchronous fetch and
 * handles the result in a callback. The gift-delegate methods return fixed answers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lanretor.Util;
using Lanretor.Data;
using Lanretor.Monetization;
using Lanretor.PlayFab;
using Lanretor.Social;
using Lanretor.Ads;
using Lanretor.Analytics;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using PlayFab;
using PlayFab.ClientModels;
using Data = Lanretor.Data;

public class GameManagerDemo : BaseBehaviour, IPlayFabGiftDelegate, IPlayFabSyncDelegate
{
	private PlayFabManager _playFabManager;
	private PurchaseManager _purchaseManager;
	private FacebookManager _facebookManager;
	private DataManager _dataManager;
	private PlayFabSyncManager _syncManager;

	public PlayFabMoreGamesManager moreGamesManager;
	public PlayFabAdManager adManager;

	public SaveDataDemo SaveData {
		get {
			// Casts whatever the data manager holds in the sync manager's current slot. An
			// explicit cast throws if that slot holds another type.
			return (SaveDataDemo)_dataManager.GetSaveData(_syncManager.saveDataSlot);
		}
	}

	public Image profilePicture;
	public List<Image> profilePictures;
	public List<Text> profileTexts;

	public Image icon1;
	public Image icon2;
	public Image icon3;

	public Image ad;

	protected void Awake ()
	{
		_playFabManager = PlayFabManager.Instance;
		_purchaseManager = PurchaseManager.Instance;
		_facebookManager = FacebookManager.Instance;
		_dataManager = DataManager.Instance;
		_syncManager = PlayFabSyncManager.Instance;

		// The validator is set here in Awake, before any Purchase call from this class can run.
		_purchaseManager.Validator = _playFabManager;
		_syncManager.Initialized += OnSyncManagerInit;
		_syncManager.Synced += OnSyncManagerSync;
		// Registering as delegate routes sync conflicts to ResolveConflict below.
		_syncManager.Delegate = this;

		// Completed purchases go to OnPurchaseCompleted, which records analytics only on
		// successful validation.
		_purchaseManager.PurchaseCompleted += OnPurchaseCompleted;
	}

	private void OnSyncManagerInit (PlayFabSyncManager manager)
	{
	}

	private void OnSyncManagerSync (PlayFabSyncManager manager)
	{
	}

	public void LoadScene ()
	{
		// Additive mode loads scene "Two" on top of the current scenes. LoadSceneOne reverses this
		// by unloading "Two".
		SceneManager.LoadScene ("Two", LoadSceneMode.Additive);
	}

	public void LoadSceneOne ()
	{
		SceneManager.UnloadScene ("Two");
	}

	public void Save ()
	{
		_syncManager.SaveAndSync ();
	}

	public void SyncConcurrentTest ()
	{
		StartCoroutine (SyncALot ());
	}

	/// <summary>
	/// Never ends on its own. It requests SaveAndSync once per frame, so syncs are started while
	/// earlier ones may still be running. It stops only when the coroutine is stopped or its object
	/// is destroyed or disabled.
	/// </summary>
	private IEnumerator SyncALot ()
	{
		while (true) {
			_syncManager.SaveAndSync ();
			yield return null;
		}
	}

	public void ModifyData ()
	{
		// Range with int arguments excludes the maximum, so Coins becomes 0 to 99999. The Coins
		// setter notifies only if the value actually changed.
		SaveData.Coins = UnityEngine.Random.Range (0, 100000);
	}

	public void ResolveConflict (PlayFabData localData, PlayFabData cloudData, Action<PlayFabSyncResolution> resolution)
	{
		// Every conflict is resolved the same way: cloud data wins and local changes are
		// overwritten.
		resolution (PlayFabSyncResolution.OverwriteLocalAndKeepCloud);
	}

	public void PurchaseProduct (int productNumber)
	{
		// productNumber indexes the manager's Products list; an index outside the list throws.
		_purchaseManager.Purchase (_purchaseManager.Products [productNumber].definition.id);
	}

	public void FetchProfilePicture ()
	{
		// Requests a 100x100 picture. The sprite rect assumes the returned texture is at least
		// that size.
		_playFabManager.FetchProfilePicture (PlayFabManager.Instance.PlayFabId, 100, 100, delegate (PlayFabManager playfabManager, Texture2D texture) {
			profilePicture.sprite = Sprite.Create (texture, new Rect (0, 0, 100, 100), new Vector2 (0, 0));
		}, null);

		_playFabManager.FetchProfileName (PlayFabManager.Instance.PlayFabId, delegate (PlayFabManager p, string name) {
			Debug.Log ("the name fetched: " + name);
		
		}, null);
	}

	public void PrintFriends ()
	{
		_playFabManager.FetchFriendsList ((m_lambda, friends) => {
			foreach (FriendInfo friend in friends) {
			}
		}, null);
	}

	public void PrintInvitableFriends ()
	{
		_facebookManager.FetchInvitableFriendsForCurrentUser ((m_lambda, friends) => {
			foreach (FacebookInvitableFriend friend in friends) {
			}
		}, null);
	}

	public void PrintNews ()
	{
		_playFabManager.FetchNews (10, (m_lambda, newsItems) => {
			foreach (TitleNewsItem news in newsItems) {
			}
		}, null);
	}

	public void PrintTime ()
	{
		_playFabManager.FetchTime ((m_lambda, time) => {
		}, null);
	}

	public void FetchMoreGames ()
	{
		PlayFabMoreGamesManager playFabMoreGamesManager = PlayFabMoreGamesManager.Instance;
		playFabMoreGamesManager.FetchGamesList ((m_lambda, games) => {
			int i = 0;
			foreach (PlayFabMoreGamesEntry game in games) {
				i++;
				// Copies the 1-based position per iteration, so each icon callback sees its own
				// entry. Only the first three games get an icon slot; later icons are fetched and
				// ignored.
				int index = i;
				playFabMoreGamesManager.FetchIcon (game, (m_lambda2, texture) => {
					if(index == 1) {
						icon1.sprite = Sprite.Create(texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0, 0));
					} else if(index == 2) {
						icon2.sprite = Sprite.Create(texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0, 0));
					} else if(index == 3) {
						icon3.sprite = Sprite.Create(texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0, 0));
					}
				}, null);
			}
		}, null);
	}

	public void ShowCustomImageAd ()
	{
		PlayFabAdManager.Instance.FetchImageAd ((m_lambda, imageAd) => {
			Texture2D texture = imageAd.image;
			ad.sprite = Sprite.Create(texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0, 0));
		}, null);
	}

	public void FetchGifts ()
	{
		// The delegate is set before fetching so the gift manager can call the
		// IPlayFabGiftDelegate methods below.
		PlayFabGiftManager.Instance.Delegate = this;
		PlayFabGiftManager.Instance.FetchClaimableGifts ((m_lambda, date, gifts) => {
			foreach (PlayFabGift gift in gifts) {
			}
		}, null);
	}

	#region IPlayFabGiftDelegate
	
	/// <summary>
	/// Reports that no gift was ever claimed, whatever the id.
	/// </summary>
	public bool HasClaimedGift (string giftID)
	{
		return false;
	}
	
	public string GetPlayFabId ()
	{
		return PlayFabManager.Instance.PlayFabId;
	}
	
	public int GetPurchaseCount ()
	{
		return 0;
	}
	
	public DateTime GetFirstLoginDate ()
	{
		// Uses local time now, so the first login always appears to be the current moment.
		return DateTime.Now;
	}

	#endregion

	public void CheckInTest ()
	{
		PlayFabManager.Instance.CheckIn (null, null);
	}

	public void FetchRewardsTest ()
	{
		PlayFabRewardManager.Instance.FetchRedeemableRewards ((rewards) => {
			foreach (PlayFabReward reward in rewards) {
			}
		}, (error) => {
		});
	}

	public void RedeemRewardsTest ()
	{
		// Passes the manager's redeemableRewards field as it stands when this is called.
		PlayFabRewardManager.Instance.RedeemRewards (PlayFabRewardManager.Instance.redeemableRewards, (redeemedRewards) => {
			foreach (PlayFabReward reward in redeemedRewards) {
			}
		}, null);
	}

	public void ShowInterstitialAd ()
	{
		DeltaDNAAdManager.Instance.ShowInterstitialAd ();
	}

	public void ShowRewardedVideoAd ()
	{
		DeltaDNAAdManager.Instance.ShowRewardedVideoAd ();
	}

	public void SendRegularEvent ()
	{
		// Sends fixed sample values through each analytics helper: run start, run end, tutorial
		// start, failure and completion.
		RMAnalyticsHelper.OnRunStarted (new RunStartedData {
			isTutorial = false,
			isTrial = false,
			areaID = "forest_01",
			sliceID = "forest_slice_01",
			characterSetID = "riverriders",
			characterID = "daldedor",
			characterRarity = RarityClass.Common,
			skinID = "default",
			skinRarity = RarityClass.Common,
			sessionTime = 1000,
			coins = 500,
			iapsPurchased = 0,
			rewardedAdsViewed = 0,
			questsAvailable = 2
		});

		RMAnalyticsHelper.OnRunEnded (new RunEndedData {
			isTutorial = false,
			isTrial = false,
			areaID = "forest_01",
			sliceID = "forest_slice_01",
			characterSetID = "riverriders",
			characterID = "daldedor",
			characterRarity = RarityClass.Common,
			skinID = "default",
			skinRarity = RarityClass.Common,
			areasCompleted = 1,
			slicesCompleted = 15,
			continuesUsed = 1,
			stuntsPerformed = 24,
			powerUpsUsed = 1,
			snapshotsTaken = 1,
			isHighScore = true,
			score = 1234,
			distance = 100,
			duration = 1000,
			coinsPickedUp = 85,
			coinsReceived = 85,
			failureReason = FailureReason.MovingObstacle,
			coins = 1090,
			iapsPurchased = 0,
			rewardedAdsViewed = 0,
			hasCoinDoubler = false
		});

		RMAnalyticsHelper.OnTutorialStarted (new TutorialStartedData {
			tutorialID = "tutorial_1"
		});

		RMAnalyticsHelper.OnTutorialFailed (new TutorialFailedData {
			tutorialID = "tutorial_1",
			duration = 500,
			failureReason = FailureReason.RiverEdge
		});

		RMAnalyticsHelper.OnTutorialCompleted (new TutorialCompletedData {
			tutorialID = "tutorial_1",
			duration = 1000
		});

		// Requests upload of queued events after the five calls above.
		DeltaDNAManager.Instance.UploadQueuedEvents ();
	}

	public void PurchaseTest ()
	{
		_purchaseManager.Purchase ("com.lanretor.norrizo.bagofcoins");
	}

	private void OnPurchaseCompleted (PurchaseManager m, Product product, ValidationResult r)
	{
		// Failed or unvalidated purchases return without recording anything. Successful ones
		// always report 100 coins and no discount.
		if (r != ValidationResult.Success) {
			return;
		}

		RMAnalyticsHelper.OnCoinBundlePurchased (new CoinBundlePurchasedData (product) {
			coinsReceived = 100,
			discounted = false
		});
	}
}
