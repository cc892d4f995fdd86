/*
 * Builds one content item from a parsed JSON dictionary. Each known key is read only when it is
 * present, so a missing key leaves its field at the default.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Lanretor.Config;

namespace Lanretor
{
	namespace PlayFab
	{
		public class PlayFabGameContent
		{
			public string contentID;
			public string name;
			public string type;
			public int quantity;
			public Dictionary<string, object> customData;

			public PlayFabGameContent(Dictionary<string, object> data)
			{
				object value;
				if (data.TryGetValue("content_id", out value))
				{
					contentID = (string)value;
				}

				if (data.TryGetValue("name", out value))
				{
					var l10nNameData = value as Dictionary<string, object>;
					var languageCode = SharedConfiguration.GetSystemLanguageCode();
					// The localized name prefers the system language's entry and falls back to
					// "default"; with neither entry, name stays null.
					if (l10nNameData.TryGetValue(languageCode, out value))
					{
						name = (string)value;
					}
					else if (l10nNameData.TryGetValue("default", out value))
					{
						name = (string)value;
					}
				}

				if (data.TryGetValue("type", out value))
				{
					type = (string)value;
				}
				if (data.TryGetValue("quantity", out value))
				{
					// The value goes through ToString before parsing because MiniJSON yields
					// integers as long. A value that fails to parse leaves quantity at 0.
					var qtyString = value.ToString();
					Int32.TryParse(qtyString, out quantity);
				}
				if (data.TryGetValue("custom_data", out value))
				{
					customData = value as Dictionary<string, object>;
				}
			}
		}
	}
}
