/*
 * Records that an evaluation prompt was shown. iapsPurchased and rewardedAdsViewed go to DDNA, and
 * FB receives only the event name.
 */
using System.Collections.Generic;
using EasyMobile;

public class EvaluationPromptedData : AnalyticsData
{
    public int iapsPurchased;
    public int rewardedAdsViewed;
    
    public override List<DDNAEventData> GetDDNAEvents()
    {
        var eventData = new DDNAEventData();
        eventData.eventName = "evaluationPrompted";
        eventData.eventParameters = new Dictionary<string, object>
        {
            {"iapsPurchased", iapsPurchased},
            {"rewardedAdsViewed", rewardedAdsViewed}
        };
        return new List<DDNAEventData>{eventData};
    }

    public override List<FBEventData> GetFBEvents()
    {
        // eventParameters is never assigned on this FB event, so it carries its name alone.
        var eventData = new FBEventData();
        eventData.eventName = "evaluation_prompted";
        return new List<FBEventData> {eventData};
    }
}
