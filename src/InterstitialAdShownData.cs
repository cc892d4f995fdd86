/*
 * Records that an interstitial ad was shown. DDNA gets the ad's game location, and FB gets only
 * the event name.
 */
using System.Collections.Generic;
using EasyMobile;

public class InterstitialAdShownData : AnalyticsData
{
    public InterstitialAdLocation gameLocation;
    
    public override List<DDNAEventData> GetDDNAEvents()
    {
        var eventData = new DDNAEventData();
        eventData.eventName = "interstitialAdShown";
        eventData.includeLanguageAndLocale = false;
        // The location is sent as its AnalyticsValue. The FB event below leaves it out and carries
        // no parameters.
        eventData.eventParameters = new Dictionary<string, object>
        {
            {"gameLocation", gameLocation.AnalyticsValue}
        };
        return new List<DDNAEventData>{eventData};
    }

    public override List<FBEventData> GetFBEvents()
    {
        var eventData = new FBEventData();
        eventData.eventName = "interstitial_ad_shown";
        return new List<FBEventData> {eventData};
    }
}
