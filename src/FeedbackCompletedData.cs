/*
 * Records a finished feedback flow. DDNA gets an event with the IAP and rewarded-ad counters, and
 * FB gets an event with no parameters.
 */
using System.Collections.Generic;
using EasyMobile;

public class FeedbackCompletedData : AnalyticsData
{
    public int iapsPurchased;
    public int rewardedAdsViewed;
    
    public override List<DDNAEventData> GetDDNAEvents()
    {
        var eventData = new DDNAEventData();
        eventData.eventName = "feedbackCompleted";
        // Only these two counters are sent. The include flags keep their defaults, as in the other
        // evaluation, feedback and review events.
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
        eventData.eventName = "feedback_completed";
        return new List<FBEventData> {eventData};
    }
}
