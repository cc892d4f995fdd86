/*
 * Reports a gachapon pull paid for in coins. The DDNA event carries the character and skin
 * obtained with their rarities, the duplicate flag, coins received and spent, the counters and the
 * location. FB gets only the character and skin IDs. The class derives from AnalyticsData rather
 * than TransactionAnalyticsData, so no transaction event is built here, and coinsSpent is sent
 * only as a plain parameter.
 */
using System.Collections.Generic;
using UnityEngine;

public class GachaponPurchasedData : AnalyticsData
{
    public string characterSetID;
    public string characterID;
    /// <summary>
    /// The two rarities and gameLocation are sent as their AnalyticsValue, not as the objects
    /// themselves.
    /// </summary>
    public RarityClass characterRarity;
    public string skinID;
    public RarityClass skinRarity;
    public bool isDuplicate;
    public int coinsReceived;
    public int coinsSpent;
    public int coins;
    public int iapsPurchased;
    public int rewardedAdsViewed;
    public bool discounted;
    public GachaponPurchaseLocation gameLocation;

    public override List<DDNAEventData> GetDDNAEvents()
    {
        var eventData = new DDNAEventData();
        eventData.eventName = "gachaponPurchased";
        eventData.includeLanguageAndLocale = false;
        eventData.eventParameters = new Dictionary<string, object>
        {
            {"characterSetID", characterSetID},
            {"characterID", characterID},
            {"characterRarity", characterRarity.AnalyticsValue},
            {"skinID", skinID},
            {"skinRarity", skinRarity.AnalyticsValue},
            {"isDuplicate", isDuplicate},
            {"coinsReceived", coinsReceived},
            {"coinsSpent", coinsSpent},
            {"coins", coins},
            {"iapsPurchased", iapsPurchased},
            {"rewardedAdsViewed", rewardedAdsViewed},
            {"discounted", discounted},
            {"gameLocation", gameLocation.AnalyticsValue}
        };
        
        return new List<DDNAEventData>{eventData};
    }

    public override List<FBEventData> GetFBEvents()
    {
        // FB uses the snake_case keys character_id and skin_id. Rarity, duplicate status and coin
        // figures are not sent to FB.
        var eventData = new FBEventData();
        eventData.eventName = "gachapon_purchased";
        eventData.eventParameters = new Dictionary<string, object>
        {
            {"character_id", characterID},
            {"skin_id", skinID}
        };
        return new List<FBEventData> {eventData};
    }
}
