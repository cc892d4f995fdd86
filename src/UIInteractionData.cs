/// <summary>
/// Describes a single UI interaction: where it happened, what action was taken, which element was
/// involved, and that element's display state. GetDDNAEvents sends all nine values, and GetFBEvents
/// sends only the element name. The public fields must be filled before either method is called.
/// </summary>
public class UIInteractionData : AnalyticsData
{
	public UILocation uiLocation;

	public UIAction uiAction;

	public string uiName;

	public UIType uiType;

	public bool isHighlighted;

	public int notifications;

	public bool isFeatured;

	public bool isDisabled;

	public RivrProfileStatus rivrProfileStatus;

	/// <summary>
	/// This is the only event shown that disables all three include flags. The four UI keys start
	/// with capital "UI", while the field names start with lowercase "ui". The enum-like fields go
	/// out through AnalyticsValue, and the bools and the notification count are sent unchanged.
	/// </summary>
	public override System.Collections.Generic.List<DDNAEventData> GetDDNAEvents()
	{
		return new System.Collections.Generic.List<DDNAEventData>
		{
			new DDNAEventData
			{
				eventName = "uiInteraction",
				includeAccountAge = false,
				includeCountryAndGender = false,
				includeLanguageAndLocale = false,
				eventParameters = new System.Collections.Generic.Dictionary<string, object>
				{
					{
						"UIAction",
						uiAction.AnalyticsValue
					},
					{
						"UILocation",
						uiLocation.AnalyticsValue
					},
					{
						"UIName",
						uiName
					},
					{
						"UIType",
						uiType.AnalyticsValue
					},
					{
						"isHighlighted",
						isHighlighted
					},
					{
						"notifications",
						notifications
					},
					{
						"isFeatured",
						isFeatured
					},
					{
						"isDisabled",
						isDisabled
					},
					{
						"rivrProfileStatus",
						rivrProfileStatus.AnalyticsValue
					}
				}
			}
		};
	}

	/// <summary>
	/// Only uiName reaches the FB payload, under the key "ui_name".
	/// </summary>
	public override System.Collections.Generic.List<FBEventData> GetFBEvents()
	{
		return new System.Collections.Generic.List<FBEventData>
		{
			new FBEventData
			{
				eventName = "ui_interaction",
				eventParameters = new System.Collections.Generic.Dictionary<string, object>
				{
					{
						"ui_name",
						uiName
					}
				}
			}
		};
	}
}
