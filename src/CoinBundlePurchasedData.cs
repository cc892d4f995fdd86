/*
 * Turns a completed coin-bundle in-app purchase into four analytics payloads: a plain DDNA event,
 * a plain FB event, a DDNA transaction event and an FB transaction event. The Unity IAP Product
 * given to the constructor supplies the store-specific product ID, the currency code and the
 * localized price. The caller sets the public fields, and each Get method reads their current
 * values when it builds its new dictionaries.
 */
using System.Collections.Generic;
using EasyMobile;
using UnityEngine;
using UnityEngine.Purchasing;

public class CoinBundlePurchasedData : TransactionAnalyticsData
{
    /// <summary>
    /// Coins this bundle grants. The plain DDNA event sends it as a parameter, and the DDNA
    /// transaction records it as the SOFT currency received.
    /// </summary>
    public int coinsReceived;
    public int coins;
    public int iapsPurchased;
    public int rewardedAdsViewed;
    public ShopItemPurchaseLocation gameLocation;
    /// <summary>
    /// The only field of this class that reaches all four payloads.
    /// </summary>
    public bool discounted;

    public CoinBundlePurchasedData(Product unityProduct) : base(unityProduct)
    {
    }

    public override List<DDNAEventData> GetDDNAEvents()
    {
        var eventData = new DDNAEventData();
        eventData.eventName = "coinBundlePurchased";
        // Clears the language/locale flag, which the evaluation, feedback and review events leave
        // at its default.
        eventData.includeLanguageAndLocale = false;
        eventData.eventParameters = new Dictionary<string, object>
        {
            {"productID", purchasedProduct.definition.storeSpecificId},
            {"coinsReceived", coinsReceived},
            {"coins", coins},
            {"iapsPurchased", iapsPurchased},
            {"rewardedAdsViewed", rewardedAdsViewed},
            {"gameLocation", gameLocation.AnalyticsValue},
            {"discounted", discounted}
        };
        
        return new List<DDNAEventData>{eventData};
    }

    public override List<FBEventData> GetFBEvents()
    {
        var eventData = new FBEventData();
        eventData.eventName = "coin_bundle_purchased";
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
        eventData.transactionName = "Coin Bundle Purchase";
        eventData.productsReceived.AddVirtualCurrency("Coins", "SOFT", coinsReceived);
        // ConvertCurrency turns the decimal localized price into DeltaDNA's integer amount for
        // that currency code, so a USD price of 4.99 becomes 499.
        eventData.productsSpent.SetRealCurrency(currencyCode, DeltaDNA.Product.ConvertCurrency(currencyCode, price));
        // The piggy-bank purchase also lists SOFT coins as received, so productCategory CoinBundle
        // is what tells this transaction apart from that one.
        eventData.eventParameters = new Dictionary<string, object>
        {
            {"productCategory", ProductCategory.CoinBundle.AnalyticsValue},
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
        // FB gets the decimal price cast to float with no minor-unit conversion, so 4.99 stays
        // 4.99.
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
