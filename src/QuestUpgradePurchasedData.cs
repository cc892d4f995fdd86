/*
 * Records a quest upgrade bought with coins. DDNA gets the level, the coins spent, the discount
 * flag and coins, and FB gets only upgrade_level. The class derives from AnalyticsData, so no
 * transaction event is built.
 */
using System.Collections.Generic;

public class QuestUpgradePurchasedData : AnalyticsData
{
    public int upgradeLevel;
    public int coinsSpent;
    public int coins;
    public bool discounted;

    public override List<DDNAEventData> GetDDNAEvents()
    {
        var eventData = new DDNAEventData();
        eventData.eventName = "questUpgradePurchased";
        // Only the country/gender and language/locale flags are cleared. Version and account age
        // keep their defaults, unlike in the quest start, completion and reward events.
        eventData.includeCountryAndGender = false;
        eventData.includeLanguageAndLocale = false;
        eventData.eventParameters = new Dictionary<string, object>
        {
            {"upgradeLevel", upgradeLevel},
            {"coinsSpent", coinsSpent},
            {"discounted", discounted},
            {"coins", coins}
        };
        
        return new List<DDNAEventData>{eventData};
    }

    public override List<FBEventData> GetFBEvents()
    {
        var eventData = new FBEventData();
        eventData.eventName = "quest_upgrade_purchased";
        eventData.eventParameters = new Dictionary<string, object>
        {
            {"upgrade_level", upgradeLevel}
        };
        return new List<FBEventData> {eventData};
    }
}
