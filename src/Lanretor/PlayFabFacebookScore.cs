/*
 * Builds a leaderboard row from a PlayFab entry by copying its player ID, statistic value and
 * position; the Facebook ID, name and picture fields start unset.
 */
using PlayFab.ClientModels;
using UnityEngine;

namespace Lanretor
{
	namespace PlayFab
	{
		public class PlayFabFacebookScore
		{
			public string playFabId;
			public int score;
			public int position;
			public string facebookId;
			public string fullName;
			public Texture2D picture;

			public PlayFabFacebookScore(PlayerLeaderboardEntry pfEntry)
			{
				playFabId = pfEntry.PlayFabId;
				score = pfEntry.StatValue;
				position = pfEntry.Position;
			}
		}
	}
}
