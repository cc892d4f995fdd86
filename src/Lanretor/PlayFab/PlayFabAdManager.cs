using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using Lanretor.Network;
using Lanretor.Util;

namespace Lanretor.PlayFab
{
	/// <summary>
	/// The studio's own image ads, from title data ({"ads": [...]}).
	/// </summary>
	[AddComponentMenu("Lanretor/Managers/PlayFab Ad Manager")]
	public class PlayFabAdManager : SingletonBehaviour<PlayFabAdManager>
	{
		public string titleDataKey = "ImageAds";

		/// <summary>
		/// Picks one ad running now (an unset end date means no end), by its weight, and calls
		/// back once its image has loaded. No running ad or no image gives the error callback.
		/// </summary>
		public void FetchImageAd(Action<PlayFabAdManager, PlayFabImageAd> resultCallback, Action<PlayFabAdManager, string> errorCallback)
		{
			PlayFabManager.Instance.FetchTitleData(new List<string>{titleDataKey}, (m, data) => {
				string adData;
				var json = data.TryGetValue(titleDataKey, out adData) ? Json.Deserialize(adData) as Dictionary<string, object> : null;
				object value;
				var randomizer = new WeightedRandomizer<PlayFabImageAd>();
				if (json != null && json.TryGetValue("ads", out value) && value is List<object>)
				{
					var now = DateTime.Now;
					foreach (var obj in (List<object>)value)
					{
						var ad = new PlayFabImageAd(obj as Dictionary<string, object>);
						if (now >= ad.startDate && (ad.endDate == DateTime.MinValue || now <= ad.endDate))
						{
							randomizer.AddOption(ad, ad.priorityWeight);
						}
					}
				}

				var chosen = randomizer.GetOne();
				if (chosen == null)
				{
					Fail(errorCallback, "No image ad available.");
					return;
				}

				NetworkManager.Instance.LoadTexture(chosen.imagePath, (texture) => {
					if (texture == null)
					{
						Fail(errorCallback, "Ad image could not be loaded.");
						return;
					}
					chosen.image = texture;
					if (resultCallback != null)
					{
						resultCallback(this, chosen);
					}
				});
			}, (m, error) => Fail(errorCallback, error));
		}

		void Fail(Action<PlayFabAdManager, string> errorCallback, string error)
		{
			if (errorCallback != null)
			{
				errorCallback(this, error);
			}
		}
	}
}
