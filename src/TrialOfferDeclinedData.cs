/// <summary>
/// Reports a declined trial offer with the same eight fields as the accepted and prompted offer
/// events. GetDDNAEvents sends all of them, while GetFBEvents sends only characterID. Both methods
/// read the public fields at call time, so those fields must be set before either is called.
/// </summary>
public class TrialOfferDeclinedData : AnalyticsData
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
	/// characterRarity and skinRarity go out through AnalyticsValue, and the coin and counter ints
	/// are sent unchanged. The event name differs from the other trial events only in its suffix,
	/// and includeLanguageAndLocale is turned off.
	/// </summary>
	public override System.Collections.Generic.List<DDNAEventData> GetDDNAEvents()
	{
		return new System.Collections.Generic.List<DDNAEventData>
		{
			new DDNAEventData
			{
				eventName = "trialOfferDeclined",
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
	/// Only the character ID survives into the FB payload, under the snake_case key "character_id".
	/// </summary>
	public override System.Collections.Generic.List<FBEventData> GetFBEvents()
	{
		return new System.Collections.Generic.List<FBEventData>
		{
			new FBEventData
			{
				eventName = "trial_offer_declined",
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
