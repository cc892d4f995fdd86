using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using Lanretor.Util;

namespace Lanretor.PlayFab
{
	/// <summary>
	/// Rewards offered in title data ({"rewards": [...]}), each redeemable once per PlayFab
	/// account. The redeemed ids are kept on the device.
	/// </summary>
	[AddComponentMenu("Lanretor/Managers/PlayFab Reward Manager")]
	public class PlayFabRewardManager : SingletonBehaviour<PlayFabRewardManager>
	{
		public string titleDataKey = "Rewards";

		/// <summary>
		/// The rewards of the last fetch that are not redeemed yet.
		/// </summary>
		public List<PlayFabReward> redeemableRewards = new List<PlayFabReward>();

		public void FetchRedeemableRewards(Action<List<PlayFabReward>> resultCallback, Action<string> errorCallback)
		{
			PlayFabManager.Instance.FetchTitleData(new List<string>{titleDataKey}, (m, data) => {
				string rewardData;
				var json = data.TryGetValue(titleDataKey, out rewardData) ? Json.Deserialize(rewardData) as Dictionary<string, object> : null;
				object value;
				if (json == null || !json.TryGetValue("rewards", out value) || !(value is List<object>))
				{
					if (errorCallback != null)
					{
						errorCallback("Error parsing reward data.");
					}
					return;
				}

				var redeemed = RedeemedIDs();
				redeemableRewards = new List<PlayFabReward>();
				foreach (var obj in (List<object>)value)
				{
					var reward = new PlayFabReward(obj as Dictionary<string, object>);
					if (!string.IsNullOrEmpty(reward.rewardID) && !redeemed.Contains(reward.rewardID))
					{
						redeemableRewards.Add(reward);
					}
				}
				if (resultCallback != null)
				{
					resultCallback(new List<PlayFabReward>(redeemableRewards));
				}
			}, (m, error) => {
				if (errorCallback != null)
				{
					errorCallback(error);
				}
			});
		}

		/// <summary>
		/// Marks the rewards redeemed and calls back with those that were not redeemed before;
		/// granting what they hold is the caller's part.
		/// </summary>
		public void RedeemRewards(List<PlayFabReward> rewards, Action<List<PlayFabReward>> resultCallback, Action<string> errorCallback)
		{
			if (!PlayFabManager.Instance.IsLoggedIn)
			{
				if (errorCallback != null)
				{
					errorCallback("PlayFab is not logged in");
				}
				return;
			}

			var redeemed = RedeemedIDs();
			var redeemedNow = new List<PlayFabReward>();
			foreach (var reward in rewards)
			{
				if (redeemed.Add(reward.rewardID))
				{
					redeemedNow.Add(reward);
				}
			}
			PlayerPrefs.SetString(RedeemedKey(), string.Join(",", redeemed));
			PlayerPrefs.Save();
			redeemableRewards.RemoveAll(reward => redeemed.Contains(reward.rewardID));

			if (resultCallback != null)
			{
				resultCallback(redeemedNow);
			}
		}

		HashSet<string> RedeemedIDs()
		{
			return new HashSet<string>(PlayerPrefs.GetString(RedeemedKey(), "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
		}

		string RedeemedKey()
		{
			return "RedeemedRewards_" + PlayFabManager.Instance.PlayFabId;
		}
	}
}
