/// <summary>
/// Marks the start of a tutorial with only its ID, sent to both the DDNA and FB event builders. The
/// ID is read when each method runs.
/// </summary>
public class TutorialStartedData : AnalyticsData
{
	public string tutorialID;

	/// <summary>
	/// A started event has no duration, so the DDNA parameters hold only tutorialID.
	/// includeAccountAge is disabled here, as in the completed and failed events.
	/// </summary>
	public override System.Collections.Generic.List<DDNAEventData> GetDDNAEvents()
	{
		return new System.Collections.Generic.List<DDNAEventData>
		{
			new DDNAEventData
			{
				eventName = "tutorialStarted",
				includeAccountAge = false,
				eventParameters = new System.Collections.Generic.Dictionary<string, object>
				{
					{
						"tutorialID",
						tutorialID
					}
				}
			}
		};
	}

	/// <summary>
	/// The FB key is the snake_case "tutorial_id".
	/// </summary>
	public override System.Collections.Generic.List<FBEventData> GetFBEvents()
	{
		return new System.Collections.Generic.List<FBEventData>
		{
			new FBEventData
			{
				eventName = "tutorial_started",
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
