/*
 * Turns a promo-bundle in-app purchase into four analytics payloads: a plain DDNA event, a plain
 * FB event, a DDNA transaction event and an FB transaction event. One bundle can grant characters,
 * skins and coins together. The caller fills the ID lists and counters after construction. The
 * plain DDNA event reports only the sizes of the lists, while the DDNA transaction lists each ID
 * as a received item.
 */
using System.Collections.Generic;
using EasyMobile;
using UnityEngine;
using UnityEngine.Purchasing;

public class PromoBundlePurchasedData : TransactionAnalyticsData
{
    /// <summary>
    /// Both lists start empty rather than null, so the counts and loops below still work when the
    /// caller adds nothing.
    /// </summary>
    public List<string> characterIDs = new List<string>();
    public List<string> skinIDs = new List<string>();
    public int coinsReceived;
    public int coins;
    public int iapsPurchased;
    public int rewardedAdsViewed;
    public ShopItemPurchaseLocation gameLocation;
    public bool discounted;
    /// <summary>
    /// Sent only in the plain DDNA event. Neither the transactions nor FB carry it.
    /// </summary>
    public int timeRemaining;

    public PromoBundlePurchasedData(Product unityProduct) : base(unityProduct)
    {
    }

    public override List<DDNAEventData> GetDDNAEvents()
    {
        var eventData = new DDNAEventData();
        eventData.eventName = "promoBundlePurchased";
        eventData.includeLanguageAndLocale = false;
        // Characters and skins are sent as counts, so two character IDs and no skins give
        // characters 2 and skins 0. The IDs themselves appear only in the transaction.
        eventData.eventParameters = new Dictionary<string, object>
        {
            {"productID", purchasedProduct.definition.storeSpecificId},
            {"characters", characterIDs.Count},
            {"skins", skinIDs.Count},
            {"coinsReceived", coinsReceived},
            {"coins", coins},
            {"iapsPurchased", iapsPurchased},
            {"rewardedAdsViewed", rewardedAdsViewed},
            {"gameLocation", gameLocation.AnalyticsValue},
            {"discounted", discounted},
            {"timeRemaining", timeRemaining}
        };
        
        return new List<DDNAEventData>{eventData};
    }

    public override List<FBEventData> GetFBEvents()
    {
        var eventData = new FBEventData();
        eventData.eventName = "promo_bundle_purchased";
        eventData.eventParameters = new Dictionary<string, object>
        {
            {"product_id", purchasedProduct.definition.storeSpecificId},
            {"discounted", discounted}
        };
        return new List<FBEventData> {eventData};
    }

    public override DDNATransactionEventData GetDDNATransactionEvent()
    {
        var eventData = new DDNATransactionEventData(purchasedProduct);
        var currencyCode = purchasedProduct.metadata.isoCurrencyCode;
        var price = purchasedProduct.metadata.localizedPrice;
        eventData.transactionName = "Promo Bundle Purchase";
        // One AddItem call with quantity 1 is made per character ID. An ID that appears twice in
        // the list is passed twice, not merged.
        foreach(var characterID in characterIDs)
        {
        	eventData.productsReceived.AddItem(characterID, "Character", 1);
        }
        // Skins are handled the same way, each tagged "Skin" so the transaction separates them
        // from characters.
        foreach(var skinID in skinIDs)
        {
        	eventData.productsReceived.AddItem(skinID, "Skin", 1);
        }
        // AddVirtualCurrency is called after the items, even when coinsReceived is 0.
        eventData.productsReceived.AddVirtualCurrency("Coins", "SOFT", coinsReceived);
        // The price goes through ConvertCurrency into DeltaDNA's integer amount, so 9.99 USD
        // becomes 999.
        eventData.productsSpent.SetRealCurrency(currencyCode, DeltaDNA.Product.ConvertCurrency(currencyCode, price));
        eventData.eventParameters = new Dictionary<string, object>
        {
            {"productCategory", ProductCategory.PromoBundle.AnalyticsValue},
            {"gameLocation", gameLocation.AnalyticsValue},
            {"coins", coins},
            {"iapsPurchased", iapsPurchased},
            {"rewardedAdsViewed", rewardedAdsViewed},
            {"discounted", discounted}
        };
        return eventData;
    }

    public override FBTransactionEventData GetFBTransactionEvent()
    {
        // FB sees neither the items nor the coins. It gets only the float price, the currency,
        // product_id and discounted.
        return new FBTransactionEventData
        {
            amount = (float) purchasedProduct.metadata.localizedPrice,
            currency = purchasedProduct.metadata.isoCurrencyCode,
            eventParameters = new Dictionary<string, object>
            {
                {"product_id", purchasedProduct.definition.storeSpecificId},
                {"discounted", discounted}
            }
        };
    }
}
