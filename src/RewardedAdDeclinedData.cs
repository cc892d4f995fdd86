/*
 * Reports a rewarded ad the player turned down as one DDNA event and one FB event. The DDNA event
 * carries the ad type, game location, coins and both counters, and the FB event keeps only the ad
 * type. Both methods read the public fields when called, so callers set them first.
 */
using System.Collections.Generic;

public class RewardedAdDeclinedData : AnalyticsData {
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
				// Only the language-and-locale flag is switched off; the account-age and country
				// flags keep their DDNAEventData values.
				eventName = "rewardedAdDeclined",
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

	/// <summary>
	/// The FB keys are snake_case, while the DDNA keys above are camelCase.
	/// </summary>
	public override List<FBEventData> GetFBEvents() {
		return new List<FBEventData> { new FBEventData {
				eventName = "rewarded_ad_declined",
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
