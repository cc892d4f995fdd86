/*
 * Holds a player's save data: currency, stats, trial state, local settings, gift and promo lists,
 * per-character purchase records and per-character RivrData. ResetData builds defaults from
 * GameDataManager's character list. GetUserData turns this state into six JSON strings keyed for
 * PlayFab UserData, and IngestUserData reads the same keys back, each only if present. The
 * PreSerialize and PostDeserialize overrides replace null collections with new ones and add
 * records for character keys that have none. The properties raise NotifyPropertyChanged with their
 * own names.
 */
using PlayFab;
using PlayFab.ClientModels;
using System.Collections.Generic;
using Lanretor.PlayFab;
using UnityEngine;
using Characters;
using System;
using System.Reflection;
using PlayFab.Json;
using MiniJSON;
using Lanretor.Util;

[System.Serializable]
public class PlayerData : PlayFabData
{
    /// <summary>
    /// Public fields sit beside the properties; assigning a field directly skips the notification
    /// that the matching property setter raises.
    /// </summary>
    public Dictionary<string, RivrData> _rivrDic = new Dictionary<string, RivrData>();

    public List<RMGifttData> _giftDataList = new List<RMGifttData>();

    public List<RMPromoSetData> _promoDataList = new List<RMPromoSetData>();

    public List<RMCharacterPurchaseInfo> _charInfoList = new List<RMCharacterPurchaseInfo>();
    private RMPlayerInfo _playerInfo;
    private RMTrialInfo _trialInfo;
    private RMStats _playerStats;
    private RMLocalSettings _localSettings;

    public Dictionary<string, RivrData> RivrDic
    {
        get
        {
            return this._rivrDic;
        }
        set
        {
            // Compares references, not contents: assigning the same instance again raises nothing,
            // while a different instance with equal entries still notifies.
            if (value != this._rivrDic)
            {
                this._rivrDic = value;
                // A property setter is compiled as a method named like set_RivrDic, so
                // Substring(4) strips the four-character prefix and the notification carries
                // "RivrDic"; every property below uses the same pattern to get its own name.
                this.NotifyPropertyChanged(MethodInfo.GetCurrentMethod().Name.Substring(4));
            }
        }
    }

    public List<RMGifttData> GiftDataList
    {
        get
        {
            return this._giftDataList;
        }
        set
        {
            if (value != this._giftDataList)
            {
                this._giftDataList = value;
                this.NotifyPropertyChanged(MethodInfo.GetCurrentMethod().Name.Substring(4));
            }
        }
    }

    public List<RMPromoSetData> PromoDataList
    {
        get
        {
            return this._promoDataList;
        }
        set
        {
            if (value != this._promoDataList)
            {
                this._promoDataList = value;
                this.NotifyPropertyChanged(MethodInfo.GetCurrentMethod().Name.Substring(4));
            }
        }
    }

    public List<RMCharacterPurchaseInfo> CharInfoList
    {
        get
        {
            return this._charInfoList;
        }
        set
        {
            if (value != this._charInfoList)
            {
                this._charInfoList = value;
                this.NotifyPropertyChanged(MethodInfo.GetCurrentMethod().Name.Substring(4));
            }
        }
    }

    public RMPlayerInfo PlayerInfo
    {
        get
        {
            return _playerInfo;
        }
        set
        {
            // Unlike the four collection properties, these setters notify on every assignment,
            // even when the same reference is assigned again.
            this._playerInfo = value;
            this.NotifyPropertyChanged(MethodInfo.GetCurrentMethod().Name.Substring(4));
        }
    }

    public RMTrialInfo TrialInfo
    {
        get
        {
            return _trialInfo;
        }
        set
        {
            _trialInfo = value;
            this.NotifyPropertyChanged(MethodInfo.GetCurrentMethod().Name.Substring(4));
        }
    }

    public RMStats PlayerStats
    {
        get
        {
            return _playerStats;
        }
        set
        {
            _playerStats = value;
            this.NotifyPropertyChanged(MethodInfo.GetCurrentMethod().Name.Substring(4));
        }
    }

    public RMLocalSettings LocalSettings
    {
        get
        {
            return _localSettings;
        }
        set
        {
            _localSettings = value;
            this.NotifyPropertyChanged(MethodInfo.GetCurrentMethod().Name.Substring(4));
        }
    }


    /// <summary>
    /// Logs, then delegates to ResetData, so a new save starts from the same defaults as an
    /// explicit reset.
    /// </summary>
    protected override void Init()
    {
        Debug.Log("Initializing save data with default values");
        ResetData();
    }

