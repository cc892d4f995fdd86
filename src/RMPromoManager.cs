/*
 * Tracks promotional item sets in the player's save data: when each set and item was last shown,
 * the set's last shown item index, and purchase dates. FetchPromos keeps the caller's callback and
 * asks the promo service for item sets. On success, IngestPromoSets merges them into
 * PromoDataList, the callback runs, and the data is saved. PurchasePromoItem adds purchase dates,
 * and the query methods count purchases or list recently shown items. All dates are stored as
 * strings from DateTime.ToString and read back with DateTime.Parse, both of which use the current
 * culture.
 */
using System;
using System.Collections.Generic;
using Lanretor.PlayFab;
using Lanretor.Util;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class RMPromoItemData
{
    public string ProductID;
    public string LastShownDate;

    public List<string> PurchaseDates = new List<string>();
}

[Serializable]
public class RMPromoSetData
{
    public string SetID;
    public string LastShownDate;
    public int    LastShownItemIndex;

    public List<string>          PurchaseDates = new List<string>();
    public List<RMPromoItemData> Items         = new List<RMPromoItemData>();
}


public class RMPromoManager : SingletonBehaviour<RMPromoManager>, IPlayFabPromoDelegate
{
    PlayFabPromoManager                            _promoManager;
    /// <summary>
    /// Only the most recent FetchPromos caller is kept. The error path never invokes it.
    /// </summary>
    Action<RMPromoManager, List<PlayFabPromoItemSet>> tempCallback;


    public string GetPromoJSON()
    {
        return PlayFabSimpleJson.SerializeObject(SingletonBehaviour<PlayerDataManager>.Instance.SaveData.PromoDataList);
    }

    void Start()
    {
        _promoManager          = SingletonBehaviour<PlayFabPromoManager>.Instance;
        _promoManager.Delegate = this;
    }

    public void FetchPromos(Action<RMPromoManager, List<PlayFabPromoItemSet>> resultCallback)
    {
        tempCallback = resultCallback;

        SingletonBehaviour<PlayFabPromoManager>.Instance.FetchPromoItems(
            PromoFetchedSuccess,
            PromoFetchedError
        );
    }

    public void PromoFetchedSuccess(PlayFabPromoManager manager, DateTime dateTime, List<PlayFabPromoItemSet> promoItemsSet)
    {
        Debug.Log("PromoFetchedSuccess: ");

        IngestPromoSets(dateTime, promoItemsSet);

        // The callback runs before the merged data is saved.
        tempCallback.Invoke(this, promoItemsSet);
        SingletonBehaviour<PlayerDataManager>.Instance.Save();
    }

    public void PromoFetchedError(PlayFabPromoManager manager, string message)
    {
        Debug.Log("PromoFetchedError: " + message);
    }

    /// <summary>
    /// For a set already saved, each active item gets a fresh LastShownDate, or a new item record
    /// if it has none. The set's own LastShownDate and LastShownItemIndex are not touched. A new
    /// set copies both from the incoming data. Saved items that are no longer active are kept.
    /// </summary>
    void IngestPromoSets(DateTime currentTime, List<PlayFabPromoItemSet> promoSets)
    {
        foreach (PlayFabPromoItemSet promoItemSet in promoSets)
        {
            bool setExists = false;

            foreach (RMPromoSetData promoData in SingletonBehaviour<PlayerDataManager>.Instance.SaveData.PromoDataList)
            {
                // There is no break, so duplicate records with the same set ID are each updated.
                if (promoData.SetID.Equals(promoItemSet.setID))
                {
                    setExists = true;
                    foreach (string item in promoItemSet.activeItems)
                    {
                        bool itemExists = false;

                        foreach (RMPromoItemData promoItem in promoData.Items)
                        {
                            if (promoItem.ProductID.Equals(item))
                            {
                                itemExists = true;
                                promoItem.LastShownDate = currentTime.ToString();
                            }
                        }

                        if (!itemExists)
                        {
                            RMPromoItemData promoItem = new RMPromoItemData();
                            promoItem.ProductID         = item;
                            promoItem.LastShownDate     = currentTime.ToString();

                            promoData.Items.Add(promoItem);
                        }
                    }
                }
            }

            if (!setExists)
            {
                RMPromoSetData promoData = new RMPromoSetData();
                promoData.SetID         = promoItemSet.setID;
                promoData.LastShownDate = currentTime.ToString();
                // The incoming last shown index is stored only when the set is first seen.
                promoData.LastShownItemIndex = promoItemSet.lastShownIndex;

                SingletonBehaviour<PlayerDataManager>.Instance.SaveData.PromoDataList.Add(promoData);

                foreach (string item in promoItemSet.activeItems)
                {
                    RMPromoItemData promoItem = new RMPromoItemData();
                    promoItem.ProductID     = item;
                    promoItem.LastShownDate = currentTime.ToString();
                    promoData.Items.Add(promoItem);
                }
            }

           
        }
    }

