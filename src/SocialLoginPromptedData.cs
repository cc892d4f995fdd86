/*
 * Reports a shown social login prompt as one DDNA event, with the social media ID, coins, both
 * counters and location, and one FB event with only the social media ID.
 */
using System.Collections.Generic;

public class SocialLoginPromptedData : AnalyticsData {
	#region Public Variables

	public string socialMediaID;
	public SocialLoginLocation gameLocation;
	public int coins;
	public int iapsPurchased;
	public int rewardedAdsViewed;

	#endregion

	#region Public Methods

	public override List<DDNAEventData> GetDDNAEvents() {
		return new List<DDNAEventData> { new DDNAEventData {
				// The keys match SocialLoginDeclinedData exactly; only the event name differs.
				// Language and locale are off.
				eventName = "socialLoginPrompted",
				includeLanguageAndLocale = false,
				eventParameters = new Dictionary<string, object> {
					{ "socialMediaID", socialMediaID },
					{ "coins", coins },
					{ "iapsPurchased", iapsPurchased },
					{ "rewardedAdsViewed", rewardedAdsViewed },
					{ "gameLocation", gameLocation.AnalyticsValue }
				}
			}
		};
	}

	public override List<FBEventData> GetFBEvents() {
		return new List<FBEventData> { new FBEventData {
				eventName = "social_login_prompted",
				eventParameters = new Dictionary<string, object> {
					{ "social_media_id", socialMediaID }
				}
			}
		};
	}

	#endregion

	#region Private Variables

	#endregion

	#region Private Methods

	#endregion
}