    /// <summary>
    /// Replaces every part of the save with defaults, mostly by assigning fields directly, so only
    /// the CharInfoList assignment raises a notification. It reads GameDataManager.Instance and
    /// RivrDataManager.Instance, so both must be ready before it is called.
    /// </summary>
    public void ResetData()
    {
        // default
        _localSettings = new RMLocalSettings();

        // local playerstats
        _playerStats = new RMStats();
        _playerStats.BestDistance = 0.0f;
        _playerStats.BestCoins = 0;

        // playerinfo
        _playerInfo = new RMPlayerInfo();
        _playerInfo.SelectedCharKey = "default";
        // Uses local time from DateTime.Now; the player then starts with 2000 coins and no premium
        // currency.
        _playerInfo.LastDataResetDate = DateTime.Now;

        // player resources
        _playerInfo.Resources.Coins = 2000;
        _playerInfo.Resources.Premium = 0;
        // trial stuff
        _trialInfo = new RMTrialInfo();

        // gift data
        _giftDataList = new List<RMGifttData>();

        // promo data
        _promoDataList = new List<RMPromoSetData>();

        //Char info list
        this.CharInfoList = new List<RMCharacterPurchaseInfo>();

        // Adds one unowned purchase record per character, except the "default" key, which starts
        // owned. With keys default, a and b, the list ends up with three records and only
        // default's has Ow true.
        foreach (var data in GameDataManager.Instance.CharacterList.GetAll())
        {
            RMCharacterPurchaseInfo rmCharPurchase = new RMCharacterPurchaseInfo();
            rmCharPurchase.Id = data.key;
            rmCharPurchase.Ow = false;

            if (data.key == "default") {
                rmCharPurchase.Ow = true;
            }

            this.CharInfoList.Add(rmCharPurchase);
        }


        // rivr data
        this._rivrDic = new Dictionary<string, RivrData>();
        // Each character gets an empty RivrData in the dictionary, while the generated intro post
        // goes into _localSettings under that key. Dictionary.Add throws ArgumentException if the
        // character list yields the same key twice.
        foreach (var data in GameDataManager.Instance.CharacterList.GetAll())
        {
            RivrData rivrData = new RivrData();

            //* Create and add the intro rivr post
            RivrPost rivrPost = RivrDataManager.Instance.GeneratorIntroPost("filename");
            _localSettings.AddRivrPost(rivrPost, data.key);

            this._rivrDic.Add(data.key, rivrData);
        }
    }

    /// <summary> Returns data sent to PlayFab under UserData </summary>
    public override Dictionary<string, string> GetUserData()
    {
        // Each key written here is one that IngestUserData looks up, so a key renamed on only one
        // side is not loaded. PromoData and GiftData come from the RMPromoManager and
        // RMGiftManager singletons, not from this object's own lists.
        var userDataToSave = new Dictionary<string, string>();

        userDataToSave.Add("PlayerInfo", GetPlayerInfoJSON());
        userDataToSave.Add("Stats", GetStatsJSON());
        userDataToSave.Add("PromoData", SingletonBehaviour<RMPromoManager>.Instance.GetPromoJSON());
        userDataToSave.Add("GiftData", SingletonBehaviour<RMGiftManager>.Instance.GetGiftJSON());
        userDataToSave.Add("RivrData", PlayFabSimpleJson.SerializeObject(this._rivrDic));
        userDataToSave.Add("CharacterData", PlayFabSimpleJson.SerializeObject(this._charInfoList));

        return userDataToSave;
    }

    private string GetRivrDataJSON()
    {
        Dictionary<string, object> bundle = new Dictionary<string, object>();

        return Json.Serialize(bundle);
    }

    private string GetPlayerInfoJSON()
    {
        return PlayFabSimpleJson.SerializeObject(_playerInfo);
    }

    private string GetStatsJSON()
    {
        return PlayFabSimpleJson.SerializeObject(_playerStats);
    }

    private string GetAchievementsJSON()
    {
        Dictionary<string, object> bundle = new Dictionary<string, object>();
        bundle.Add("jumps", 1);
        return Json.Serialize(bundle);
    }

