using System;
using System.Collections.Generic;
using Characters;
using Lanretor.Data;
using Lanretor.Events;
using Lanretor.PlayFab;
using Lanretor.Util;
using PlayFab.ClientModels;
using UniversalEvents;
using UnityEngine;

/// <summary>
/// Owns the player's save: the PlayerData in the PlayFabSyncManager's DataManager slot, and the
/// game-level reads and writes over it. Writes that callers do not save themselves save here;
/// progress that changes many times a run (quest and achievement tallies, coins of a run) is
/// saved by the caller at the end.
/// </summary>
public class PlayerDataManager : SingletonBehaviour<PlayerDataManager>
{
    /// <summary>
    /// Games a trial character is lent for. Choice: one run.
    /// </summary>
    private const int TRIAL_GAMES = 1;

    /// <summary>
    /// Each roll that misses a rarity raises that rarity's odds by this share of its base odds;
    /// a roll of the rarity sets them back to the base. Choice.
    /// </summary>
    private const float GACHA_KARMA_STEP = 0.1f;

    [SerializeField]
    private SkinIndexMapper skinIndexMapper;

    /// <summary>
    /// The PlayFab statistic that holds the best distance, and that the leaderboards rank.
    /// </summary>
    [SerializeField]
    private string leaderboardStatistic = "BestDistance";

    /// <summary>
    /// Null until the DataManager has loaded or created the save.
    /// </summary>
    public PlayerData SaveData
    {
        get
        {
            PlayFabSyncManager syncManager = PlayFabSyncManager.Instance;
            DataManager dataManager = DataManager.Instance;
            if (syncManager == null || dataManager == null)
            {
                return null;
            }
            return (PlayerData)dataManager.GetSaveData(syncManager.saveDataSlot);
        }
    }

    /// <summary>
    /// Writes the save to disk and syncs it to PlayFab. Before the first sync has started only
    /// the file is written, marked unsynced, so the sync uploads it.
    /// </summary>
    public void Save()
    {
        PlayFabSyncManager syncManager = PlayFabSyncManager.Instance;
        if (syncManager.IsInitialized)
        {
            syncManager.SaveAndSync();
        }
        else
        {
            SaveData.IsSynced = false;
            DataManager.Instance.SaveData(syncManager.saveDataSlot);
        }
    }

    /// <summary>
    /// Starts the player over, and reloads the game scene so that everything shows the new data.
    /// </summary>
    public void ResetData()
    {
        SaveData.ResetData();
        Save();
        EventManager.Instance.TriggerEvent(new ReloadGameScene());
    }

    #region Resources

    public double GetCoins()
    {
        return SaveData.PlayerInfo.Resources.Coins;
    }

    /// <summary>
    /// A negative amount spends coins. The coin counter counts the amount up after the delay,
    /// from GameManager.coinsBeforeGain, which the caller sets.
    /// </summary>
    public void AddCoins(double amount, float delay = 0f)
    {
        SaveData.PlayerInfo.Resources.Coins += amount;
        EventManager.Instance.TriggerEvent(new UpdateResourceEvent(delay, amount));
    }

    public void ConsumeCoins(double amount)
    {
        SaveData.PlayerInfo.Resources.Coins -= amount;
        Save();
        EventManager.Instance.TriggerEvent(new UpdateResourceEvent());
    }

    public int GetPigCoins()
    {
        return SaveData.PlayerInfo.Resources.PiggyCoins;
    }

    public void AddPigCoins(int amount)
    {
        SaveData.PlayerInfo.Resources.PiggyCoins += amount;
    }

    /// <summary>
    /// Empties the piggy bank, once its coins have been moved into the player's coins.
    /// </summary>
    public void ConsumePigCoins()
    {
        SaveData.PlayerInfo.Resources.PiggyCoins = 0;
        Save();
    }

    public void AddPremium(int amount)
    {
        SaveData.PlayerInfo.Resources.Premium += amount;
    }

    public bool IsCoinMultiplierBought()
    {
        return SaveData.PlayerInfo.Resources.CoinMult;
    }

    public int GetInAppsBoughtQuantity()
    {
        return SaveData.PlayerInfo.InAppsBought;
    }

