/*
 * Reports a completed slice as one DDNA event with the slice and character IDs, score, distance,
 * duration and coinsPickedUp, and one FB event with only the slice ID. The values come from the
 * public fields at call time.
 */
using System.Collections.Generic;

public class SliceCompletedData : AnalyticsData {
	#region Public Variables

	public string sliceID;
	public string characterID;
	public int score;
	public int distance;
	public int duration;
	public int coinsPickedUp;

	#endregion

	#region Public Methods

	public override List<DDNAEventData> GetDDNAEvents() {
		return new List<DDNAEventData> { new DDNAEventData {
				// All three include flags are off here, as in SliceEnteredData and
				// SliceFailedData, so none of those extras are requested for slice events.
				eventName = "sliceCompleted",
				includeAccountAge = false,
				includeCountryAndGender = false,
				includeLanguageAndLocale = false,
				eventParameters = new Dictionary<string, object> {
					{ "sliceID", sliceID },
					{ "characterID", characterID },
					{ "score", score },
					{ "distance", distance },
					{ "duration", duration },
					{ "coinsPickedUp", coinsPickedUp }
				}
			}
		};
	}

	public override List<FBEventData> GetFBEvents() {
		return new List<FBEventData> { new FBEventData {
				// The FB event keeps only slice_id and drops the run figures.
				eventName = "slice_completed",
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
