/*
 * Records that the player declined to give feedback. DDNA gets the IAP and rewarded-ad counters,
 * and FB gets only the event name.
 */
using System.Collections.Generic;
using EasyMobile;

public class FeedbackDeclinedData : AnalyticsData
{
    public int iapsPurchased;
    public int rewardedAdsViewed;
    
    public override List<DDNAEventData> GetDDNAEvents()
    {
        var eventData = new DDNAEventData();
        eventData.eventName = "feedbackDeclined";
        eventData.eventParameters = new Dictionary<string, object>
        {
            {"iapsPurchased", iapsPurchased},
            {"rewardedAdsViewed", rewardedAdsViewed}
        };
        return new List<DDNAEventData>{eventData};
    }

    public override List<FBEventData> GetFBEvents()
    {
        // eventParameters is never set on this FB event, so nothing beyond the name is sent.
        var eventData = new FBEventData();
        eventData.eventName = "feedback_declined";
        return new List<FBEventData> {eventData};
    }
}
