/*
 * Reports a rewarded ad that was shown as one DDNA event and one FB event. The DDNA event carries
 * the ad type, location, coinsReceived, coins and both counters, and the FB event carries only the
 * ad type. Callers set the fields before calling, since both builders read them then.
 */
using System.Collections.Generic;

public class RewardedAdShownData : AnalyticsData {
	#region Public Variables

	public RewardedAdType rewardedAdType;
	public RewardedAdLocation gameLocation;
	public int coinsReceived;
	public int coins;
	public int iapsPurchased;
	public int rewardedAdsViewed;

	#endregion

	#region Public Methods

	public override List<DDNAEventData> GetDDNAEvents() {
		return new List<DDNAEventData> { new DDNAEventData {
				// The keys are those of RewardedAdPromptedData plus coinsReceived, six in all. A
				// repeated key in this initializer would throw ArgumentException when the method
				// runs.
				eventName = "rewardedAdShown",
				includeLanguageAndLocale = false,
				eventParameters = new Dictionary<string, object> {
					{ "rewardedAdType", rewardedAdType.AnalyticsValue },
					{ "gameLocation", gameLocation.AnalyticsValue },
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
				eventName = "rewarded_ad_shown",
				eventParameters = new Dictionary<string, object> {
					{ "rewarded_ad_type", rewardedAdType.AnalyticsValue }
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