    ///<summary>Loads user data from a dictionary of UserDataRecords keyed to its original dictionary </summary>
    public override void IngestUserData(Dictionary<string, UserDataRecord> userData)
    {
        // The base class runs first. Each key below is optional, and a missing key leaves the
        // current value in place.
        base.IngestUserData(userData);

        // Load rivr data from backend
        UserDataRecord record;
        // RivrData, GiftData, PromoData, CharacterData and Stats are assigned straight to their
        // fields and raise no notification; only PlayerInfo goes through its property.
        if (userData.TryGetValue("RivrData", out record))
        {
            IngestRivrDataJSON(record.Value);
        }

        // Load player info data
        if (userData.TryGetValue("PlayerInfo", out record))
        {
            IngestPlayerInfoJSON(record.Value);
        }

        // Load Gift Data
        if (userData.TryGetValue("GiftData", out record))
        {
            IngestGiftDataJSON(record.Value);
        }

        // Load promo Data
        if (userData.TryGetValue("PromoData", out record))
        {
            IngestPromoDataJSON(record.Value);
        }

        // Load char data
        if (userData.TryGetValue("CharacterData", out record))
        {
            IngestCharacterInfoListJSON(record.Value);
        }

        // Load stats data
        if(userData.TryGetValue("Stats", out record))
        {
            IngestStatsJSON(record.Value);
        }

    }

    /// <summary>
    /// Replaces the whole dictionary with the deserialized one; a character with no entry in the
    /// stored JSON gets one back when PreSerialize runs.
    /// </summary>
    private void IngestRivrDataJSON(string jsonString)
    {
        this._rivrDic = new Dictionary<string, RivrData>();

        this._rivrDic = PlayFabSimpleJson.DeserializeObject<Dictionary<string, RivrData>>(jsonString);

        Debug.Log("jsonString: " + jsonString);
    }

    // attach playerInfo data to local arrangements
    private void IngestPlayerInfoJSON(string jsonString)
    {
        // Assigning through the property raises a PlayerInfo notification once the new object is
        // in place.
        PlayerInfo = PlayFabSimpleJson.DeserializeObject<RMPlayerInfo>(jsonString);

        Debug.Log("jsonString: " + jsonString);
    }

    private void IngestGiftDataJSON(string jsonString)
    {
        Debug.Log("jsonString: " + jsonString);

        this._giftDataList = new List<RMGifttData>();

        this._giftDataList = PlayFabSimpleJson.DeserializeObject<List<RMGifttData>>(jsonString);
    }

    private void IngestPromoDataJSON(string jsonString)
    {
        Debug.Log("jsonString: " + jsonString);

        this._promoDataList = new List<RMPromoSetData>();

        this._promoDataList = PlayFabSimpleJson.DeserializeObject<List<RMPromoSetData>>(jsonString);
    }

    private void IngestCharacterInfoListJSON(string jsonString)
    {
        Debug.Log("jsonString: " + jsonString);

        // The stored list replaces the default records that ResetData built; PreSerialize later
        // appends records for any characters the stored list lacks.
        this._charInfoList = new List<RMCharacterPurchaseInfo>();

        this._charInfoList = PlayFabSimpleJson.DeserializeObject<List<RMCharacterPurchaseInfo>>(jsonString);
    }

    private void IngestStatsJSON(string jsonString)
    {
        Debug.Log("jsonString: " + jsonString);

        // Overwrites the stats wholesale; achievement dictionaries that come back null are
        // replaced with empty ones in PostDeserialize.
        _playerStats = PlayFabSimpleJson.DeserializeObject<RMStats>(jsonString);
    }

    // Called on user data save
    protected override void PreSerialize()
    {
        // Before saving, gives every character in GameDataManager's list both a RivrData entry and
        // a purchase record, so characters added after the data was first created are covered too.
        base.PreSerialize();

        // Check if there is no rivrData
        if (this._rivrDic == null)
        {
            this._rivrDic = new Dictionary<string, RivrData>();

            foreach (var data in GameDataManager.Instance.CharacterList.GetAll())
            {
                this._rivrDic.Add(data.key, new RivrData());
            }
        }
        else
        {
            foreach (var data in GameDataManager.Instance.CharacterList.GetAll())
            {
                // The ContainsKey check prevents Add from throwing on a key that is already
                // present; existing entries are kept as they are.
                if (this._rivrDic.ContainsKey(data.key) == false)
                {
                    this._rivrDic.Add(data.key, new RivrData());
                }
            }
        }

        //Check if there is no char list data
        if (this._charInfoList == null)
        {
            this.CharInfoList = new List<RMCharacterPurchaseInfo>();

            foreach (var data in GameDataManager.Instance.CharacterList.GetAll())
            {
                RMCharacterPurchaseInfo rmCharPurchase = new RMCharacterPurchaseInfo();
                rmCharPurchase.Id = data.key;
                rmCharPurchase.Ow = false;

                if (rmCharPurchase.Sk == null)
                {
                    rmCharPurchase.Sk = new List<int>();
                }

                this.CharInfoList.Add(rmCharPurchase);
            }
        }
        else
        {
            foreach (var data in GameDataManager.Instance.CharacterList.GetAll())
            {
                bool isFound = false;

                // Scans the records by Id for each character, so the cost grows with characters
                // times records. Records whose Id matches no character stay in the list.
                foreach (RMCharacterPurchaseInfo rmCharPurchase in this.CharInfoList)
                {
                    if (rmCharPurchase.Id == data.key)
                    {
                        isFound = true;
                        break;
                    }
                }

                // Missing characters are appended as unowned; existing records, including their
                // ownership, are left untouched.
                if (isFound == false)
                {
                    RMCharacterPurchaseInfo rmCharPurchase = new RMCharacterPurchaseInfo();
                    rmCharPurchase.Id = data.key;
                    rmCharPurchase.Ow = false;

                    if (rmCharPurchase.Sk == null)
                    {
                        rmCharPurchase.Sk = new List<int>();
                    }

                    this.CharInfoList.Add(rmCharPurchase);
                }
            }
        }
    }

