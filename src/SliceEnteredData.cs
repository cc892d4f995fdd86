/*
 * Reports entering a slice as one DDNA event with the slice and character IDs and one FB event
 * with the slice ID alone.
 */
using System.Collections.Generic;

public class SliceEnteredData : AnalyticsData {
	#region Public Variables

	public string sliceID;
	public string characterID;

	#endregion

	#region Public Methods

	public override List<DDNAEventData> GetDDNAEvents() {
		return new List<DDNAEventData> { new DDNAEventData {
				// Account age, country and gender, and language and locale are all switched off
				// for this event.
				eventName = "sliceEntered",
				includeAccountAge = false,
				includeCountryAndGender = false,
				includeLanguageAndLocale = false,
				eventParameters = new Dictionary<string, object> {
					{ "sliceID", sliceID },
					{ "characterID", characterID }
				}
			}
		};
	}

	public override List<FBEventData> GetFBEvents() {
		return new List<FBEventData> { new FBEventData {
				// The FB side sends slice_id only, not the character.
				eventName = "slice_entered",
				eventParameters = new Dictionary<string, object> {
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