    public int GetRewardedAdsViewCount()
    {
        return SaveData.PlayerInfo.RewardedAdsViewed;
    }

    public void AddRewardedAdsViewCount()
    {
        SaveData.PlayerInfo.RewardedAdsViewed++;
    }

    #endregion

    #region Characters and skins

    public string GetSelectedCharacterKey()
    {
        return SaveData.PlayerInfo.SelectedCharKey;
    }

    public void SetSelectedCharacterKey(string charKey)
    {
        SaveData.PlayerInfo.SelectedCharKey = charKey;
        Save();
    }

    public bool IsCharacterPurchased(string charKey)
    {
        RMCharacterPurchaseInfo info = FindCharacterInfo(charKey);
        return info != null && info.Ow;
    }

    /// <summary>
    /// Gives the player the character. True when it is new to them.
    /// </summary>
    public bool UnlockCharacter(string charKey)
    {
        RMCharacterPurchaseInfo info = InfoForCharacter(charKey);
        if (info.Ow)
        {
            return false;
        }
        info.Ow = true;
        return true;
    }

    public bool CharacterSkinUnlocked(string charKey, string skinKey)
    {
        RMCharacterPurchaseInfo info = FindCharacterInfo(charKey);
        return info != null && info.Sk.Contains(skinIndexMapper.GetSkinIndexForSkinKey(charKey, skinKey));
    }

    /// <summary>
    /// Gives the player the character's skin (without the character). True when it is new to
    /// them.
    /// </summary>
    public bool UnlockCharacterSkin(string charKey, string skinKey)
    {
        short index = SkinIndex(charKey, skinKey);
        RMCharacterPurchaseInfo info = InfoForCharacter(charKey);
        if (index < 0 || info.Sk.Contains(index))
        {
            return false;
        }
        info.Sk.Add(index);
        return true;
    }

    /// <summary>
    /// "default" for a character that was never dressed.
    /// </summary>
    public string GetEquippedAccessoryForCharacterKey(string charKey)
    {
        RMCharacterPurchaseInfo info = FindCharacterInfo(charKey);
        string skinKey = info != null ? skinIndexMapper.GetSkinKeyForSkinIndex(charKey, (short)info.Eq) : null;
        return skinKey ?? "default";
    }

    public void SetEquippedAccessoryForCharacterKey(string charKey, string skinKey)
    {
        short index = SkinIndex(charKey, skinKey);
        if (index < 0)
        {
            return;
        }
        InfoForCharacter(charKey).Eq = index;
        Save();
    }

    /// <summary>
    /// Records a character won from the gachapon. True when the player already had it: then
    /// the duplicate goes into the piggy bank instead.
    /// </summary>
    public bool SetcharacterGachaponed(string charKey, bool unlocked, CharacterRarity rarity)
    {
        bool isDuplicate = IsCharacterPurchased(charKey);
        if (isDuplicate)
        {
            AddPigCoins(Balance.GachaDuplicatePiggyBank(rarity));
        }
        else
        {
            InfoForCharacter(charKey).Ow = unlocked;
        }
        Save();
        return isDuplicate;
    }

    /// <summary>
    /// Records a skin won from the gachapon. True when the player already had it: then the
    /// duplicate goes into the piggy bank instead.
    /// </summary>
    public bool SetAccessoryGachaponed(string charKey, string skinKey, CharacterRarity rarity)
    {
        bool isDuplicate = !UnlockCharacterSkin(charKey, skinKey);
        if (isDuplicate)
        {
            AddPigCoins(Balance.GachaDuplicatePiggyBank(rarity));
        }
        Save();
        return isDuplicate;
    }

    public DateTime GetLastPlayDateForKey(string charKey)
    {
        return InfoForCharacter(charKey).LP;
    }

    public void SetLastPlayDateForKey(string charKey, DateTime date)
    {
        InfoForCharacter(charKey).LP = date;
    }

    public DateTime GetLastWatchedAdDateForKey(string charKey)
    {
        return InfoForCharacter(charKey).LB;
    }

