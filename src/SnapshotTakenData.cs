/*
 * Reports a snapshot as one DDNA event, with the area, slice, character set, character, skin and
 * both rarities, and one FB event with only the area and slice IDs. The public fields are read
 * when each method runs.
 */
using System.Collections.Generic;

public class SnapshotTakenData : AnalyticsData {
	#region Public Variables

	public string areaID;
	public string sliceID;
	public string characterSetID;
	public string characterID;
	public RarityClass characterRarity;
	public string skinID;
	public RarityClass skinRarity;

	#endregion

	#region Public Methods

	public override List<DDNAEventData> GetDDNAEvents() {
		return new List<DDNAEventData> { new DDNAEventData {
				// Language and locale are off; the other include flags keep their DDNAEventData
				// values. Both rarities are sent as their AnalyticsValue.
				eventName = "snapshotTaken",
				includeLanguageAndLocale = false,
				eventParameters = new Dictionary<string, object> {
					{ "areaID", areaID },
					{ "sliceID", sliceID },
					{ "characterSetID", characterSetID },
					{ "characterID", characterID },
					{ "characterRarity", characterRarity.AnalyticsValue },
					{ "skinID", skinID },
					{ "skinRarity", skinRarity.AnalyticsValue }
				}
			}
		};
	}

	public override List<FBEventData> GetFBEvents() {
		return new List<FBEventData> { new FBEventData {
				// The FB event drops the character, skin and rarity data and keeps the location
				// IDs.
				eventName = "snapshot_taken",
				eventParameters = new Dictionary<string, object> {
					{ "area_id", areaID },
					{ "slice_id", sliceID }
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
