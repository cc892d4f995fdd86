/*
 * Manages per-character Rivr save data held in PlayerDataManager's SaveData.RivrDic: follower
 * counts, five stored upgrade levels and posts, plus a coin collection timer. Bonus lookups find
 * an entry in rivrUpgradeList and read its value at the character's stored level, and follower
 * caps and collected coins build on those bonuses. Upgrade setters and the coin-changing methods
 * call PlayerDataManager.Save right after changing data, while follower changes do not. Coin
 * collection uses one CoinsLastCollected timestamp and one cycling interval index shared by every
 * character.
 */
using System.Collections.Generic;
using Lanretor.Util;
using UnityEngine;
using Characters;
using System;
using System.IO;

public class RivrDataManager : SingletonBehaviour<RivrDataManager>{
	/// <summary>
	/// Supplies the upgrade definitions, the base follower limit and the base coin rate per
	/// follower.
	/// </summary>
	public RivrUpgradeList rivrUpgradeList;
	/// <summary>
	/// Supplies post message keys by level and the commenters for generated posts.
	/// </summary>
	public RivrUserList rivrUserList;
	#region BONUS
	/// <summary>
	/// Each wrapper below passes a fixed upgrade key to GetBonusForUpgrade; the percent bonuses are
	/// turned into multipliers elsewhere in this class by adding 1.
	/// </summary>
	public double GetBonusCoinLimit(string characterKey){
		return GetBonusForUpgrade("thm",characterKey);
	}
	public double GetBonusPercentFollowers(string characterKey){
		return GetBonusForUpgrade("cmr",characterKey);
	}
	public double GetBonusPercentCoins(string characterKey){
		return GetBonusForUpgrade("stk",characterKey);
	}
	public double GetBonusReductionOnCollectionInterval(string characterKey){
		return GetBonusForUpgrade("prt",characterKey);
	}
	public double GetBonusPercentReduceDecay(string characterKey){
		return GetBonusForUpgrade("wrt",characterKey);
	}
	public double GetBonusFollowerLimit(string characterKey){
		return GetBonusForUpgrade("act",characterKey);
	}
	/// <summary>
	/// Takes the first list entry whose key matches and reads the character's stored level for it.
	/// A level of 0, or no matching entry, gives 0. For example, a stored level of 3 reads
	/// levelData[2].
	/// </summary>
	public double GetBonusForUpgrade(string upgradeKey,string characterKey){
		foreach(RivrUpgradeData urd in rivrUpgradeList.GetRivrUpgradeList()){
			if(urd.upgradeKey == upgradeKey){
				int level = 0;
				if(upgradeKey == "thm"){ level = GetThemeProgressForKey(characterKey); }
				if(upgradeKey == "cmr"){ level = GetCameraProgressForKey(characterKey); }
				if(upgradeKey == "stk"){ level = GetStickersProgressForKey(characterKey); }
				if(upgradeKey == "wrt"){ level = GetWritersProgressForKey(characterKey); }
				if(upgradeKey == "act"){ level = GetAccountProgressForKey(characterKey); }
				if(level == 0){
					return 0;
				}else{
					level --; //since the 0th element is empty.
				}
				return urd.levelData[level].upgradeValue;
			}
		}
		return 0;
	}
	#endregion
	#region FOLLOWERS
	
	/// <summary>
	/// The status is chosen from the sign of amount before clamping, so a gain that hits the cap
	/// still reports Up. Nothing is saved here.
	/// </summary>
	public void AddFollowersForKey(string key,int amount){
				if(amount>0){
			PlayerDataManager.Instance.SetFollowerStatusForKey(key,FollowersStatus.Up);
		}else if(amount < 0){
			PlayerDataManager.Instance.SetFollowerStatusForKey(key,FollowersStatus.Down);
		}else{
			PlayerDataManager.Instance.SetFollowerStatusForKey(key,FollowersStatus.Equal);
		}
		RivrData rivrData = PlayerDataManager.Instance.SaveData.RivrDic[key]; 
		rivrData.F += amount;
		// The cap is recomputed on every call, and both terms are truncated to int separately. For
		// example, a base of 1000 and a bonus of 250 give 1250, so F = 1200 plus 100 is clamped to
		// 1250.
		int maxFollowers = (int) rivrUpgradeList.baseMaxFollowers + (int)GetBonusFollowerLimit(key);
		if(rivrData.F > maxFollowers){
			rivrData.F = maxFollowers;
		}
		if(rivrData.F < 0){
			rivrData.F = 0;
		}
	}

