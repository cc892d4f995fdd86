/*
 * Reports a skin bought through a store purchase. The constructor passes the Unity product to
 * TransactionAnalyticsData, and each builder here reads its storeSpecificId or metadata, so a null
 * product makes every one of them throw. GetDDNAEvents and GetFBEvents send ordinary skinPurchased
 * events. The two transaction builders turn the product's localized price and ISO currency code
 * into a DDNA transaction and an FB purchase record.
 */
using System.Collections.Generic;

using UnityEngine.Purchasing;

public class SkinPurchasedData : TransactionAnalyticsData {
	#region Public Variables

	public bool isTrial;
	public string characterSetID;
	public string characterID;
	public RarityClass characterRarity;
	public string skinID;
	public RarityClass skinRarity;
	public int coins;
	public int iapsPurchased;
	public int rewardedAdsViewed;
	public ShopItemPurchaseLocation gameLocation;
	public bool discounted;

	#endregion

	#region Public Methods

	/// <summary>
	/// No skin fields are set here; callers assign them after construction and before calling any
	/// builder.
	/// </summary>
	public SkinPurchasedData(Product unityProduct) : base(unityProduct) { }

	public override List<DDNAEventData> GetDDNAEvents() {
		return new List<DDNAEventData> { new DDNAEventData {
				eventName = "skinPurchased",
				includeLanguageAndLocale = false,
				eventParameters = new Dictionary<string, object> {
					{ "isTrial", isTrial },
					{ "productID", purchasedProduct.definition.storeSpecificId },
					{ "characterSetID", characterSetID },
					{ "characterID", characterID },
					{ "characterRarity", characterRarity.AnalyticsValue },
					{ "skinID", skinID },
					{ "skinRarity", skinRarity.AnalyticsValue },
					{ "coins", coins },
					{ "iapsPurchased", iapsPurchased },
					{ "rewardedAdsViewed", rewardedAdsViewed },
					{ "gameLocation", gameLocation.AnalyticsValue },
					{ "discounted", discounted }
				}
			}
		};
	}

	public override List<FBEventData> GetFBEvents() {
		return new List<FBEventData> { new FBEventData {
				eventName = "skin_purchased",
				eventParameters = new Dictionary<string, object> {
					{ "product_id", purchasedProduct.definition.storeSpecificId },
					{ "discounted", discounted }
				}
			}
		};
	}

	/// <summary>
	/// A new DDNATransactionEventData is built on each call, so repeated calls never add the skin
	/// twice to the same productsReceived.
	/// </summary>
	public override DDNATransactionEventData GetDDNATransactionEvent() {
		DDNATransactionEventData ddnaTransactionData = new DDNATransactionEventData(purchasedProduct);

		// The currency code and price both come from the store metadata, so the spent amount is in
		// the player's local currency, not a fixed one.
		string purchaseCurrency = purchasedProduct.metadata.isoCurrencyCode;
		decimal purchasePrice = purchasedProduct.metadata.localizedPrice;

		ddnaTransactionData.transactionName = "Skin Purchase";
		// The skinID is recorded as one item of type "Skin", so each purchase counts exactly one
		// skin.
		ddnaTransactionData.productsReceived.AddItem(skinID, "Skin", 1);
		// ConvertCurrency gets the same ISO code as SetRealCurrency, so the converted amount and
		// its currency always match.
		ddnaTransactionData.productsSpent.SetRealCurrency(purchaseCurrency, DeltaDNA.Product.ConvertCurrency(purchaseCurrency, purchasePrice));

		// These parameters sit beside the product lists. productCategory is fixed to
		// ProductCategory.Skin rather than read from a field.
		ddnaTransactionData.eventParameters = new Dictionary<string, object> {
			{ "productCategory", ProductCategory.Skin.AnalyticsValue },
			{ "gameLocation", gameLocation.AnalyticsValue },
			{ "coins", coins },
			{ "iapsPurchased", iapsPurchased },
			{ "rewardedAdsViewed", rewardedAdsViewed },
			{ "discounted", discounted }
		};

		return ddnaTransactionData;
	}

	public override FBTransactionEventData GetFBTransactionEvent() {
		FBTransactionEventData fbTransactionData = new FBTransactionEventData();
		// The decimal price is cast to float, which keeps about seven significant digits; 4.99m
		// becomes the nearest float to 4.99.
		fbTransactionData.amount = (float)purchasedProduct.metadata.localizedPrice;
		fbTransactionData.currency = purchasedProduct.metadata.isoCurrencyCode;

		fbTransactionData.eventParameters = new Dictionary<string, object> {
			{ "product_id", purchasedProduct.definition.storeSpecificId },
			{ "discounted", discounted }
		};

		return fbTransactionData;
	}

	#endregion

	#region Private Variables

	#endregion

	#region Private Methods

	#endregion
}