    public void SetLastWatchedAdDateForKey(string charKey, DateTime date)
    {
        InfoForCharacter(charKey).LB = date;
    }

    /// <summary>
    /// A character is boosted for a day after the player watched an ad for its followers.
    /// </summary>
    public bool IsCharacterBoosted(string charKey)
    {
        return GetLastWatchedAdDateForKey(charKey).AddDays(1) > DateTime.Now;
    }

    public FollowersStatus GetFollowerStatusForKey(string charKey)
    {
        return (FollowersStatus)InfoForCharacter(charKey).FS;
    }

    public void SetFollowerStatusForKey(string charKey, FollowersStatus status)
    {
        InfoForCharacter(charKey).FS = (int)status;
    }

    /// <summary>
    /// Null when the save has no entry for the character.
    /// </summary>
    private RMCharacterPurchaseInfo FindCharacterInfo(string charKey)
    {
        foreach (RMCharacterPurchaseInfo info in SaveData.CharInfoList)
        {
            if (info.Id == charKey)
            {
                return info;
            }
        }
        return null;
    }

    /// <summary>
    /// The save's entry for the character; one is added, not owned, for a character that is
    /// newer than the save.
    /// </summary>
    private RMCharacterPurchaseInfo InfoForCharacter(string charKey)
    {
        RMCharacterPurchaseInfo info = FindCharacterInfo(charKey);
        if (info == null)
        {
            info = new RMCharacterPurchaseInfo();
            info.Id = charKey;
            SaveData.CharInfoList.Add(info);
        }
        return info;
    }

    private short SkinIndex(string charKey, string skinKey)
    {
        short index = skinIndexMapper.GetSkinIndexForSkinKey(charKey, skinKey);
        if (index < 0)
        {
            Debug.LogWarning("No skin index for " + charKey + "." + skinKey);
        }
        return index;
    }

    #endregion

    #region Gachapon

    /// <summary>
    /// Rolls a prize kind and rarity by the player's current odds.
    /// </summary>
    public GachaponRarity GenerateGachaRarity()
    {
        RMGachaponOdds odds = GetOdds();
        float[] weights =
        {
            odds.CommonCharOdds, odds.RareCharOdds, odds.EpicCharOdds,
            odds.CommonAccOdds, odds.RareAccOdds, odds.EpicAccOdds
        };
        GachaponRarity[] rarities =
        {
            GachaponRarity.CommonCharacter, GachaponRarity.RareCharacter, GachaponRarity.EpicCharacter,
            GachaponRarity.CommonAccessory, GachaponRarity.RareAccessory, GachaponRarity.EpicAccessory
        };

        float total = 0f;
        foreach (float weight in weights)
        {
            total += weight;
        }
        float roll = UnityEngine.Random.Range(0f, total);
        for (int i = 0; i < weights.Length; i++)
        {
            roll -= weights[i];
            if (roll < 0f)
            {
                return rarities[i];
            }
        }
        return GachaponRarity.CommonAccessory;
    }

    /// <summary>
    /// Karma after a roll: each roll without a rare prize makes rare prizes likelier, and each
    /// roll without an epic one makes epic prizes likelier, until one comes.
    /// </summary>
    public void UpdateOdds(GachaponRarity rarity)
    {
        RMGachaponOdds odds = GetOdds();
        CharacterRarity rolled = CharacterData.ConverRarity(rarity);

        odds.RareFreebieCount = rolled == CharacterRarity.Rare ? 0 : odds.RareFreebieCount + 1;
        odds.EpicFreebieCount = rolled == CharacterRarity.Epic ? 0 : odds.EpicFreebieCount + 1;

        float rareKarma = 1f + GACHA_KARMA_STEP * (float)odds.RareFreebieCount;
        float epicKarma = 1f + GACHA_KARMA_STEP * (float)odds.EpicFreebieCount;
        odds.RareCharOdds = Balance.GO_RARE_CHAR_BASE * rareKarma;
        odds.RareAccOdds = Balance.GO_RARE_SKIN_BASE * rareKarma;
        odds.EpicCharOdds = Balance.GO_EPIC_CHAR_BASE * epicKarma;
        odds.EpicAccOdds = Balance.GO_EPIC_SKIN_BASE * epicKarma;
    }

