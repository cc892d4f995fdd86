/*
 * Serializable record of per-player progress: resources, daily quest slots, ad counters, coin
 * collection timing, gacha odds and tutorial keys. Each date is held as a private string in a
 * fixed text pattern ending in a literal Z. It is exposed through a DateTime property that parses
 * on every get and reformats on set. The constructor fills every date string, so the getters can
 * parse from the first access.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

// =========================================================================================== //
// CLASS: RMPlayerInfo
// . Container for all properties of RM that are directly tied to the player, and will be saved.
// =========================================================================================== //

[System.Serializable]
public class RMPlayerInfo
{
    public RMResources Resources;

    public int DQCount;
    public bool DQSlot2Purchased;
    public bool DQSlot3Purchased;
    public int DQDifficultyIndex;

    public RMDailyQuestInfo DQ1;
    public RMDailyQuestInfo DQ2;
    public RMDailyQuestInfo DQ3;

    private string _dailyQuestDate;
    public DateTime DailyQuestDate
    {
        // The \T and \Z escapes make T and Z literal characters, so the result is a DateTime of
        // unspecified kind with no UTC conversion; the null provider means the current culture is
        // used.
        get { return DateTime.ParseExact(_dailyQuestDate, "yyyy-MM-dd\\THH:mm:ss\\Z", null); }
        set
        {
            // The setter rewrites the string only when the value differs from the parsed one.
            // Seconds are the finest unit kept, so a value differing only in milliseconds compares
            // unequal, is stored, and loses its milliseconds.
            if (!value.Equals(DateTime.ParseExact(_dailyQuestDate, "yyyy-MM-dd\\THH:mm:ss\\Z", null)))
            {
                _dailyQuestDate = value.ToString("yyyy-MM-dd\\THH:mm:ss\\Z");
            }
        }
    }

    public int RewardedAdsViewed;

    public int DailyPostAdViews;

    private string _dailyPostGameAdDate;
    public DateTime DailyPostGameAdDate
    {
        get { return DateTime.ParseExact(_dailyPostGameAdDate, "yyyy-MM-dd\\THH:mm:ss\\Z", null); }
        set
        {
            if (!value.Equals(DateTime.ParseExact(_dailyPostGameAdDate, "yyyy-MM-dd\\THH:mm:ss\\Z", null)))
            {
                _dailyPostGameAdDate = value.ToString("yyyy-MM-dd\\THH:mm:ss\\Z");
            }
        }
    }

    private string _lastDataResetDate;
    public DateTime LastDataResetDate
    {
        get { return DateTime.ParseExact(_lastDataResetDate, "yyyy-MM-dd\\THH:mm:ss\\Z", null); }
        set
        {
            if (!value.Equals(DateTime.ParseExact(_lastDataResetDate, "yyyy-MM-dd\\THH:mm:ss\\Z", null)))
            {
                _lastDataResetDate = value.ToString("yyyy-MM-dd\\THH:mm:ss\\Z");
            }
        }
    }

    private string _coinsLastCollected;
    public DateTime CoinsLastCollected
    {
        get { return DateTime.ParseExact(_coinsLastCollected, "yyyy-MM-dd\\THH:mm:ss\\Z", null); }
        set
        {
            if (!value.Equals(DateTime.ParseExact(_coinsLastCollected, "yyyy-MM-dd\\THH:mm:ss\\Z", null)))
            {
                _coinsLastCollected = value.ToString("yyyy-MM-dd\\THH:mm:ss\\Z");
            }
        }
    }

    public double CoinCollectInterval;

    public int InAppsBought;

    public int TotalPlayedGames;

    public string SelectedCharKey;

    public RMGachaponOdds GachaOdds;

    public List<string> TutorialKeys;

    public RMPlayerInfo()
    {
        this.CoinCollectInterval = 0;
        DQSlot2Purchased = false;
        DQSlot3Purchased = false;
        InAppsBought = 0;
        RewardedAdsViewed = 0;
        TotalPlayedGames = 0;
        DailyPostAdViews = Balance.MAX_DAILY_POST_AD_VIEWS;

        Resources = new RMResources();
        GachaOdds = new RMGachaponOdds ();

        TutorialKeys = new List<string>();

        _lastDataResetDate = DateTime.Now.ToString("yyyy-MM-dd\\THH:mm:ss\\Z");
        // Backdating by five minutes makes CoinsLastCollected already five minutes old for a new
        // player.
        _coinsLastCollected = DateTime.Now.AddMinutes(-5f).ToString("yyyy-MM-dd\\THH:mm:ss\\Z");
        _dailyQuestDate = DateTime.Now.ToString("yyyy-MM-dd\\THH:mm:ss\\Z");
        _dailyPostGameAdDate = DateTime.Now.ToString("yyyy-MM-dd\\THH:mm:ss\\Z");
    }
}
