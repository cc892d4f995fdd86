/*
 * Turns a declined review prompt into one DDNA event, reviewDeclined, with the purchase and
 * rewarded-ad counters, and one FB event, review_declined, with no parameters.
 */
using System.Collections.Generic;

public class ReviewDeclinedData : AnalyticsData {
	#region Public Variables

	public int iapsPurchased;
	public int rewardedAdsViewed;

	#endregion

	#region Public Methods

	public override List<DDNAEventData> GetDDNAEvents() {
		return new List<DDNAEventData> { new DDNAEventData {
				// No include flags are set, so this event keeps the values DDNAEventData gives
				// them, unlike most events here, which switch language and locale off.
				eventName = "reviewDeclined",
				eventParameters = new Dictionary<string, object> {
					{ "iapsPurchased", iapsPurchased },
					{ "rewardedAdsViewed", rewardedAdsViewed }
				}
			}
		};
	}

	public override List<FBEventData> GetFBEvents() {
		return new List<FBEventData> { new FBEventData {
				eventName = "review_declined"
			}
		};
	}

	#endregion

	#region Private Variables

	#endregion

	#region Private Methods

	#endregion
}
