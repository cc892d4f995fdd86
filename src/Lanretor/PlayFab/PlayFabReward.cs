using System.Collections.Generic;

namespace Lanretor.PlayFab
{
	/// <summary>
	/// A reward from the "rewards" title data, e.g. for playing another of the studio's games.
	/// </summary>
	public class PlayFabReward
	{
		public string rewardID;
		public string title;
		public List<PlayFabGameContent> contents = new List<PlayFabGameContent>();

		/// <summary>
		/// Reads "reward_id", "title" (by language code, else "default") and "contents".
		/// </summary>
		public PlayFabReward(Dictionary<string, object> data)
		{
			object value;
			if (data.TryGetValue("reward_id", out value))
			{
				rewardID = (string)value;
			}
			if (data.TryGetValue("title", out value))
			{
				title = PlayFabPromoItem.LocalizedText(value);
			}
			if (data.TryGetValue("contents", out value) && value is List<object>)
			{
				foreach (var obj in (List<object>)value)
				{
					contents.Add(new PlayFabGameContent(obj as Dictionary<string, object>));
				}
			}
		}
	}
}