    public RMGachaponOdds GetOdds()
    {
        return SaveData.PlayerInfo.GachaOdds;
    }

    #endregion

    #region Trial

    public bool IsRunningTrial()
    {
        return SaveData.TrialInfo.IsTrying;
    }

    /// <summary>
    /// The character last offered or lent for a trial.
    /// </summary>
    public CharacterSkinItem GetTrialSkinItem()
    {
        return SaveData.TrialInfo.TrialCharacter;
    }

    public void SetTrialCharacter(CharacterSkinItem item)
    {
        SaveData.TrialInfo.SetNextTrialCharacter(item.characterKey, item.skinKey);
        Save();
    }

    /// <summary>
    /// Lends the character for the next TRIAL_GAMES runs.
    /// </summary>
    public void StartTrialCharacter(CharacterSkinItem item)
    {
        RMTrialInfo trial = SaveData.TrialInfo;
        trial.SetNextTrialCharacter(item.characterKey, item.skinKey);
        trial.IsTrying = true;
        trial.HasTried = false;
        trial.TriesLeft = TRIAL_GAMES;
        Save();
    }

    /// <summary>
    /// Ends the trial; the character is then offered for sale (ShowBundleOffer).
    /// </summary>
    public void EndTrial()
    {
        StopTrial();
        Save();
    }

    /// <summary>
    /// After a trial offer: the next offer comes after TRIAL_COUNTER_ACCEPT more games, and an
    /// accepted offer is the day's trial.
    /// </summary>
    public void ResetTrialCounter(bool accepted)
    {
        RMTrialInfo trial = SaveData.TrialInfo;
        trial.GamesUntilTrial = Balance.TRIAL_COUNTER_ACCEPT;
        if (accepted)
        {
            trial.LastTrialDate = DateTime.Now;
        }
        Save();
    }

    /// <summary>
    /// Forgets the trial's state once its follow-up offer is shown; the character's keys stay.
    /// </summary>
    public void ClearTrialInfo()
    {
        RMTrialInfo trial = SaveData.TrialInfo;
        trial.IsTrying = false;
        trial.HasTried = false;
        trial.TriesLeft = 0;
    }

    /// <summary>
    /// A trial is offered when none runs, enough games were played since the last offer, and a
    /// day has passed since the last trial.
    /// </summary>
    public bool ShowTrialCharacter()
    {
        RMTrialInfo trial = SaveData.TrialInfo;
        return !trial.IsTrying && trial.GamesUntilTrial <= 0 && trial.LastTrialDate.AddDays(1) <= DateTime.Now;
    }

    /// <summary>
    /// After a finished trial, the character is offered for sale unless the player owns it.
    /// </summary>
    public bool ShowBundleOffer()
    {
        RMTrialInfo trial = SaveData.TrialInfo;
        return trial.HasTried && !trial.IsTrying && !IsCharacterPurchased(trial.TrialCharacter.characterKey);
    }

    private void StopTrial()
    {
        RMTrialInfo trial = SaveData.TrialInfo;
        trial.IsTrying = false;
        trial.HasTried = true;
        trial.TriesLeft = 0;
    }

    #endregion

    #region Games and records

    /// <summary>
    /// Counts a finished run: a trial run uses up a trial game, any other brings the next trial
    /// offer a game closer.
    /// </summary>
    public void DidFinishGame()
    {
        SaveData.PlayerInfo.TotalPlayedGames++;
        RMTrialInfo trial = SaveData.TrialInfo;
        if (trial.IsTrying)
        {
            trial.TriesLeft--;
            if (trial.TriesLeft <= 0)
            {
                StopTrial();
            }
        }
        else if (trial.GamesUntilTrial > 0)
        {
            trial.GamesUntilTrial--;
        }
    }

    public int GetTotalGamesPlayedCount()
    {
        return SaveData.PlayerInfo.TotalPlayedGames;
    }

    public void SetTopCoins(int coins)
    {
        if (coins > SaveData.PlayerStats.BestCoins)
        {
            SaveData.PlayerStats.BestCoins = coins;
        }
    }

