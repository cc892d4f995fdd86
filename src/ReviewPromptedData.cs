/*
 * Turns a shown review prompt into one DDNA event, reviewPrompted, with the purchase and
 * rewarded-ad counters, and one FB event, review_prompted, with no parameters.
 */
using System.Collections.Generic;

public class ReviewPromptedData : AnalyticsData {
	#region Public Variables

	public int iapsPurchased;
	public int rewardedAdsViewed;

	#endregion

	#region Public Methods

	public override List<DDNAEventData> GetDDNAEvents() {
		return new List<DDNAEventData> { new DDNAEventData {
				// The keys match ReviewDeclinedData exactly, and as there, the include flags are
				// left untouched.
				eventName = "reviewPrompted",
				eventParameters = new Dictionary<string, object> {
					{ "iapsPurchased", iapsPurchased },
					{ "rewardedAdsViewed", rewardedAdsViewed }
				}
			}
		};
	}

	public override List<FBEventData> GetFBEvents() {
		return new List<FBEventData> { new FBEventData {
				eventName = "review_prompted"
			}
		};
	}

	#endregion

	#region Private Variables

	#endregion

	#region Private Methods

	#endregion
}
