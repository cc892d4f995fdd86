/*
 * Records that a feedback prompt was shown. DDNA gets the IAP and rewarded-ad counters, and FB
 * gets an event with only its name.
 */
using System.Collections.Generic;
using EasyMobile;

public class FeedbackPromptedData : AnalyticsData
{
    public int iapsPurchased;
    public int rewardedAdsViewed;
    
    public override List<DDNAEventData> GetDDNAEvents()
    {
        // Each call builds a new event and wraps it in a one-element list, as every GetDDNAEvents
        // in this set does.
        var eventData = new DDNAEventData();
        eventData.eventName = "feedbackPrompted";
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
        eventData.eventName = "feedback_prompted";
        return new List<FBEventData> {eventData};
    }
}
