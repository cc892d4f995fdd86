/*
 * Reports a declined social login as one DDNA event, with the social media ID, coins, both
 * counters and location, and one FB event with only the social media ID.
 */
using System.Collections.Generic;

public class SocialLoginDeclinedData : AnalyticsData {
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
				// These are the keys of SocialLoginPromptedData with no coinsReceived. Language
				// and locale are off, and the other include flags keep their DDNAEventData values.
				eventName = "socialLoginDeclined",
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
				eventName = "social_login_declined",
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
