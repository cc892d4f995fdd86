/// <summary>
/// Turns an accepted trial offer into two analytics payloads: a DDNA event carrying every field,
/// and an FB event carrying only the character ID. Callers set the public fields first, because
/// both Get methods read them when called and build a fresh list on every call.
/// </summary>
public class TrialOfferAcceptedData : AnalyticsData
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
	/// The DDNA keys are camelCase copies of the field names, and the two rarities are sent as
	/// their AnalyticsValue rather than as RarityClass objects. Only includeLanguageAndLocale is
	/// switched off, so the other include flags keep DDNAEventData's defaults.
	/// </summary>
	public override System.Collections.Generic.List<DDNAEventData> GetDDNAEvents()
	{
		return new System.Collections.Generic.List<DDNAEventData>
		{
			new DDNAEventData
			{
				eventName = "trialOfferAccepted",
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
	/// The FB event uses a snake_case name and the key "character_id", unlike the DDNA event.
	/// Rename both events together so they stay matched.
	/// </summary>
	public override System.Collections.Generic.List<FBEventData> GetFBEvents()
	{
		return new System.Collections.Generic.List<FBEventData>
		{
			new FBEventData
			{
				eventName = "trial_offer_accepted",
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
