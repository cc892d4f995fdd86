using System.Collections.Generic;

namespace Lanretor.PlayFab
{
	/// <summary>
	/// One of the studio's other games, from the "more games" title data.
	/// </summary>
	public class PlayFabMoreGamesEntry
	{
		public string name;
		public string iconURL;

		/// <summary>
		/// Reads "name" (by language code, else "default") and "icon".
		/// </summary>
		public PlayFabMoreGamesEntry(Dictionary<string, object> data)
		{
			object value;
			if (data.TryGetValue("name", out value))
			{
				name = PlayFabPromoItem.LocalizedText(value);
			}
			if (data.TryGetValue("icon", out value))
			{
				iconURL = (string)value;
			}
		}
	}
}