	/// <summary>
	/// Followers come from a run's score and coins, scaled by the follower bonus. For example,
	/// score 10 and coins 4 give (int)(12.5 + 6 + 1) = 19. A bonus of 0.1 then gives (int)(19 ×
	/// 1.1) = 20.
	/// </summary>
	public void AddFollowersForKey(string key,float score,int coins){
		RivrData rivrData = PlayerDataManager.Instance.SaveData.RivrDic[key]; 
		
		double bonusFollowers = 1 + GetBonusPercentFollowers(key);

		int newFollowers = (int) (score * 1.25 + coins * 1.5 + 1);

		print("newFollowersOld:" + newFollowers);
		newFollowers = (int) (newFollowers * bonusFollowers);
		print("newFollowersNew:" + newFollowers + " bonus: " + bonusFollowers);

		rivrData.F += newFollowers;
		int maxFollowers = (int) rivrUpgradeList.baseMaxFollowers + (int)GetBonusFollowerLimit(key);
		print("maxFollowers:" + maxFollowers);
		if(rivrData.F > maxFollowers){
			rivrData.F = maxFollowers;
		}
		if(rivrData.F < 0){
			rivrData.F = 0;
		}
		// This uses newFollowers before clamping, so the status reflects the gain even when F was
		// capped or floored.
		if(newFollowers>0){
			PlayerDataManager.Instance.SetFollowerStatusForKey(key,FollowersStatus.Up);
		}else if(newFollowers < 0){
			PlayerDataManager.Instance.SetFollowerStatusForKey(key,FollowersStatus.Down);
		}else{
			PlayerDataManager.Instance.SetFollowerStatusForKey(key,FollowersStatus.Equal);
		}


	}
	public int GetFollowersForKey(string key){
		RivrData rivrData = PlayerDataManager.Instance.SaveData.RivrDic[key]; 
		return rivrData.F;
	}
	#endregion FOLLOWERS.

	#region COINS
	/// <summary>
	/// The stamped time is the start point for both TimeRemainingToCollect and GetCoinsToCollect.
	/// </summary>
	public void UpdateCoinsCollected(){
		PlayerDataManager.Instance.SaveData.PlayerInfo.CoinsLastCollected = System.DateTime.Now;
		PlayerDataManager.Instance.Save();
	}
	public void RetrieveCoinsToCollectForKey(double amount){
		PlayerDataManager.Instance.AddCoins(amount);
		PlayerDataManager.Instance.Save();
	}
	public void UpdateCollectInterval(){
		// The pre-increment runs before the modulo, so the index steps 0→1→…→5 and then 5 becomes
		// 6 % 6 = 0. This keeps it within the cases of GetCollectInterval.
		PlayerDataManager.Instance.SaveData.PlayerInfo.CoinCollectInterval = 
		++ PlayerDataManager.Instance.SaveData.PlayerInfo.CoinCollectInterval % 6;
		PlayerDataManager.Instance.Save();

	}
	#endregion

	#region UPGRADES
	/// <summary>
	/// The upgrade can be raised only while the stored level for that key is below maxLevel. Any
	/// key outside the five handled here returns false.
	/// </summary>
	public bool CanUpgradeRivrUpgradeWith(string characterKey,string upgradeKey){
		RivrData rivrData = PlayerDataManager.Instance.SaveData.RivrDic[characterKey];
		RivrUpgradeData rivrUpgradeData = rivrUpgradeList.GetUpgradeDataForKey(upgradeKey);
		if(upgradeKey == "thm"){
			return rivrData.U.T < rivrUpgradeData.maxLevel;
		}else if(upgradeKey == "cmr"){
			return rivrData.U.C < rivrUpgradeData.maxLevel;
		}else if(upgradeKey == "stk"){
			return rivrData.U.S < rivrUpgradeData.maxLevel;
		}else if(upgradeKey == "wrt"){
			return rivrData.U.W < rivrUpgradeData.maxLevel;
		}else if(upgradeKey == "act"){
			return rivrData.U.A < rivrUpgradeData.maxLevel;
		}
		return false;
	}

	/// <summary>
	/// Each Add…Progress method shifts one stored level by amount and saves at once. The matching
	/// Get… method returns that field, which the bonus lookups read.
	/// </summary>
	public void AddThemeProgressForKey(string key,int amount){
		RivrData rivrData = PlayerDataManager.Instance.SaveData.RivrDic[key]; 
		rivrData.U.T += amount;
		PlayerDataManager.Instance.Save();
	}
	public int GetThemeProgressForKey(string key){
		RivrData rivrData = PlayerDataManager.Instance.SaveData.RivrDic[key]; 
		return rivrData.U.T;
	}

