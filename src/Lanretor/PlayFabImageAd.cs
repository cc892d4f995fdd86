/*
 * Builds one image ad entry from a parsed JSON dictionary. It reads the ID, the target URL, the
 * image path for the configured asset size, an active date range and a priority weight. This
 * constructor does not load the image texture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Lanretor.Config;
using Lanretor.Util;

namespace Lanretor
{
	namespace PlayFab
	{
		public class PlayFabImageAd
		{
			public string id;
			public string targetURL;
			public string imagePath;
			public Texture2D image;
			public DateTime startDate;
			public DateTime endDate;
			public int priorityWeight;

			public PlayFabImageAd(Dictionary<string, object> data)
			{
				var languageCode = SharedConfiguration.GetSystemLanguageCode();

				object value;
				if (data.TryGetValue("id", out value))
				{
					id = (string)value;
				}

				if (data.TryGetValue("target_url", out value))
				{
					targetURL = (string)value;
				}

				if (data.TryGetValue("image", out value))
				{
					var assetSize = SingletonBehaviour<SharedConfiguration>.Instance.AssetSize;
					// The lookup key is the asset size's string form followed by "x". When no
					// entry matches, imagePath stays null.
					var key = assetSize.ToString() + "x";

					var imagePathsBySize = value as Dictionary<string, object>;
					if (imagePathsBySize.TryGetValue(key, out value))
					{
						imagePath = (string)value;
					}
				}

				if (data.TryGetValue("start_date", out value))
				{
					// A missing or unparseable date leaves the field at DateTime's default value.
					DateTime.TryParse((string)value, out startDate);
				}

				if (data.TryGetValue("end_date", out value))
				{
					DateTime.TryParse((string)value, out endDate);
				}

				if (data.TryGetValue("weight", out value))
				{
					var weightString = value.ToString();
					var weightValue = 0;
					// The weight stays 0 unless the value parses as an integer.
					if (Int32.TryParse(weightString, out weightValue))
					{
						priorityWeight = weightValue;
					}
				}
			}
		}
	}
}
