/*
 * Asset that holds upgrade definitions, each with per-level data, plus base values for coin limit,
 * coin rate per follower, collection interval in minutes and max followers. Upgrades are looked up
 * by key.
 */
using System;
using Lanretor.Util;
using UnityEngine;

[CreateAssetMenu(fileName = "Rivr Upgrade List", menuName = "Lanretor/UI/Rivr Upgrade List")]
public class RivrUpgradeList : ScriptableJSONObject
{
    public RivrUpgradeData[] rivrUpgradeList;
    public double baseCoinLimit;
    public double baseCoinRatePerFollower;
    public double baseCollectionIntervalMinutes;
    public double baseMaxFollowers;

    public RivrUpgradeData[] GetRivrUpgradeList()
    {
        return rivrUpgradeList;
    }

    /// <summary>
    /// Linear scan with exact, case-sensitive key equality; the first match wins, and null means no
    /// upgrade has that key.
    /// </summary>
    public RivrUpgradeData GetUpgradeDataForKey(string key)
    {
        foreach (RivrUpgradeData data in GetRivrUpgradeList())
        {
            if (key == data.upgradeKey)
            {
                return data;
            }
        }

        return null;
    }
}

[Serializable]
public class RivrUpgradeData
{
    public string title;
    public string upgradeKey;
    public Sprite icon;
    public int maxLevel;
    public RivrUpgradeLevelData[] levelData;
}

[Serializable]
public class RivrUpgradeLevelData
{
    public string title;
    public string description;
    public float upgradeValue;
    public int price;
}
