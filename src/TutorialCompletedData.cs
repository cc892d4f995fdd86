/// <summary>
/// Reports a finished tutorial as a DDNA event with the tutorial ID and duration, and as an FB
/// event with only the tutorial ID. Both payloads read the public fields when their method is
/// called.
/// </summary>
public class TutorialCompletedData : AnalyticsData
{
	public string tutorialID;

	public int duration;

	/// <summary>
	/// duration is sent as the raw int with no conversion. Unlike the trial events, this event
	/// disables includeAccountAge rather than includeLanguageAndLocale.
	/// </summary>
	public override System.Collections.Generic.List<DDNAEventData> GetDDNAEvents()
	{
		return new System.Collections.Generic.List<DDNAEventData>
		{
			new DDNAEventData
			{
				eventName = "tutorialCompleted",
				includeAccountAge = false,
				eventParameters = new System.Collections.Generic.Dictionary<string, object>
				{
					{
						"tutorialID",
						tutorialID
					},
					{
						"duration",
						duration
					}
				}
			}
		};
	}

	/// <summary>
	/// The FB event omits duration and keys the ID as "tutorial_id".
	/// </summary>
	public override System.Collections.Generic.List<FBEventData> GetFBEvents()
	{
		return new System.Collections.Generic.List<FBEventData>
		{
			new FBEventData
			{
				eventName = "tutorial_completed",
				eventParameters = new System.Collections.Generic.Dictionary<string, object>
				{
					{
						"tutorial_id",
						tutorialID
					}
				}
			}
		};
	}
}