    /// <summary>
    /// A new best distance also goes to the leaderboard, when logged in to PlayFab.
    /// </summary>
    public void SetTopDistance(int distance)
    {
        if (distance > SaveData.PlayerStats.BestDistance)
        {
            SaveData.PlayerStats.BestDistance = distance;
            if (PlayFabManager.Instance.IsLoggedIn)
            {
                PlayFabManager.Instance.SubmitLeaderboardScore(leaderboardStatistic, new EncryptedInt(distance));
            }
        }
    }

    public void GetLeaderBoardsFriends(Action<PlayFabManager, List<PlayerLeaderboardEntry>> callback)
    {
        PlayFabManager.Instance.FetchLeaderboardFeaturedScores100(leaderboardStatistic, true, callback, LeaderboardFetchFailed);
    }

    public void GetLeaderBoardsGlobal(Action<PlayFabManager, List<PlayerLeaderboardEntry>> callback)
    {
        PlayFabManager.Instance.FetchLeaderboardFeaturedScores100(leaderboardStatistic, false, callback, LeaderboardFetchFailed);
    }

    private void LeaderboardFetchFailed(PlayFabManager manager, string error)
    {
        Debug.LogWarning("Leaderboard fetch failed: " + error);
    }

    #endregion

    #region Tutorial

    public bool IsTutorialKeyAdded(string key)
    {
        return SaveData.PlayerInfo.TutorialKeys.Contains(key);
    }

    public void AddTutorialKey(string key)
    {
        if (!IsTutorialKeyAdded(key))
        {
            SaveData.PlayerInfo.TutorialKeys.Add(key);
            Save();
        }
    }

    #endregion

    #region Daily quests

    public bool IsSlot2Purchased()
    {
        return SaveData.PlayerInfo.DQSlot2Purchased;
    }

    public bool IsSlot3Purchased()
    {
        return SaveData.PlayerInfo.DQSlot3Purchased;
    }

    public void SetSlot2Purchased(bool purchased)
    {
        SaveData.PlayerInfo.DQSlot2Purchased = purchased;
        Save();
    }

    public void SetSlot3Purchased(bool purchased)
    {
        SaveData.PlayerInfo.DQSlot3Purchased = purchased;
        Save();
    }

    /// <summary>
    /// The quest in slot 0, 1 or 2; null while the slot has none.
    /// </summary>
    public RMDailyQuestInfo GetDailyQuestAtIndex(int index)
    {
        RMPlayerInfo info = SaveData.PlayerInfo;
        switch (index)
        {
            case 0:
                return info.DQ1;
            case 1:
                return info.DQ2;
            case 2:
                return info.DQ3;
            default:
                return null;
        }
    }

    public void SetDailyQuestAtIndex(int index, RMDailyQuestInfo quest)
    {
        RMPlayerInfo info = SaveData.PlayerInfo;
        switch (index)
        {
            case 0:
                info.DQ1 = quest;
                break;
            case 1:
                info.DQ2 = quest;
                break;
            case 2:
                info.DQ3 = quest;
                break;
        }
        RMAnalyticsHelper.OnQuestStarted(quest.Key, quest.Count);
        Save();
    }

    /// <summary>
    /// Numbers quests in the order they are given: the number for a new quest.
    /// </summary>
    public int AssignQuestCount()
    {
        return ++SaveData.PlayerInfo.DQCount;
    }

    /// <summary>
    /// The quests the player can still work on or claim, in the slots they have.
    /// </summary>
    public int GetCurrentQuestCount()
    {
        int count = 0;
        for (int i = 0; i < 3; i++)
        {
            bool slotOpen = i == 0 || (i == 1 && IsSlot2Purchased()) || (i == 2 && IsSlot3Purchased());
            RMDailyQuestInfo quest = GetDailyQuestAtIndex(i);
            if (slotOpen && quest != null && !quest.IsClaimed)
            {
                count++;
            }
        }
        return count;
    }

    public void UpdateDailyQuest1(int progress)
    {
        UpdateDailyQuest(0, progress);
    }

