/*
 * Fetches the title data stored under titleDataKey, turns its "games" array into entries and hands
 * the list back. Icons are loaded later, one entry at a time, through NetworkManager. A result or
 * error reaches its callback only when that callback is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using Lanretor.Network;
using Lanretor.Util;

namespace Lanretor.PlayFab
{
	/// <summary>
	/// Lists the studio's other games from title data ({"games": [...]}) and loads their icons.
	/// </summary>
	[AddComponentMenu("Lanretor/Managers/PlayFab More Games Manager")]
	public class PlayFabMoreGamesManager : SingletonBehaviour<PlayFabMoreGamesManager>
	{
		public string titleDataKey = "MoreGames";

		public void FetchGamesList(Action<PlayFabMoreGamesManager, List<PlayFabMoreGamesEntry>> resultCallback, Action<PlayFabMoreGamesManager, string> errorCallback)
		{
			PlayFabManager.Instance.FetchTitleData(new List<string>{titleDataKey}, (m, data) => {
				string gamesData;
				var json = data.TryGetValue(titleDataKey, out gamesData) ? Json.Deserialize(gamesData) as Dictionary<string, object> : null;
				object value;
				// A missing key, text that is not a JSON object, or a "games" value that is not an
				// array all give the same parse error.
				if (json == null || !json.TryGetValue("games", out value) || !(value is List<object>))
				{
					if (errorCallback != null)
					{
						errorCallback(this, "Error parsing games list.");
					}
					return;
				}

				var games = new List<PlayFabMoreGamesEntry>();
				foreach (var obj in (List<object>)value)
				{
					games.Add(new PlayFabMoreGamesEntry(obj as Dictionary<string, object>));
				}
				if (resultCallback != null)
				{
					resultCallback(this, games);
				}
			}, (m, error) => {
				// Errors from the title data fetch itself are passed on unchanged.
				if (errorCallback != null)
				{
					errorCallback(this, error);
				}
			});
		}

		public void FetchIcon(PlayFabMoreGamesEntry game, Action<PlayFabMoreGamesManager, Texture2D> resultCallback, Action<PlayFabMoreGamesManager, string> errorCallback)
		{
			// LoadTexture calls back on a later frame; a null texture, such as for a missing file
			// or an unreachable URL, becomes the icon error.
			NetworkManager.Instance.LoadTexture(game.iconURL, (texture) => {
				if (texture == null)
				{
					if (errorCallback != null)
					{
						errorCallback(this, "Icon could not be loaded.");
					}
				}
				else if (resultCallback != null)
				{
					resultCallback(this, texture);
				}
			});
		}
	}
}
