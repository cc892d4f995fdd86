/*
 * Keeps friends and global leaderboard entries in two public lists for other code to read. The
 * lists are filled asynchronously by callbacks passed to PlayerDataManager. ReloadAllHighScores
 * empties both lists and then fetches. FetchHighScores refetches both lists on every tenth call
 * and otherwise refills only the lists that are empty. Friends entries are requested only while
 * logged in to Facebook. The callbacks append to the singleton's lists rather than replacing them.
 */
using System.Collections.Generic;
using Lanretor.Social;
using Lanretor.Util;
using Lanretor.PlayFab;
using UnityEngine;
using System;
using PlayFab.ClientModels;

// used by multiple layers in our game, so we need a data holder
public class LeaderboardManager : SingletonBehaviour<LeaderboardManager>,ILeaderboardSource
{

	public List<PlayerLeaderboardEntry> leaderboardListFriends;
	public List<PlayerLeaderboardEntry> leaderboardListGlobal;

	/// <summary>
	/// Counts FetchHighScores calls to decide when a full refresh happens.
	/// </summary>
	private int counter;

	// Use this for initialization
	void Start () {
	
	}

	public void ReloadAllHighScores()
	{
		SingletonBehaviour<LeaderboardManager>.Instance.leaderboardListGlobal = new List<PlayerLeaderboardEntry>();
		SingletonBehaviour<LeaderboardManager>.Instance.leaderboardListFriends = new List<PlayerLeaderboardEntry>();

		FetchHighScores();
	}

	public void FetchHighScores()
	{
		// Because of the post-increment, calls 0, 10, 20 and so on take the full branch. The first
		// call therefore always creates both lists before the other branch reads their Count.
		if(counter ++ % 10 == 0 )// give a full refresh every so often
		{
		 	SingletonBehaviour<LeaderboardManager>.Instance.leaderboardListGlobal = new List<PlayerLeaderboardEntry>();
			SingletonBehaviour<LeaderboardManager>.Instance.leaderboardListFriends = new List<PlayerLeaderboardEntry>();

			if(SingletonBehaviour<FacebookManager>.Instance.IsLoggedIn)
				SingletonBehaviour<PlayerDataManager>.Instance.GetLeaderBoardsFriends(FetchedLeaderBoardsFB);

			SingletonBehaviour<PlayerDataManager>.Instance.GetLeaderBoardsGlobal(FetchedLeaderBoardsGeneric);

		}else
		{
			// Between full refreshes, a list is requested again only while it is still empty.
			if(SingletonBehaviour<FacebookManager>.Instance.IsLoggedIn && leaderboardListFriends.Count <= 0)
				SingletonBehaviour<PlayerDataManager>.Instance.GetLeaderBoardsFriends(FetchedLeaderBoardsFB);

			if(leaderboardListGlobal.Count <= 0)
				SingletonBehaviour<PlayerDataManager>.Instance.GetLeaderBoardsGlobal(FetchedLeaderBoardsGeneric);

			// When the player is not logged in, any friends entries left over are dropped on this
			// path.
			if(!SingletonBehaviour<FacebookManager>.Instance.IsLoggedIn)
				SingletonBehaviour<LeaderboardManager>.Instance.leaderboardListFriends = new List<PlayerLeaderboardEntry>();
					
		}

	}

	/// <summary>
	/// Entries are appended, not replaced, so the list must be empty before the request. Both fetch
	/// paths ensure this: the full branch recreates the list, and the other branch only fetches
	/// when Count is zero.
	/// </summary>
	public void FetchedLeaderBoardsGeneric(PlayFabManager pfManager, List<PlayerLeaderboardEntry> leaderboards)
	{
		foreach(PlayerLeaderboardEntry playerScore in leaderboards)
		{
			SingletonBehaviour<LeaderboardManager>.Instance.leaderboardListGlobal.Add(playerScore);
		}
	}

	public void FetchedLeaderBoardsFB(PlayFabManager pfManager, List<PlayerLeaderboardEntry> leaderboards)
	{
		foreach(PlayerLeaderboardEntry playerScore in leaderboards)
				{
					SingletonBehaviour<LeaderboardManager>.Instance.leaderboardListFriends.Add(playerScore);
				}

	}

	public void DidClickLeaderboardItem (LeaderboardItem item)
	{
	}
}
