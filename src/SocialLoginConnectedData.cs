/*
 * Reports a connected social login as one DDNA event, with the social media ID, coins, both
 * counters, the location and coinsReceived, and one FB event with only the social media ID.
 */
using System.Collections.Generic;

public class SocialLoginConnectedData : AnalyticsData {
	#region Public Variables

	public string socialMediaID;
	public SocialLoginLocation gameLocation;
	public int coinsReceived;
	public int coins;
	public int iapsPurchased;
	public int rewardedAdsViewed;

	#endregion

	#region Public Methods

	public override List<DDNAEventData> GetDDNAEvents() {
		return new List<DDNAEventData> { new DDNAEventData {
				// coinsReceived is sent here, but not by the prompted or declined login events;
				// language and locale are switched off.
				eventName = "socialLoginConnected",
				includeLanguageAndLocale = false,
				eventParameters = new Dictionary<string, object> {
					{ "socialMediaID", socialMediaID },
					{ "coins", coins },
					{ "iapsPurchased", iapsPurchased },
					{ "rewardedAdsViewed", rewardedAdsViewed },
					{ "gameLocation", gameLocation.AnalyticsValue },
					{ "coinsReceived", coinsReceived }
				}
			}
		};
	}

	public override List<FBEventData> GetFBEvents() {
		return new List<FBEventData> { new FBEventData {
				// Only social_media_id goes to FB.
				eventName = "social_login_connected",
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
