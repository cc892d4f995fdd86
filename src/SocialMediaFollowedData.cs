/*
 * Reports a followed social media account as one DDNA event, with the ID, coinsReceived, coins and
 * both counters, and one FB event with only the ID.
 */
using System.Collections.Generic;

public class SocialMediaFollowedData : AnalyticsData {
	#region Public Variables

	public string socialMediaID;
	public int coinsReceived;
	public int coins;
	public int iapsPurchased;
	public int rewardedAdsViewed;

	#endregion

	#region Public Methods

	public override List<DDNAEventData> GetDDNAEvents() {
		return new List<DDNAEventData> { new DDNAEventData {
				// There is no location field here, unlike the social login events. Language and
				// locale are switched off.
				eventName = "socialMediaFollowed",
				includeLanguageAndLocale = false,
				eventParameters = new Dictionary<string, object> {
					{ "socialMediaID", socialMediaID },
					{ "coinsReceived", coinsReceived },
					{ "coins", coins },
					{ "iapsPurchased", iapsPurchased },
					{ "rewardedAdsViewed", rewardedAdsViewed }
				}
			}
		};
	}

	public override List<FBEventData> GetFBEvents() {
		return new List<FBEventData> { new FBEventData {
				// The FB event sends just social_media_id.
				eventName = "social_media_followed",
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
