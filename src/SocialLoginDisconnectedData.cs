/*
 * Reports a disconnected social login as one DDNA event, with the social media ID and location,
 * and one FB event with the ID alone. It carries no coin or counter data.
 */
using System.Collections.Generic;

public class SocialLoginDisconnectedData : AnalyticsData {
	#region Public Variables

	public string socialMediaID;
	public SocialLoginLocation gameLocation;

	#endregion

	#region Public Methods

	public override List<DDNAEventData> GetDDNAEvents() {
		return new List<DDNAEventData> { new DDNAEventData {
				// Only two keys are sent; language and locale are switched off.
				eventName = "socialLoginDisconnected",
				includeLanguageAndLocale = false,
				eventParameters = new Dictionary<string, object> {
					{ "socialMediaID", socialMediaID },
					{ "gameLocation", gameLocation.AnalyticsValue }
				}
			}
		};
	}

	public override List<FBEventData> GetFBEvents() {
		return new List<FBEventData> { new FBEventData {
				// The FB event has the same single key as the other social login events.
				eventName = "social_login_disconnected",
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
