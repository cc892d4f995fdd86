using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using Characters;
using Lanretor.PlayFab;
using Lanretor.UI;
using Lanretor.Util;
using NorriZo;

namespace Lanretor.Monetization
{
	/// <summary>
	/// Grants what a bought product gives, as PurchaseManager reports it: coin packs and promo
	/// bundles of inAppList, the coin doubler, the piggy bank, and characters, skins and bundles of
	/// characterInappList. Records the purchase for analytics and saves. A failed purchase shows
	/// the purchase-failed frame.
	/// </summary>
	[AddComponentMenu("Lanretor/Managers/Purchase Receiver")]
	public class PurchaseReceiver : SingletonBehaviour<PurchaseReceiver>
	{
		public InAppList inAppList;
		public CharacterInappList characterInappList;

		/// <summary>
		/// Plays the coin burst of a bought coin pack; set by the shop row that started the
		/// purchase. Without it the burst starts at spawnPosition.
		/// </summary>
		public Action<double> coinBurstCallback;

		/// <summary>
		/// Where the reward effects of the next purchase start.
		/// </summary>
		public Vector3 spawnPosition;

		public void GrantPurchase(Product product)
		{
			string productId = product.definition.id;
			PlayerDataManager playerData = PlayerDataManager.Instance;
			playerData.SaveData.PlayerInfo.InAppsBought++;

			InAppData data;
			CharacterSkinItem skinItem;
			if (inAppList.coinMultInApp != null && inAppList.coinMultInApp.productID == productId)
			{
				GrantCoinDoubler(product);
			}
			else if (inAppList.piggyBankInApp != null && inAppList.piggyBankInApp.productID == productId)
			{
				GrantPiggyBank(product);
			}
			else if ((data = inAppList.GetInAppDataForProductId(productId)) != null)
			{
				GrantCoins(product, data);
			}
			else if ((data = inAppList.GetPromoBundleInAppDataForProductId(productId)) != null)
			{
				GrantPromoBundle(product, data);
			}
			else if ((skinItem = characterInappList.GetCharacterDataForProductId(productId)) != null)
			{
				GrantCharacterSkin(product, skinItem);
			}
			else
			{
				Debug.LogWarning("Purchased product " + productId + " grants nothing");
			}

			playerData.Save();
		}

		/// <summary>
		/// A cancelled purchase is quiet; any other failure is shown.
		/// </summary>
		public void PurchaseFailed(string productId, PurchaseFailureReason reason)
		{
			if (reason == PurchaseFailureReason.UserCancelled || RMFrameManager.Instance == null)
			{
				return;
			}
			RMFrameManager.Instance.ShowPurchaseFailed(Localizer.GetText("prompts.purchase.failed"));
		}

		void GrantCoins(Product product, InAppData data)
		{
			AddCoinsWithBurst(data.quantity, coinBurstCallback);

			RMAnalyticsHelper.OnCoinBundlePurchased(new CoinBundlePurchasedData(product)
			{
				coinsReceived = data.quantity,
				coins = (int)PlayerDataManager.Instance.GetCoins(),
				iapsPurchased = PlayerDataManager.Instance.GetInAppsBoughtQuantity(),
				rewardedAdsViewed = PlayerDataManager.Instance.GetRewardedAdsViewCount(),
				gameLocation = GameDataManager.Instance.shopAccessLocation,
				discounted = false
			});
		}

		void GrantCoinDoubler(Product product)
		{
			PlayerDataManager.Instance.SaveData.PlayerInfo.Resources.CoinMult = true;

			RMAnalyticsHelper.OnCoinDoublerPurchased(new CoinDoublerPurchasedData(product)
			{
				coins = (int)PlayerDataManager.Instance.GetCoins(),
				iapsPurchased = PlayerDataManager.Instance.GetInAppsBoughtQuantity(),
				rewardedAdsViewed = PlayerDataManager.Instance.GetRewardedAdsViewCount(),
				gameLocation = GameDataManager.Instance.shopAccessLocation,
				discounted = false
			});
		}

		/// <summary>
		/// The open piggy bank frame breaks the jar and pays its coins out at the end of its
		/// animation; with the frame closed they are paid out at once.
		/// </summary>
		void GrantPiggyBank(Product product)
		{
			int pigCoins = (int)PlayerDataManager.Instance.GetPigCoins();

			PiggyBankFrame piggyBankFrame = FindObjectOfType<PiggyBankFrame>();
			if (piggyBankFrame != null)
			{
				piggyBankFrame.AnimatePurchase();
			}
			else
			{
				AddCoinsWithBurst(pigCoins, null);
				PlayerDataManager.Instance.ConsumePigCoins();
			}

			RMAnalyticsHelper.OnPiggyBankPurchased(new PiggyBankPurchasedData(product)
			{
				coinsReceived = pigCoins,
				coins = (int)PlayerDataManager.Instance.GetCoins(),
				iapsPurchased = PlayerDataManager.Instance.GetInAppsBoughtQuantity(),
				rewardedAdsViewed = PlayerDataManager.Instance.GetRewardedAdsViewCount(),
				gameLocation = GameDataManager.Instance.shopAccessLocation,
				discounted = false
			});
		}

