/*
 * Reports a rewarded ad being offered as one DDNA event and one FB event. The DDNA event carries
 * the ad type, game location, coins and both counters, while the FB event keeps only the ad type.
 * The fields are read at call time, so callers fill them before asking for events.
 */
using System.Collections.Generic;

public class RewardedAdPromptedData : AnalyticsData {
	#region Public Variables

	public RewardedAdType rewardedAdType;
	public RewardedAdLocation gameLocation;
	public int coins;
	public int iapsPurchased;
	public int rewardedAdsViewed;

	#endregion

	#region Public Methods

	public override List<DDNAEventData> GetDDNAEvents() {
		return new List<DDNAEventData> { new DDNAEventData {
				// It uses the same five keys and flag as RewardedAdDeclinedData and differs only
				// in the event name.
				eventName = "rewardedAdPrompted",
				includeLanguageAndLocale = false,
				eventParameters = new Dictionary<string, object> {
					{ "rewardedAdType", rewardedAdType.AnalyticsValue },
					{ "gameLocation", gameLocation.AnalyticsValue },
					{ "coins", coins },
					{ "iapsPurchased", iapsPurchased },
					{ "rewardedAdsViewed", rewardedAdsViewed }
				}
			}
		};
	}

	public override List<FBEventData> GetFBEvents() {
		return new List<FBEventData> { new FBEventData {
				// The FB event sends only the ad type under a snake_case key, and no location or
				// counters.
				eventName = "rewarded_ad_prompted",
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
