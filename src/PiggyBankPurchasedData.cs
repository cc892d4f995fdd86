/*
 * Turns a piggy-bank in-app purchase into four analytics payloads: a plain DDNA event, a plain FB
 * event, a DDNA transaction event and an FB transaction event. The Unity IAP Product from the
 * constructor provides the store-specific ID, the currency code and the localized price. The
 * caller sets the public fields, and they are read each time a Get method builds its dictionaries.
 */
using System.Collections.Generic;
using EasyMobile;
using UnityEngine;
using UnityEngine.Purchasing;

public class PiggyBankPurchasedData : TransactionAnalyticsData
{
    /// <summary>
    /// Coins granted by the purchase. The plain DDNA event reports it, and the DDNA transaction
    /// records it as the SOFT currency received.
    /// </summary>
    public int coinsReceived;
    public int coins;
    public int iapsPurchased;
    public int rewardedAdsViewed;
    public ShopItemPurchaseLocation gameLocation;
    public bool discounted;

    /// <summary>
    /// Only forwards the product to the base class. The counters and flags keep their default 0 or
    /// false until the caller sets them.
    /// </summary>
    public PiggyBankPurchasedData(Product unityProduct) : base(unityProduct)
    {
    }

    public override List<DDNAEventData> GetDDNAEvents()
    {
        var eventData = new DDNAEventData();
        eventData.eventName = "piggyBankPurchased";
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
        eventData.eventName = "piggy_bank_purchased";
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
        eventData.transactionName = "Piggy Bank Purchase";
        // Recorded as SOFT virtual currency, exactly like a coin bundle, so the productCategory
        // below is what tells the two apart.
        eventData.productsReceived.AddVirtualCurrency("Coins", "SOFT", coinsReceived);
        // ConvertCurrency turns the decimal price into DeltaDNA's integer amount for the currency,
        // so 2.99 USD becomes 299.
        eventData.productsSpent.SetRealCurrency(currencyCode, DeltaDNA.Product.ConvertCurrency(currencyCode, price));
        eventData.eventParameters = new Dictionary<string, object>
        {
            {"productCategory", ProductCategory.PiggyBank.AnalyticsValue},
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
        // FB receives the same price as a float with no minor-unit conversion, plus product_id and
        // discounted.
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
