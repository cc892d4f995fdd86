/*
 * Reports a failed slice as one DDNA event, with the IDs, distance, duration, failure reason and
 * speed level, and one FB event, with the slice ID, failure reason and speed level. The two
 * enum-like fields go out as their AnalyticsValue on both sides.
 */
using System.Collections.Generic;

public class SliceFailedData : AnalyticsData {
	#region Public Variables

	public string sliceID;
	public string characterID;
	public int distance;
	public int duration;
	public FailureReason failureReason;
	public SpeedLevel speedLevel;

	#endregion

	#region Public Methods

	public override List<DDNAEventData> GetDDNAEvents() {
		return new List<DDNAEventData> { new DDNAEventData {
				// All three include flags are off, matching the other slice events.
				eventName = "sliceFailed",
				includeAccountAge = false,
				includeCountryAndGender = false,
				includeLanguageAndLocale = false,
				eventParameters = new Dictionary<string, object> {
					{ "sliceID", sliceID },
					{ "characterID", characterID },
					{ "distance", distance },
					{ "duration", duration },
					{ "failureReason", failureReason.AnalyticsValue },
					{ "speedLevel", speedLevel.AnalyticsValue }
				}
			}
		};
	}

	public override List<FBEventData> GetFBEvents() {
		return new List<FBEventData> { new FBEventData {
				// Unlike most FB events here, this one keeps three parameters, including both the
				// failure reason and the speed level.
				eventName = "slice_failed",
				eventParameters = new Dictionary<string, object> {
					{ "slice_id", sliceID },
					{ "failure_reason", failureReason.AnalyticsValue },
					{ "speed_level", speedLevel.AnalyticsValue }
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
