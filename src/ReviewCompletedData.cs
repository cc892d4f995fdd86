/*
 * Records a completed review. DDNA gets an event with the IAP and rewarded-ad counters, and FB
 * gets an event made of its name alone.
 */
using System.Collections.Generic;
using EasyMobile;

public class ReviewCompletedData : AnalyticsData
{
    public int iapsPurchased;
    public int rewardedAdsViewed;
    
    public override List<DDNAEventData> GetDDNAEvents()
    {
        var eventData = new DDNAEventData();
        eventData.eventName = "reviewCompleted";
        // As in the evaluation and feedback events, no include flag is changed here.
        eventData.eventParameters = new Dictionary<string, object>
        {
            {"iapsPurchased", iapsPurchased},
            {"rewardedAdsViewed", rewardedAdsViewed}
        };
        return new List<DDNAEventData>{eventData};
    }

    public override List<FBEventData> GetFBEvents()
    {
        var eventData = new FBEventData();
        eventData.eventName = "review_completed";
        return new List<FBEventData> {eventData};
    }
}