    // Called after save data has been deserialized
    protected override void PostDeserialize()
    {
        // After loading, replaces each null collection or object with a new default instance, so
        // later reads of these members return an object rather than null.
        base.PostDeserialize();

        // Check lists
        if (_giftDataList == null)
        {
            // Create gift list
            this._giftDataList = new List<RMGifttData>();
        }

        // Check lists
        if (_promoDataList == null)
        {
            // Create promo list
            this._promoDataList = new List<RMPromoSetData>();
        }

        // Check for missing fields
        if (this._charInfoList == null)
        {
            this._charInfoList = new List<RMCharacterPurchaseInfo>();
        }

        // Check for missing fields
        if (_playerStats == null)
        {
            _playerStats = new RMStats();
        }

        // Check for missing fields
        if (_trialInfo == null)
        {
            _trialInfo = new RMTrialInfo();
        }

        // Check for missing fields
        if(_localSettings == null)
        {
            _localSettings = new RMLocalSettings();
        }
        
        // Check for missing fields
        if(_playerInfo == null)
        {
            _playerInfo = new RMPlayerInfo();
        }

        // Check if there is no rivrData
        if(this._rivrDic == null)
        {
            // A null dictionary is rebuilt with one empty RivrData per character. A non-null one
            // is kept even if it lacks some characters; PreSerialize adds those later.
            this._rivrDic = new Dictionary<string, RivrData>();

            foreach (var data in GameDataManager.Instance.CharacterList.GetAll())
            {
                this._rivrDic.Add(data.key, new RivrData());
            }
        }

        // Check if there is no char info data
        if(this._charInfoList == null)
        {
            this.CharInfoList = new List<RMCharacterPurchaseInfo>();

            foreach (var data in GameDataManager.Instance.CharacterList.GetAll())
            {
                RMCharacterPurchaseInfo rmCharPurchase = new RMCharacterPurchaseInfo();
                rmCharPurchase.Id = data.key;
                rmCharPurchase.Ow = false;

                if (rmCharPurchase.Sk == null)
                {
                    rmCharPurchase.Sk = new  List<int>();
                }

                this.CharInfoList.Add(rmCharPurchase);
            }
        }
        else
        {
            // Records loaded from JSON may lack Sk; each such record gets an empty list, so it has
            // no accessories, whereas a newly constructed record's list starts with 0.
            foreach (RMCharacterPurchaseInfo rmCharPurchase in this.CharInfoList)
            {
                if (rmCharPurchase.Sk == null)
                {
                    rmCharPurchase.Sk = new List<int>();
                }
            }
        }

        // Check for missing fields
        if(_playerInfo.SelectedCharKey == null){
            // Null fields inside loaded objects are filled in too: a missing selected character
            // falls back to "default", and the tutorial and achievement collections start empty.
            _playerInfo.SelectedCharKey = "default";
        }
        
        // Check for missing fields
        if(_playerInfo.TutorialKeys == null){
            _playerInfo.TutorialKeys = new List<string>();
        }

        // Check for missing fields
        if(_playerStats.AchClaimStatus == null){
            _playerStats.AchClaimStatus = new Dictionary<string, bool>();
        }
        
        // Check for missing fields
        if(_playerStats.AchTallies == null){
            _playerStats.AchTallies = new Dictionary<string, double>();
        }
        
        // Check for missing fields
        if(_playerStats.AchCompletionNotified == null){
            _playerStats.AchCompletionNotified = new Dictionary<string, bool>();
        }

    }
}
