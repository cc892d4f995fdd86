/*
 * Reports the end of a run. GetDDNAEvents sends all 26 fields in a single runEnded event and turns
 * the rarity and failure-reason fields into their AnalyticsValue. GetFBEvents instead builds a
 * list of variable length: optional tutorial and trial events first, then run_ended, which it
 * always adds. Callers fill the fields before calling either method, since both read them at call
 * time.
 */
using System.Collections.Generic;

public class RunEndedData : AnalyticsData {
	#region Public Variables

	public bool isTutorial;
	public bool isTrial;
	public string areaID;
	public string sliceID;
	public string characterSetID;
	public string characterID;
	public RarityClass characterRarity;
	public string skinID;
	public RarityClass skinRarity;
	public int areasCompleted;
	public int slicesCompleted;
	public int continuesUsed;
	public int stuntsPerformed;
	public int powerUpsUsed;
	public int snapshotsTaken;
	public bool isHighScore;
	public int score;
	public int distance;
	public int duration;
	public int coinsPickedUp;
	public int coinsReceived;
	public FailureReason failureReason;
	public int coins;
	public int iapsPurchased;
	public int rewardedAdsViewed;
	public bool hasCoinDoubler;

	#endregion

	#region Public Methods

	public override List<DDNAEventData> GetDDNAEvents() {
		return new List<DDNAEventData> { new DDNAEventData {
				// Language and locale are switched off; the other include flags keep their
				// DDNAEventData values.
				eventName = "runEnded",
				includeLanguageAndLocale = false,
				eventParameters = new Dictionary<string, object> {
					{ "isTutorial", isTutorial },
					{ "isTrial", isTrial },
					{ "areaID", areaID },
					{ "sliceID", sliceID },
					{ "characterSetID", characterSetID },
					{ "characterID", characterID },
					{ "characterRarity", characterRarity.AnalyticsValue },
					{ "skinID", skinID },
					{ "skinRarity", skinRarity.AnalyticsValue },
					{ "areasCompleted", areasCompleted },
					{ "slicesCompleted", slicesCompleted },
					{ "continuesUsed", continuesUsed },
					{ "stuntsPerformed", stuntsPerformed },
					{ "powerUpsUsed", powerUpsUsed },
					{ "snapshotsTaken", snapshotsTaken },
					{ "isHighScore", isHighScore },
					{ "score", score },
					{ "distance", distance },
					{ "duration", duration },
					{ "coinsPickedUp", coinsPickedUp },
					{ "coinsReceived", coinsReceived },
					{ "failureReason", failureReason.AnalyticsValue },
					{ "coins", coins },
					{ "iapsPurchased", iapsPurchased },
					{ "rewardedAdsViewed", rewardedAdsViewed },
					{ "hasCoinDoubler", hasCoinDoubler }
				}
			}
		};
	}

	/// <summary>
	/// The list grows in a fixed order. For example, isTutorial true and isTrial false gives two
	/// events, run_ended_tutorial then run_ended; both true gives three; both false gives run_ended
	/// alone.
	/// </summary>
	public override List<FBEventData> GetFBEvents() {
		List<FBEventData> fbEvents = new List<FBEventData>();

		// The tutorial event carries only its name, with no parameters.
		if (isTutorial) {
			fbEvents.Add(new FBEventData {
					eventName = "run_ended_tutorial"
				}
			);
		}

		// The trial event repeats the character, set and skin IDs that run_ended also carries, but
		// without failure_reason.
		if (isTrial) {
			fbEvents.Add(new FBEventData {
					eventName = "run_ended_trial",
					eventParameters = new Dictionary<string, object> {
						{ "character_id", characterID },
						{ "character_set_id", characterSetID },
						{ "skin_id", skinID }
					}
				}
			);
		}

		// This is added unconditionally, so a tutorial or trial run also yields a plain run_ended.
		// failure_reason appears on no other FB event from this class.
		fbEvents.Add(new FBEventData {
				eventName = "run_ended",
				eventParameters = new Dictionary<string, object> {
					{ "character_id", characterID },
					{ "character_set_id", characterSetID },
					{ "skin_id", skinID },
					{ "failure_reason", failureReason.AnalyticsValue }
				}
			}
		);

		// fbEvents is never empty and holds one to three events.
		return fbEvents;
	}

	#endregion

	#region Private Variables

	#endregion

	#region Private Methods

	#endregion
}
