/// <summary>
/// Records that a trial offer was shown to the player. It builds one DDNA event carrying the full
/// character, skin, coin and purchase context, and one FB event carrying just the character. The
/// fields are plain public state that the caller fills before requesting events, and each call
/// returns a new list.
/// </summary>
public class TrialOfferPromptedData : AnalyticsData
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
	/// Each parameter key matches its field name, and both RarityClass fields are converted through
	/// AnalyticsValue. includeLanguageAndLocale is false, as in every trial event shown here, while
	/// includeAccountAge is left at its default.
	/// </summary>
	public override System.Collections.Generic.List<DDNAEventData> GetDDNAEvents()
	{
		return new System.Collections.Generic.List<DDNAEventData>
		{
			new DDNAEventData
			{
				eventName = "trialOfferPrompted",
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
	/// The FB side drops everything but characterID, stored under "character_id" in the snake_case
	/// style of the FB event names.
	/// </summary>
	public override System.Collections.Generic.List<FBEventData> GetFBEvents()
	{
		return new System.Collections.Generic.List<FBEventData>
		{
			new FBEventData
			{
				eventName = "trial_offer_prompted",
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
