/*
 * Records a started quest. DDNA gets its ID and number, and FB gets only the ID.
 */
using System.Collections.Generic;

public class QuestStartedData : AnalyticsData 
{
    public string questID;
    public int questNumber;

    public override List<DDNAEventData> GetDDNAEvents()
    {
        var eventData = new DDNAEventData();
        eventData.eventName = "questStarted";
        // The four include flags are cleared, as in the completed and reward-claimed events.
        eventData.includeVersion = false;
        eventData.includeAccountAge = false;
        eventData.includeCountryAndGender = false;
        eventData.includeLanguageAndLocale = false;
        // questID and questNumber are the only parameters. questNumber is sent to DDNA but not to
        // FB.
        eventData.eventParameters = new Dictionary<string, object>
        {
            {"questID", questID},
            {"questNumber", questNumber}
        };
        
        return new List<DDNAEventData>{eventData};
    }

    public override List<FBEventData> GetFBEvents()
    {
        var eventData = new FBEventData();
        eventData.eventName = "quest_started";
        eventData.eventParameters = new Dictionary<string, object>
        {
            {"quest_id", questID}
        };
        return new List<FBEventData> {eventData};
    }
}
