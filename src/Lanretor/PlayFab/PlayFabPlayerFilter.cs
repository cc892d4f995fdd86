using System;
using System.Collections.Generic;
using Lanretor.Config;

namespace Lanretor.PlayFab
{
	/// <summary>
	/// One entry of a gift's "recipient_filters": {"type": ..., "rule": ..., "value": ...}.
	/// </summary>
	[Serializable]
	public class PlayFabPlayerFilter
	{
		public PlayFabPlayerFilterType type;
		public FilterRule rule;
		public string value;

		/// <summary>
		/// The type is matched to a PlayFabPlayerFilterType name ignoring case, "_" and spaces
		/// ("days_since_first_login" is DaysSinceFirstLogin). An unknown or missing type is kept
		/// as a value outside the enum, which no check passes. The rule is read with
		/// ToFilterRule (missing: ExactValue); the value is kept as text (missing: empty).
		/// </summary>
		public PlayFabPlayerFilter(Dictionary<string, object> data)
		{
			type = (PlayFabPlayerFilterType)(-1);
			rule = FilterRule.ExactValue;
			value = string.Empty;

			object entry;
			if (data.TryGetValue("type", out entry) && entry != null)
			{
				string name = entry.ToString().Replace("_", "").Replace(" ", "");
				foreach (PlayFabPlayerFilterType filterType in Enum.GetValues(typeof(PlayFabPlayerFilterType)))
				{
					if (string.Equals(filterType.ToString(), name, StringComparison.OrdinalIgnoreCase))
					{
						type = filterType;
					}
				}
			}

			if (data.TryGetValue("rule", out entry) && entry != null)
			{
				rule = entry.ToString().ToLower().ToFilterRule();
			}

			if (data.TryGetValue("value", out entry) && entry != null)
			{
				value = Convert.ToString(entry, System.Globalization.CultureInfo.InvariantCulture);
			}
		}
	}
}
