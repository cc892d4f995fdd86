/*
 * Reports a claimed gift in two events. DDNA receives "giftClaimed" with the gift's content and
 * the player's counters, and FB receives "gift_claimed" with only gift_id.
 */
using System.Collections.Generic;

public class GiftClaimedData : AnalyticsData
{
    public string giftID;
    public string contentID;
    public string contentType;
    public int contentQuantity;
    public int coinsReceived;
    public int coins;
    public int iapsPurchased;
    public int rewardedAdsViewed;

    /// <summary>
    /// The parameter layout matches the cross-title reward event, with giftID in place of rewardID.
    /// contentQuantity and coinsReceived are sent as separate numbers.
    /// </summary>
    public override List<DDNAEventData> GetDDNAEvents()
    {
        var eventData = new DDNAEventData();
        eventData.eventName = "giftClaimed";
        eventData.includeLanguageAndLocale = false;
        eventData.eventParameters = new Dictionary<string, object>
        {
            {"giftID", giftID},
            {"contentID", contentID},
            {"contentType", contentType},
            {"contentQuantity", contentQuantity},
            {"coins", coins},
            {"iapsPurchased", iapsPurchased},
            {"rewardedAdsViewed", rewardedAdsViewed},
            {"coinsReceived", coinsReceived}
        };
        
        return new List<DDNAEventData>{eventData};
    }

    public override List<FBEventData> GetFBEvents()
    {
        // FB keeps only the gift ID, under the snake_case key gift_id.
        var eventData = new FBEventData();
        eventData.eventName = "gift_claimed";
        eventData.eventParameters = new Dictionary<string, object>
        {
            {"gift_id", giftID}
        };
        return new List<FBEventData> {eventData};
    }
}
