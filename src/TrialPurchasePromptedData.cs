/// <summary>
/// Describes a prompted trial purchase for analytics. The public fields are filled first, then read
/// by GetDDNAEvents, which emits every value, and by GetFBEvents, which emits only characterID.
/// Each call builds a new single-event list, so repeated calls do not share dictionaries.
/// </summary>
public class TrialPurchasePromptedData : AnalyticsData
{
	public string characterSetID;

	public string characterID;

	public RarityClass characterRarity;

	public string skinID;

	public RarityClass skinRarity;

	public int coins;

	public int iapsPurchased;

	public int rewardedAdsViewed;

	/// <summary>
	/// Both rarities are sent via AnalyticsValue and the three ints are sent as they are.
	/// includeLanguageAndLocale is false for this event, matching the other trial events.
	/// </summary>
	public override System.Collections.Generic.List<DDNAEventData> GetDDNAEvents()
	{
		return new System.Collections.Generic.List<DDNAEventData>
		{
			new DDNAEventData
			{
				eventName = "trialPurchasePrompted",
				includeLanguageAndLocale = false,
				eventParameters = new System.Collections.Generic.Dictionary<string, object>
				{
					{
						"characterSetID",
						characterSetID
					},
					{
						"characterID",
						characterID
					},
					{
						"characterRarity",
						characterRarity.AnalyticsValue
					},
					{
						"skinID",
						skinID
					},
					{
						"skinRarity",
						skinRarity.AnalyticsValue
					},
					{
						"coins",
						coins
					},
					{
						"iapsPurchased",
						iapsPurchased
					},
					{
						"rewardedAdsViewed",
						rewardedAdsViewed
					}
				}
			}
		};
	}

	/// <summary>
	/// The FB payload keeps just the character ID, keyed "character_id".
	/// </summary>
	public override System.Collections.Generic.List<FBEventData> GetFBEvents()
	{
		return new System.Collections.Generic.List<FBEventData>
		{
			new FBEventData
			{
				eventName = "trial_purchase_prompted",
				eventParameters = new System.Collections.Generic.Dictionary<string, object>
				{
					{
						"character_id",
						characterID
					}
				}
			}
		};
	}
}
