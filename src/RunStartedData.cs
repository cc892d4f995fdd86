/*
 * Reports the start of a run. GetDDNAEvents sends all 14 fields in one runStarted event, with both
 * rarities given as their AnalyticsValue. GetFBEvents builds a list of variable length: optional
 * tutorial and trial events, then run_started, which it always adds. The fields are read at call
 * time, so they must be set first.
 */
using System.Collections.Generic;

public class RunStartedData : AnalyticsData {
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
	public int sessionTime;
	public int coins;
	public int iapsPurchased;
	public int rewardedAdsViewed;
	public int questsAvailable;

	#endregion

	#region Public Methods

	public override List<DDNAEventData> GetDDNAEvents() {
		return new List<DDNAEventData> { new DDNAEventData {
				eventName = "runStarted",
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
					{ "sessionTime", sessionTime },
					{ "coins", coins },
					{ "iapsPurchased", iapsPurchased },
					{ "rewardedAdsViewed", rewardedAdsViewed },
					{ "questsAvailable", questsAvailable }
				}
			}
		};
	}

	public override List<FBEventData> GetFBEvents() {
		// Example: a trial run that is not a tutorial yields run_started_trial then run_started; a
		// plain run yields run_started alone.
		List<FBEventData> fbEvents = new List<FBEventData>();

		if (isTutorial) {
			// The tutorial event has no parameters.
			fbEvents.Add(new FBEventData {
					eventName = "run_started_tutorial"
				}
			);
		}

		if (isTrial) {
			// The trial event carries the same three IDs as run_started.
			fbEvents.Add(new FBEventData {
					eventName = "run_started_trial",
					eventParameters = new Dictionary<string, object> {
						{ "character_id", characterID },
						{ "character_set_id", characterSetID },
						{ "skin_id", skinID }
					}
				}
			);
		}

		// This is always added last, so the returned list holds one to three events and is never
		// empty.
		fbEvents.Add(new FBEventData {
				eventName = "run_started",
				eventParameters = new Dictionary<string, object> {
					{ "character_id", characterID },
					{ "character_set_id", characterSetID },
					{ "skin_id", skinID }
				}
			}
		);

		return fbEvents;
	}

	#endregion

	#region Private Variables

	#endregion

	#region Private Methods

	#endregion
}
