/*
 * Reports an unlocked skin as one DDNA event, with the character set, character, skin and both
 * rarities plus the unlock method, and one FB event that carries only the unlock method. Every
 * value is read from the public fields when a method is called.
 */
using System.Collections.Generic;

public class SkinUnlockedData : AnalyticsData {
	#region Public Variables

	public string characterSetID;
	public string characterID;
	public RarityClass characterRarity;
	public string skinID;
	public RarityClass skinRarity;
	public UnlockMethod unlockMethod;

	#endregion

	#region Public Methods

	public override List<DDNAEventData> GetDDNAEvents() {
		return new List<DDNAEventData> { new DDNAEventData {
				// Language and locale are off; the other include flags keep their DDNAEventData
				// values.
				eventName = "skinUnlocked",
				includeLanguageAndLocale = false,
				eventParameters = new Dictionary<string, object> {
					{ "characterSetID", characterSetID },
					{ "characterID", characterID },
					{ "characterRarity", characterRarity.AnalyticsValue },
					{ "skinID", skinID },
					{ "skinRarity", skinRarity.AnalyticsValue },
					{ "unlockMethod", unlockMethod.AnalyticsValue }
				}
			}
		};
	}

	public override List<FBEventData> GetFBEvents() {
		return new List<FBEventData> { new FBEventData {
				// Only unlock_method is sent to FB, as its AnalyticsValue.
				eventName = "skin_unlocked",
				eventParameters = new Dictionary<string, object> {
					{ "unlock_method", unlockMethod.AnalyticsValue }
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
