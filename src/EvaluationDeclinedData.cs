/*
 * Reports that the player declined an evaluation prompt. DDNA gets an event with the two
 * engagement counters, and FB gets an event with only its name.
 */
using System.Collections.Generic;
using EasyMobile;

public class EvaluationDeclinedData : AnalyticsData
{
    public int iapsPurchased;
    public int rewardedAdsViewed;
    
    public override List<DDNAEventData> GetDDNAEvents()
    {
        var eventData = new DDNAEventData();
        eventData.eventName = "evaluationDeclined";
        // No include flag is changed, so this DDNA event keeps the defaults of DDNAEventData.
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
        eventData.eventName = "evaluation_declined";
        return new List<FBEventData> {eventData};
    }
}
