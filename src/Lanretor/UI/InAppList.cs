/*
 * Editor-created asset that holds the in-app purchase catalogue: a main list, a promo bundle list
 * and two single entries. Lookups find an entry by product ID, scanning one list at a time.
 */
using System;
using Lanretor.Util;
using UnityEngine;

namespace Lanretor.UI
{
    [CreateAssetMenu(fileName = "In App List", menuName = "Lanretor/UI/In App List")]
    public class InAppList : ScriptableJSONObject
    {
        public InAppData[] inAppList;
        public InAppData[] promoBundleInAppList;
        public InAppData piggyBankInApp;
        public InAppData coinMultInApp;

        public InAppData[] GetInAppList()
        {
            return inAppList;
        }

        public InAppData[] GetPromoBundleInAppList()
        {
            return promoBundleInAppList;
        }

        /// <summary>
        /// Linear scan using exact, case-sensitive string equality; the first matching entry wins,
        /// so a duplicate ID later in the list is never returned, and null means no entry matched.
        /// </summary>
        public InAppData GetInAppDataForProductId(string productId)
        {
            foreach (InAppData data in inAppList)
            {
                if (data.productID == productId)
                {
                    return data;
                }
            }

            return null;
        }

        /// <summary>
        /// Same search as GetInAppDataForProductId but over the promo bundle list only, so an ID
        /// that appears only in the main list returns null here.
        /// </summary>
        public InAppData GetPromoBundleInAppDataForProductId(string productId)
        {
            foreach(InAppData data in promoBundleInAppList)
            {
                if (data.productID == productId)
                {
                    return data;
                }
            }
            
            return null;
        }
    }

    /// <summary>
    /// Serializable so Unity stores these fields inline in the list asset and shows them in the
    /// inspector.
    /// </summary>
    [Serializable]
    public class InAppData
    {
        public string name;
        public string productID;
        public Sprite image;
        public string priceString;
        public int quantity;
        public float cost;
    }
}
