/*
 * Records a finished quest. DDNA gets its ID, number, duration and coin figures, and FB gets the
 * quest ID alone.
 */
using System.Collections.Generic;

public class QuestCompletedData : AnalyticsData 
{
    public string questID;
    public int questNumber;
    public int duration;
    public int coinsSpent;
    public int coins;

    public override List<DDNAEventData> GetDDNAEvents()
    {
        var eventData = new DDNAEventData();
        eventData.eventName = "questCompleted";
        // All four include flags are cleared, the same set that the quest start and reward events
        // clear.
        eventData.includeVersion = false;
        eventData.includeAccountAge = false;
        eventData.includeCountryAndGender = false;
        eventData.includeLanguageAndLocale = false;
        // duration is sent as a raw int, in whatever unit the caller used.
        eventData.eventParameters = new Dictionary<string, object>
        {
            {"questID", questID},
            {"questNumber", questNumber},
            {"coinsSpent", coinsSpent},
            {"coins", coins},
            {"duration", duration}
        };
        
        return new List<DDNAEventData>{eventData};
    }

    public override List<FBEventData> GetFBEvents()
    {
        var eventData = new FBEventData();
        eventData.eventName = "quest_completed";
        // FB's only parameter is the snake_case quest_id. questNumber, duration and the coin
        // figures are sent only to DDNA.
        eventData.eventParameters = new Dictionary<string, object>
        {
            {"quest_id", questID}
        };
        return new List<FBEventData> {eventData};
    }
}
