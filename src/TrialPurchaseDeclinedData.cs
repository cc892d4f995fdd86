/// <summary>
/// Logs a declined trial purchase, as distinct from a declined trial offer. GetDDNAEvents sends the
/// character, skin, rarity, coin, IAP and ad counts, while GetFBEvents sends only the character ID.
/// The fields are read when each method runs, so they must be populated first.
/// </summary>
public class TrialPurchaseDeclinedData : AnalyticsData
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
	/// The payload matches the other trial events key for key, and only the event name changes.
	/// Rarities pass through AnalyticsValue, and includeLanguageAndLocale is disabled.
	/// </summary>
	public override System.Collections.Generic.List<DDNAEventData> GetDDNAEvents()
	{
		return new System.Collections.Generic.List<DDNAEventData>
		{
			new DDNAEventData
			{
				eventName = "trialPurchaseDeclined",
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
	/// Only characterID reaches the FB payload, under "character_id", and the event name is the
	/// snake_case form of the DDNA one.
	/// </summary>
	public override System.Collections.Generic.List<FBEventData> GetFBEvents()
	{
		return new System.Collections.Generic.List<FBEventData>
		{
			new FBEventData
			{
				eventName = "trial_purchase_declined",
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
