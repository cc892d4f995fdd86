/*
 * Records coins added to the piggy bank. DDNA gets the amount and where it came from, and FB gets
 * the saved amount alone.
 */
using System.Collections.Generic;

public class PiggyBankIncreasedData : AnalyticsData
{
    public int coinsSaved;
    public SavingsSource savingsSource;

    public override List<DDNAEventData> GetDDNAEvents()
    {
        var eventData = new DDNAEventData();
        eventData.eventName = "piggyBankIncreased";
        // Clears both the country/gender and language/locale flags. The purchase events clear only
        // language/locale.
        eventData.includeCountryAndGender = false;
        eventData.includeLanguageAndLocale = false;
        eventData.eventParameters = new Dictionary<string, object>
        {
            {"coinsSaved", coinsSaved},
            {"savingsSource", savingsSource.AnalyticsValue}
        };
        return new List<DDNAEventData>{eventData};
    }

    public override List<FBEventData> GetFBEvents()
    {
        var eventData = new FBEventData();
        eventData.eventName = "piggy_bank_increased";
        // coins_saved is the only FB parameter, so savingsSource is sent only to DDNA.
        eventData.eventParameters = new Dictionary<string, object>
        {
            {"coins_saved", coinsSaved}
        };
        return new List<FBEventData> {eventData};
    }
}