	public void AddCameraProgressForKey(string key,int amount){
		RivrData rivrData = PlayerDataManager.Instance.SaveData.RivrDic[key]; 
		rivrData.U.C += amount;
		PlayerDataManager.Instance.Save();
	}
	public int GetCameraProgressForKey(string key){
		RivrData rivrData = PlayerDataManager.Instance.SaveData.RivrDic[key]; 
		return rivrData.U.C;
	}

	public void AddStickersProgressForKey(string key,int amount){
		RivrData rivrData = PlayerDataManager.Instance.SaveData.RivrDic[key]; 
		rivrData.U.S += amount;
		PlayerDataManager.Instance.Save();
	}
	public int GetStickersProgressForKey(string key){
		RivrData rivrData = PlayerDataManager.Instance.SaveData.RivrDic[key]; 
		return rivrData.U.S;
	}

	public void AddWritersProgressForKey(string key,int amount){
		RivrData rivrData = PlayerDataManager.Instance.SaveData.RivrDic[key]; 
		rivrData.U.W += amount;
		PlayerDataManager.Instance.Save();
	}
	public int GetWritersProgressForKey(string key){
		RivrData rivrData = PlayerDataManager.Instance.SaveData.RivrDic[key]; 
		return rivrData.U.W;
	}

	public void AddAccountProgressForKey(string key,int amount){
		RivrData rivrData = PlayerDataManager.Instance.SaveData.RivrDic[key]; 
		rivrData.U.A += amount;
		PlayerDataManager.Instance.Save();
	}
	public int GetAccountProgressForKey(string key){
		RivrData rivrData = PlayerDataManager.Instance.SaveData.RivrDic[key]; 
		return rivrData.U.A;
	}
	#endregion



	/// <summary>
	/// Intro posts use a fixed message key and get no likes or comments.
	/// </summary>
	public RivrPost GeneratorIntroPost(string url){
		string messageKey = "intropost";
		return GeneratePost(url,messageKey,true);
	}
	public RivrPost GeneratePost(string url,int level){
		string messageKey = rivrUserList.GetPostKey(level);
		return GeneratePost(url,messageKey,false);
	}

	/// <summary>
	/// Non-intro posts get three like counts in 1..999, since the int upper bound is exclusive.
	/// They also get three comments, with the list of users picked so far passed to each
	/// RandomCommenter call.
	/// </summary>
	public RivrPost GeneratePost(string url,string messageKey, bool isIntro = false){
		RivrPost post = new RivrPost(System.DateTime.Now,url,messageKey,isIntro);
		if(!isIntro){
			post.AddLike(LikeType.Hrt,UnityEngine.Random.Range(1,1000));
			post.AddLike(LikeType.LOL,UnityEngine.Random.Range(1,1000));
			post.AddLike(LikeType.Wow,UnityEngine.Random.Range(1,1000));
			List<int> commentTimes = new List<int>();
			List<int> commentDelays = new List<int>();
			List<string> users = new List<string>();
			for(int i = 0 ; i < 3  ; i ++){
				string user = rivrUserList.RandomCommenter(users);
				users.Add(user);
				// commentMessageKey falls in 1..4 because the int upper bound is exclusive.
				int commentMessageKey = UnityEngine.Random.Range(1,5);
				post.AddComment(user,commentMessageKey);
			}
		}
		return post;
	}

	/// <summary>
	/// The post's message key comes from the character's writer level. The post is then stored
	/// under the character key and saved.
	/// </summary>
	public RivrPost AddRivrPost(string key, string url){
		int level = GetWritersProgressForKey(key);
		string messageKey = rivrUserList.GetPostKey(level);
		RivrPost post = GeneratePost(url,messageKey);
		PlayerDataManager.Instance.SaveData.LocalSettings.AddRivrPost(post,key);
		PlayerDataManager.Instance.Save();
		return post;
	}

	//Need reference to a local Character Picture Path
	public string GetURLForIMGKey(string key){
		return Application.persistentDataPath + "/" + key + ".png";
	}

	/// <summary>
	/// Counts upgrades still below maxLevel whose price at levelData[storedLevel] is within the
	/// current coins. The stored level indexes the array directly, so level 2 checks levelData[2].
	/// </summary>
	public int GetAffordableUpgrades(string characterKey){
		int numAffordable = 0;
		RivrData rivrData = PlayerDataManager.Instance.SaveData.RivrDic[characterKey];

		foreach(RivrUpgradeData urd in rivrUpgradeList.GetRivrUpgradeList()){
			int levelData = rivrData.U.GetUpgradesValueForKey(urd.upgradeKey);

			if(levelData < urd.maxLevel){
				RivrUpgradeLevelData urlvl = urd.levelData[levelData];

				if(urlvl.price <= PlayerDataManager.Instance.GetCoins()){
					numAffordable ++;
				}
			}
		}
		return numAffordable;
	}


