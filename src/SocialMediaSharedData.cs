/*
 * Reports a share to social media as one DDNA event, with the character set, character, skin, both
 * rarities, share type and location, and one FB event with only the share type. The three
 * enum-like kinds of field are sent as their AnalyticsValue.
 */
using System.Collections.Generic;

public class SocialMediaSharedData : AnalyticsData {
	#region Public Variables

	public string characterSetID;
	public string characterID;
	public RarityClass characterRarity;
	public string skinID;
	public RarityClass skinRarity;
	public ShareType shareType;
	public SocialMediaShareLocation gameLocation;

	#endregion

	#region Public Methods

	public override List<DDNAEventData> GetDDNAEvents() {
		return new List<DDNAEventData> { new DDNAEventData {
				// Language and locale are off, and the other include flags keep their
				// DDNAEventData values. A repeated key here would throw ArgumentException when the
				// method runs.
				eventName = "socialMediaShared",
				includeLanguageAndLocale = false,
				eventParameters = new Dictionary<string, object> {
					{ "characterSetID", characterSetID },
					{ "characterID", characterID },
					{ "characterRarity", characterRarity.AnalyticsValue },
					{ "skinID", skinID },
					{ "skinRarity", skinRarity.AnalyticsValue },
					{ "shareType", shareType.AnalyticsValue },
					{ "gameLocation", gameLocation.AnalyticsValue }
				}
			}
		};
	}

	public override List<FBEventData> GetFBEvents() {
		return new List<FBEventData> { new FBEventData {
				// FB receives share_type alone, with no character, skin or location.
				eventName = "social_media_shared",
				eventParameters = new Dictionary<string, object> {
					{ "share_type", shareType.AnalyticsValue }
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
