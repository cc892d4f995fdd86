/// <summary>
/// Records a failed tutorial, adding a failure reason to the tutorial ID and duration used by the
/// completed event. The DDNA event sends all three values, while the FB event sends only the
/// tutorial ID. The fields must be set before either Get method runs.
/// </summary>
public class TutorialFailedData : AnalyticsData
{
	public string tutorialID;

	public int duration;

	public FailureReason failureReason;

	/// <summary>
	/// failureReason is sent through AnalyticsValue, not as the FailureReason object.
	/// includeAccountAge is turned off, as for the other tutorial events.
	/// </summary>
	public override System.Collections.Generic.List<DDNAEventData> GetDDNAEvents()
	{
		return new System.Collections.Generic.List<DDNAEventData>
		{
			new DDNAEventData
			{
				eventName = "tutorialFailed",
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
					},
					{
						"failureReason",
						failureReason.AnalyticsValue
					}
				}
			}
		};
	}

	/// <summary>
	/// Neither the duration nor the failure reason reaches the FB payload.
	/// </summary>
	public override System.Collections.Generic.List<FBEventData> GetFBEvents()
	{
		return new System.Collections.Generic.List<FBEventData>
		{
			new FBEventData
			{
				eventName = "tutorial_failed",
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
