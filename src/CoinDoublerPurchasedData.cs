/*
 * Turns a coin-doubler in-app purchase into four analytics payloads: a plain DDNA event, a plain
 * FB event, a DDNA transaction event and an FB transaction event. The Unity IAP Product passed to
 * the constructor supplies the product details. The caller sets the public counters and flags, and
 * the Get methods read them.
 */
using System.Collections.Generic;
using EasyMobile;
using UnityEngine;
using UnityEngine.Purchasing;

public class CoinDoublerPurchasedData : TransactionAnalyticsData
{
    /// <summary>
    /// This class has no coinsReceived field. The doubler grants no coins of its own, so coins is
    /// sent only as a plain parameter.
    /// </summary>
    public int coins;
    public int iapsPurchased;
    public int rewardedAdsViewed;
    public ShopItemPurchaseLocation gameLocation;
    public bool discounted;

    public CoinDoublerPurchasedData(Product unityProduct) : base(unityProduct)
    {
    }

    public override List<DDNAEventData> GetDDNAEvents()
    {
        var eventData = new DDNAEventData();
        eventData.eventName = "coinDoublerPurchased";
        eventData.includeLanguageAndLocale = false;
        eventData.eventParameters = new Dictionary<string, object>
        {
            {"productID", purchasedProduct.definition.storeSpecificId},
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
        eventData.eventName = "coin_doubler_purchased";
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
        eventData.transactionName = "Coin Doubler Purchase";
        // The doubler is recorded as one item named "Coin Doubler" of type "Permanent Bonus", not
        // as virtual currency.
        eventData.productsReceived.AddItem("Coin Doubler", "Permanent Bonus", 1);
        // As with the other purchases, the decimal price becomes the integer amount that
        // ConvertCurrency returns for currencyCode.
        eventData.productsSpent.SetRealCurrency(currencyCode, DeltaDNA.Product.ConvertCurrency(currencyCode, price));
        // Tagged with ProductCategory.Bonus. The rest of the parameter set matches the coin-bundle
        // and piggy-bank transactions.
        eventData.eventParameters = new Dictionary<string, object>
        {
            {"productCategory", ProductCategory.Bonus.AnalyticsValue},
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
        // FB receives the price as a float in the store currency, with only product_id and
        // discounted as extra parameters.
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