	/// <summary>
	/// Interval indices 0..5 map to 5 minutes, 15 minutes, 30 minutes, 1 hour, 3 hours and 6 hours,
	/// in seconds. Any other result keeps the 300 default.
	/// </summary>
	public double GetCollectInterval(){
		double intervalTime = 300;

		switch ((int)PlayerDataManager.Instance.SaveData.PlayerInfo.CoinCollectInterval % 6){
			case 0 :
				intervalTime = 300;
				break;
			case 1:
				intervalTime = 900;
				break;
			case 2 : 
				intervalTime = 1800;
				break;
			case 3:
				intervalTime = 3600;
				break;
			case 4:
				intervalTime = 10800;
				break;
			case 5:
				intervalTime = 21600;
				break;
		}
		return intervalTime;
	}
	/// <summary>
	/// With a 900 s interval and 200.7 s elapsed, this returns (int)699.3 = 699. Once the interval
	/// has passed, it returns 0.
	/// </summary>
	public double TimeRemainingToCollect(){
		DateTime currentDT = DateTime.Now;
		DateTime oldDT = PlayerDataManager.Instance.SaveData.PlayerInfo.CoinsLastCollected;
		TimeSpan t  = currentDT - oldDT;

		double intervalTime = GetCollectInterval();

		int timeRemaining = (int) (intervalTime - t.TotalSeconds);
		if(timeRemaining < 0){ 
			timeRemaining = 0;
		}
		return timeRemaining;
	}


	/// <summary>
	/// Starts from a flat 100 and adds one share for each purchased character. Every share is
	/// measured from the same CoinsLastCollected time.
	/// </summary>
	public double GetCoinsToCollect(){
		double amountToCollect = 100f;
		string characterKey = string.Empty;
		foreach(CharacterData charData in GameDataManager.Instance.CharacterList.GetAll()){
			if(PlayerDataManager.Instance.IsCharacterPurchased(charData.key)){
				characterKey = charData.key;
				RivrData savedData = PlayerDataManager.Instance.SaveData.RivrDic[characterKey];
				
				DateTime startTime = PlayerDataManager.Instance.SaveData.PlayerInfo.CoinsLastCollected;
				DateTime endTime = System.DateTime.Now;
				TimeSpan t  = endTime - startTime;

				int fans = savedData.F; 
				double baseRate = Lanretor.Util.SingletonBehaviour<RivrDataManager>.Instance.rivrUpgradeList.baseCoinRatePerFollower;
				// For example, a rate of 0.5 with 120 fans gives 60 per hour, which is 1 per
				// minute. 90.8 minutes elapsed counts as 90 whole minutes, so the share is 90
				// coins.
				double coinsForAllFans = baseRate * fans; 
				double coinsPerMinute = coinsForAllFans / 60;
				int totalMinutes = (int) t.TotalMinutes;
				double amount = totalMinutes * coinsPerMinute;
				double secondsOver = (int) (t.TotalSeconds % 60);
				endTime = endTime.AddSeconds(-secondsOver);
				
		
				// A 0.2 coin bonus turns 90 into 108.
				double bonusPercentCoins = 1 + Lanretor.Util.SingletonBehaviour<RivrDataManager>.Instance.GetBonusPercentCoins(characterKey);
				amount = amount * bonusPercentCoins;

				amountToCollect += amount;
			}
		}
		return amountToCollect;
	}

	/// <summary>
	/// Keys 0 to 7 each map to a fixed line, and any other int gets the default case.
	/// </summary>
	public string GetPostMessageForKey(int key){
		string msg = "Look ma, no hands!";
		switch(key){
			case 0:
				msg = "Glub glub glub.";
				break;
			case 1:
				msg = "Top of the world!";
				break;
			case 2:
				msg = "Just gotta go for it.";
				break;	
			case 3:
				msg = "Pro stunt man on the river.";
				break;
			case 4:
				msg = "Muscle gets you a long way.";
				break;
			case 5:
				msg = "Feeling in the morning.";
				break;
			case 6:
				msg = "I'm a fighting dreamer.";
				break;
			case 7:
				msg = "Light at the end of the tunnel";
				break;
			default:
				msg = "Started from the bottom!";
				break;
		}
		return msg;
	}
}
