using System.Collections.Generic;

namespace Lanretor.PlayFab
{
	/// <summary>
	/// One of the studio's other games, from the "more games" title data.
	/// </summary>
	public class PlayFabMoreGamesEntry
	{
		public string gameID;
		public string name;
		public string iconURL;
		public string storeURL;

		/// <summary>
		/// Reads "id", "name" (by language code, else "default"), "icon" and "store_url".
		/// </summary>
		public PlayFabMoreGamesEntry(Dictionary<string, object> data)
		{
			object value;
			if (data.TryGetValue("id", out value))
			{
				gameID = (string)value;
			}
			if (data.TryGetValue("name", out value))
			{
				name = PlayFabPromoItem.LocalizedText(value);
			}
			if (data.TryGetValue("icon", out value))
			{
				iconURL = (string)value;
			}
			if (data.TryGetValue("store_url", out value))
			{
				storeURL = (string)value;
			}
		}
	}
}
