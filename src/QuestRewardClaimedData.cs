/*
 * Records a claimed quest reward. DDNA gets the quest ID and number along with coinsReceived and
 * coins, and FB gets only quest_id.
 */
using System.Collections.Generic;

public class QuestRewardClaimedData : AnalyticsData 
{
    public string questID;
    public int questNumber;
    public int coinsReceived;
    public int coins;

    public override List<DDNAEventData> GetDDNAEvents()
    {
        var eventData = new DDNAEventData();
        eventData.eventName = "questRewardClaimed";
        // Version, account age, country/gender and language/locale are all switched off, as in the
        // other quest events.
        eventData.includeVersion = false;
        eventData.includeAccountAge = false;
        eventData.includeCountryAndGender = false;
        eventData.includeLanguageAndLocale = false;
        // coinsReceived and coins are separate parameters, and nothing here adds one to the other.
        eventData.eventParameters = new Dictionary<string, object>
        {
            {"questID", questID},
            {"questNumber", questNumber},
            {"coinsReceived", coinsReceived},
            {"coins", coins}
        };
        
        return new List<DDNAEventData>{eventData};
    }

    public override List<FBEventData> GetFBEvents()
    {
        var eventData = new FBEventData();
        eventData.eventName = "quest_reward_claimed";
        // FB receives only quest_id, so the coin figures are sent only to DDNA.
        eventData.eventParameters = new Dictionary<string, object>
        {
            {"quest_id", questID}
        };
        return new List<FBEventData> {eventData};
    }
}