    /// <summary>
    /// Only the first set with this ID is changed. Its purchase date is added even if no item
    /// matches productID. The save runs even when no set matches.
    /// </summary>
    public void PurchasePromoItem(string setID, string productID, DateTime purchaseDate)
    {
        foreach (RMPromoSetData promoData in SingletonBehaviour<PlayerDataManager>.Instance.SaveData.PromoDataList)
        {
            if (promoData.SetID.Equals(setID))
            {
                promoData.PurchaseDates.Add(purchaseDate.ToString());

                foreach (RMPromoItemData promoItem in promoData.Items)
                {
                    if (promoItem.ProductID.Equals(productID))
                    {
                        promoItem.PurchaseDates.Add(purchaseDate.ToString());
                        break;
                    }
                }

                // Stops after the first matching set.
                break;
            }
        }

        SingletonBehaviour<PlayerDataManager>.Instance.Save();
    }

    public int TimesPurchasedLifetime(string setID)
    {
        foreach (RMPromoSetData promoData in SingletonBehaviour<PlayerDataManager>.Instance.SaveData.PromoDataList)
        {
            if (promoData.SetID.Equals(setID))
            {
                return promoData.PurchaseDates.Count;
            }
        }

        return 0;
    }


    /// <summary>
    /// Both bounds are inclusive. Only the first set with this ID is counted, and an unknown set
    /// gives 0.
    /// </summary>
    public int TimesPurchasedWithinTimePeriod(string setID, DateTime startDate, DateTime endDate)
    {
        foreach (RMPromoSetData promoData in SingletonBehaviour<PlayerDataManager>.Instance.SaveData.PromoDataList)
        {
            if (promoData.SetID.Equals(setID))
            {
                int count = 0;

                foreach (string date in promoData.PurchaseDates)
                {
                    // Each stored string is read back into a DateTime before it is compared.
                    var purchaseDate = DateTime.Parse(date);

                    if (purchaseDate >= startDate && purchaseDate <= endDate)
                    {
                        count += 1;
                    }
                }

                return count;
            }
        }

        return 0;
    }

    public int GetLastActiveItemIndex(string setID)
    {
        foreach (RMPromoSetData promoData in SingletonBehaviour<PlayerDataManager>.Instance.SaveData.PromoDataList)
        {
            if (promoData.SetID.Equals(setID))
            {
                return promoData.LastShownItemIndex;
            }
        }

        // Returns -1 when no saved set has this ID.
        return -1;
    }

    /// <summary>
    /// Returns the product IDs whose LastShownDate lies within the inclusive range. An unknown set
    /// gives an empty list.
    /// </summary>
    public List<string> GetActivePromoItems(string setID, DateTime startDate, DateTime endDate)
    {
        foreach (RMPromoSetData promoData in SingletonBehaviour<PlayerDataManager>.Instance.SaveData.PromoDataList)
        {
            if (promoData.SetID.Equals(setID))
            {
                List<string> activeItems = new List<string>();
                foreach (RMPromoItemData promoItem in promoData.Items)
                {
                    var lastShownDate = DateTime.Parse(promoItem.LastShownDate);

                    if (lastShownDate >= startDate && lastShownDate <= endDate)
                    {
                        activeItems.Add(promoItem.ProductID);
                    }
                }

                return activeItems;
            }
        }

        return new List<string>();
    }

    /// <summary>
    /// Adds up purchases across every set, so a product listed in two sets counts both.
    /// </summary>
    public int TimesPurchased(string productID)
    {
        int numberPurchased = 0;
        foreach (RMPromoSetData promoData in SingletonBehaviour<PlayerDataManager>.Instance.SaveData.PromoDataList)
        {
            foreach (RMPromoItemData promoItem in promoData.Items)
            {
                if (promoItem.ProductID.Equals(productID))
                {
                    numberPurchased += promoItem.PurchaseDates.Count;
                }
            }
        }

        return numberPurchased;
    }
}
