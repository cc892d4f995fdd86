/*
 * Keeps a local record of server gifts in the player's save data and pays out gift contents.
 * FetchClaimableGifts stores the caller's callback and asks the gift service for claimable gifts.
 * On success it adds an unclaimed record for each gift ID not yet saved, saves, and then passes
 * the fetched list to the callback. RedeemGift adds coins or premium for each content entry, marks
 * the matching records claimed (adding a claimed record if none matches), and saves. The lookup
 * methods read the same GiftDataList.
 */
using System;
using System.Collections.Generic;
using Lanretor.PlayFab;
using Lanretor.Util;
using PlayFab;
using PlayFab.Json;
using UnityEngine;

[Serializable]
public class RMGifttData
{
    public string GiftID;
    public bool   IsClaimed;

    public List<string> PurchaseDates = new List<string>();
}


public class RMGiftManager : SingletonBehaviour<RMGiftManager>, IPlayFabGiftDelegate
{
    PlayFabGiftManager                            _giftManager;
    /// <summary>
    /// Holds only the latest caller's callback, so a second fetch before the first returns replaces
    /// it.
    /// </summary>
    Action<RMGiftManager, List<PlayFabGift>> tempCallback;


    public string GetGiftJSON()
    {
        return PlayFabSimpleJson.SerializeObject(SingletonBehaviour<PlayerDataManager>.Instance.SaveData.GiftDataList);
    }

    void Start()
    {
        _giftManager          = SingletonBehaviour<PlayFabGiftManager>.Instance;
        _giftManager.Delegate = this;
    }

    public void FetchClaimableGifts(Action<RMGiftManager, List<PlayFabGift>> resultCallback)
    {
        tempCallback = resultCallback;

        // Setting the delegate here as well as in Start means it is also set when a fetch comes
        // before Start.
        SingletonBehaviour<PlayFabGiftManager>.Instance.Delegate = this;

        SingletonBehaviour<PlayFabGiftManager>.Instance.FetchClaimableGifts(
            GiftFetchedSuccess,
            GiftFetchedError
        );
    }

    public void GiftFetchedSuccess(PlayFabGiftManager manager, DateTime dateTime, List<PlayFabGift> gifts)
    {
        Debug.Log("GiftFetchedSuccess: ");

        foreach (var gift in gifts)
        {
            // Existing records are left unchanged, so a gift already marked claimed stays claimed.
            var rmGiftData = GetGift(gift.giftID);
            if (rmGiftData == null)
            {
                rmGiftData              = new RMGifttData();
                rmGiftData.GiftID       = gift.giftID;

                SingletonBehaviour<PlayerDataManager>.Instance.SaveData.GiftDataList.Add(rmGiftData);
            }
        }

        SingletonBehaviour<PlayerDataManager>.Instance.Save();
        // The callback runs after the save. On the error path it is never invoked.
        tempCallback.Invoke(this, gifts);
    }

    public void GiftFetchedError(PlayFabGiftManager manager, string message)
    {
        Debug.Log("GiftFetchedError: " + message);
    }

    public RMGifttData GetGift(string giftID)
    {
        foreach (RMGifttData giftData in SingletonBehaviour<PlayerDataManager>.Instance.SaveData.GiftDataList)
        {
            if (giftData.GiftID.Equals(giftID))
            {
                return giftData;
            }
        }

        return null;
    }

    public void RedeemGift(PlayFabGift gift)
    {
        foreach (PlayFabGameContent contents in gift.contents)
        {
            switch (contents.type)
            {
                // Content types other than these two add nothing but are still logged below.
                case "coins":
                    SingletonBehaviour<PlayerDataManager>.Instance.AddCoins(contents.quantity, 0f);
                    break;
                case "premium":
                    SingletonBehaviour<PlayerDataManager>.Instance.AddPremium(contents.quantity);
                    break;
            }

            Debug.Log("Added " + contents.quantity + " " + contents.type + " to player");
        }

        bool giftFound = false;

        foreach (RMGifttData giftData in SingletonBehaviour<PlayerDataManager>.Instance.SaveData.GiftDataList)
        {
            Debug.Log("Gift: " + giftData.GiftID);
            // The loop does not stop at the first match, so every record with this ID is marked
            // claimed.
            if (giftData.GiftID == gift.giftID)
            {
                giftFound = true;
                giftData.IsClaimed = true;
            }
        }

        // A gift not fetched earlier is recorded here as claimed.
        if (!giftFound)
        {
            RMGifttData newGiftData = new RMGifttData();
            newGiftData.GiftID = gift.giftID;
            newGiftData.IsClaimed = true;
            SingletonBehaviour<PlayerDataManager>.Instance.SaveData.GiftDataList.Add(newGiftData);
        }


        SingletonBehaviour<PlayerDataManager>.Instance.Save();
    }

    public bool HasClaimedGift(string giftID)
    {
        foreach (RMGifttData giftData in SingletonBehaviour<PlayerDataManager>.Instance.SaveData.GiftDataList)
        {
            if (giftData.GiftID.Equals(giftID))
            {
                // Returns the flag of the first matching record. An unknown ID gives false.
                return giftData.IsClaimed;
            }
        }

        return false;
    }

    public string GetPlayFabId()
    {
        return PlayFabManager.Instance.PlayFabId;
    }

    public int GetPurchaseCount()
    {
        return SingletonBehaviour<PlayerDataManager>.Instance.SaveData.PlayerInfo.InAppsBought;
    }

    public DateTime GetFirstLoginDate()
    {
        return SingletonBehaviour<PlayerDataManager>.Instance.SaveData.PlayerInfo.LastDataResetDate;
    }
}