    public void UpdateDailyQuest2(int progress)
    {
        UpdateDailyQuest(1, progress);
    }

    public void UpdateDailyQuest3(int progress)
    {
        UpdateDailyQuest(2, progress);
    }

    /// <summary>
    /// Progress is kept in the save already; a completed quest is saved at once.
    /// </summary>
    public void SetDailyQuestCompleted(int index)
    {
        RMDailyQuestInfo quest = GetDailyQuestAtIndex(index);
        RMAnalyticsHelper.OnQuestCompleted(new QuestCompletedData { questID = quest.Key, questNumber = quest.Count, coins = (int)GetCoins() });
        Save();
    }

    /// <summary>
    /// Pays the quest's reward; the coin counter counts it up as the claim's coin burst lands.
    /// </summary>
    public void ClaimQuestReward(int index, int reward)
    {
        RMDailyQuestInfo quest = GetDailyQuestAtIndex(index);
        quest.IsClaimed = true;
        SingletonBehaviour<GameManager>.Instance.coinsBeforeGain = (int)GetCoins();
        AddCoins(reward, SingletonBehaviour<CoinBurstSpawner>.Instance.coinBurstDuration);
        RMAnalyticsHelper.OnQuestRewardClaimed(new QuestRewardClaimedData { questID = quest.Key, questNumber = quest.Count, coinsReceived = reward, coins = (int)GetCoins() });
        Save();
    }

    public DateTime GetDailyQuestDate()
    {
        return SaveData.PlayerInfo.DailyQuestDate;
    }

    public void SetDailyQuestDate(DateTime date)
    {
        SaveData.PlayerInfo.DailyQuestDate = date;
    }

    public int GetDQDifficultyIndex()
    {
        return SaveData.PlayerInfo.DQDifficultyIndex;
    }

    public void SetDQDifficultyIndex(int index)
    {
        SaveData.PlayerInfo.DQDifficultyIndex = index;
    }

    private void UpdateDailyQuest(int index, int progress)
    {
        RMDailyQuestInfo quest = GetDailyQuestAtIndex(index);
        if (quest != null)
        {
            quest.Progress = progress;
        }
    }

    #endregion

    #region Post-game ads

    public DateTime GetDailyPostGameAdDate()
    {
        return SaveData.PlayerInfo.DailyPostGameAdDate;
    }

    public void SetDailyPostGameAdDate(DateTime date)
    {
        SaveData.PlayerInfo.DailyPostGameAdDate = date;
    }

    /// <summary>
    /// The post-game ads the player may still watch today.
    /// </summary>
    public int GetDailyPostGameAdViews()
    {
        return SaveData.PlayerInfo.DailyPostAdViews;
    }

    public void SetDailyPostGameAdViews(int views)
    {
        SaveData.PlayerInfo.DailyPostAdViews = views;
        Save();
    }

    public void ResetDailyPostGameAdViews()
    {
        SaveData.PlayerInfo.DailyPostAdViews = Balance.MAX_DAILY_POST_AD_VIEWS;
        Save();
    }

    #endregion

    #region Achievements

    public bool GetAchievementClaimStatus(string id)
    {
        bool claimed;
        SaveData.PlayerStats.AchClaimStatus.TryGetValue(id, out claimed);
        return claimed;
    }

    public void SetAchievementClaim(string id, bool claimed)
    {
        SaveData.PlayerStats.AchClaimStatus[id] = claimed;
        Save();
    }

    public bool GetAchievementCompletionNotified(string id)
    {
        bool notified;
        SaveData.PlayerStats.AchCompletionNotified.TryGetValue(id, out notified);
        return notified;
    }

    public void SetAchievementCompletionNotified(string id, bool notified)
    {
        SaveData.PlayerStats.AchCompletionNotified[id] = notified;
        Save();
    }

    public double GetAchievementTallyProgress(string tallyId)
    {
        double progress;
        SaveData.PlayerStats.AchTallies.TryGetValue(tallyId, out progress);
        return progress;
    }

    public void SetAchievementTallyProgress(string tallyId, int progress)
    {
        SaveData.PlayerStats.AchTallies[tallyId] = progress;
    }

    #endregion
}