		/// <summary>
		/// A skin keyed "default" is the character, one keyed "bundle" is the character with the
		/// skins of its CharacterBundleData, any other is that skin.
		/// </summary>
		void GrantCharacterSkin(Product product, CharacterSkinItem item)
		{
			ShopItemPurchaseLocation location = GameDataManager.Instance.shopAccessLocation;
			if (item.skinKey == "bundle")
			{
				UnlockCharacter(item.characterKey, UnlockMethod.TrialEndPackPurchase);
				List<string> skinIDs = new List<string>();
				CharacterBundleData bundle = characterInappList.GetCharacterBundleData(item);
				if (bundle != null)
				{
					foreach (CharacterSkinItem skin in bundle.bundleSkins)
					{
						UnlockSkin(skin.characterKey, skin.skinKey, UnlockMethod.TrialEndPackPurchase);
						skinIDs.Add(skin.skinKey);
					}
				}
				RMAnalyticsHelper.OnCharacterPackPurchased(item.characterKey, skinIDs, location, false, product);
			}
			else if (item.skinKey == "default")
			{
				UnlockCharacter(item.characterKey, UnlockMethod.SinglePurchase);
				RMAnalyticsHelper.OnCharacterPurchased(item.characterKey, location, false, product);
			}
			else
			{
				UnlockSkin(item.characterKey, item.skinKey, UnlockMethod.SinglePurchase);
				RMAnalyticsHelper.OnSkinPurchased(item.characterKey, item.skinKey, location, false, product);
			}
		}

		/// <summary>
		/// Grants the contents of the bundle's promo item: "coins", "premium", "character"
		/// (content id: character key), "skin" (content id: "characterKey.skinKey") and "gachapon"
		/// (capsules queued in GachaManager; the reward frame then offers to open them). A bundle the
		/// promo data does not know gives its configured quantity of coins. The purchase is recorded
		/// with the promo set offering it.
		/// </summary>
		void GrantPromoBundle(Product product, InAppData data)
		{
			PromoBundlePurchasedData analytics = new PromoBundlePurchasedData(product);
			PlayFabPromoManager promoManager = PlayFabPromoManager.Instance;
			PlayFabPromoItem promoItem = null;
			if (promoManager == null || !promoManager.availablePromoItemsDict.TryGetValue(data.productID, out promoItem))
			{
				AddCoinsWithBurst(data.quantity, null);
				analytics.coinsReceived = data.quantity;
			}
			else
			{
				foreach (PlayFabGameContent content in promoItem.contents)
				{
					GrantPromoContent(content, analytics);
				}

				foreach (PlayFabPromoItemSet set in promoManager.promoItemSets)
				{
					if (set.activeItems.Contains(data.productID))
					{
						analytics.timeRemaining = Math.Max(0, (int)(set.endDate - DateTime.Now).TotalSeconds);
						if (RMPromoManager.Instance != null)
						{
							RMPromoManager.Instance.PurchasePromoItem(set.setID, data.productID, DateTime.Now);
						}
						break;
					}
				}
			}

			analytics.coins = (int)PlayerDataManager.Instance.GetCoins();
			analytics.iapsPurchased = PlayerDataManager.Instance.GetInAppsBoughtQuantity();
			analytics.rewardedAdsViewed = PlayerDataManager.Instance.GetRewardedAdsViewCount();
			analytics.gameLocation = GameDataManager.Instance.shopAccessLocation;
			analytics.discounted = false;
			RMAnalyticsHelper.OnPromoBundlePurchased(analytics);
		}

		void GrantPromoContent(PlayFabGameContent content, PromoBundlePurchasedData analytics)
		{
			switch (content.type)
			{
				case "coins":
					AddCoinsWithBurst(content.quantity, null);
					analytics.coinsReceived += content.quantity;
					break;
				case "premium":
					PlayerDataManager.Instance.AddPremium(content.quantity);
					break;
				case "character":
					UnlockCharacter(content.contentID, UnlockMethod.PromoBundlePurchase);
					analytics.characterIDs.Add(content.contentID);
					break;
				case "skin":
					string[] keys = content.contentID.Split('.');
					UnlockSkin(keys[0], keys[keys.Length - 1], UnlockMethod.PromoBundlePurchase);
					analytics.skinIDs.Add(keys[keys.Length - 1]);
					break;
				case "gachapon":
					GachaManager.Instance.RandomizeRarity(content.quantity);
					RMFrameManager.Instance.ShowGachaponRewardFrame();
					break;
				default:
					Debug.LogWarning("Promo content type " + content.type + " grants nothing");
					break;
			}
		}

		/// <summary>
		/// The coin bar counts up from the coins before the gain while the burst flies to it.
		/// </summary>
		void AddCoinsWithBurst(int coins, Action<double> burst)
		{
			if (GameManager.Instance != null)
			{
				GameManager.Instance.coinsBeforeGain = (int)PlayerDataManager.Instance.GetCoins();
			}

			CoinBurstSpawner spawner = CoinBurstSpawner.Instance;
			PlayerDataManager.Instance.AddCoins(coins, spawner != null ? spawner.coinBurstDuration : 0f);
			if (burst != null)
			{
				burst(coins);
			}
			else if (spawner != null)
			{
				spawner.SpawnCoinBurst(spawnPosition, coins);
			}
		}

		void UnlockCharacter(string characterKey, UnlockMethod method)
		{
			if (PlayerDataManager.Instance.UnlockCharacter(characterKey))
			{
				RMAnalyticsHelper.OnCharacterUnlocked(characterKey, method);
			}
		}

		void UnlockSkin(string characterKey, string skinKey, UnlockMethod method)
		{
			if (PlayerDataManager.Instance.UnlockCharacterSkin(characterKey, skinKey))
			{
				RMAnalyticsHelper.OnSkinUnlocked(characterKey, skinKey, method);
			}
		}
	}
}
