/*
 * Reports a claimed cross-title reward in two events. DDNA receives "rewardClaimed" with the
 * reward's content and the player's counters, and FB receives "reward_claimed" with only the
 * reward ID.
 */
using System.Collections.Generic;

public class CrossTitleRewardClaimed : AnalyticsData
{
    public string rewardID;
    public string titleID;
    public string contentID;
    public string contentType;
    public int contentQuantity;
    public int coinsReceived;
    public int coins;
    public int iapsPurchased;
    public int rewardedAdsViewed;

    /// <summary>
    /// contentID and contentType are passed through without any check, so a null string stays null
    /// in the dictionary.
    /// </summary>
    public override List<DDNAEventData> GetDDNAEvents()
    {
        var eventData = new DDNAEventData();
        eventData.eventName = "rewardClaimed";
        eventData.includeLanguageAndLocale = false;
        eventData.eventParameters = new Dictionary<string, object>
        {
            {"rewardID", rewardID},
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

    /// <summary>
    /// FB gets a single snake_case parameter, reward_id. The counters and content details are sent
    /// only to DDNA.
    /// </summary>
    public override List<FBEventData> GetFBEvents()
    {
        var eventData = new FBEventData();
        eventData.eventName = "reward_claimed";
        eventData.eventParameters = new Dictionary<string, object>
        {
            {"reward_id", rewardID}
        };
        return new List<FBEventData> {eventData};
    }
}
