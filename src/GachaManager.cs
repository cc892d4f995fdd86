/*
 * Keeps a queue of gacha rarities: AddRarity and RandomizeRarity append to the back,
 * NextGachaponRarity reads the front without removing it, and PopGachapon removes the front, so a
 * peek followed by a pop consumes one entry.
 */
using Lanretor.Util;
using UnityEngine;
using Common.Audio;
using System.Collections.Generic;

public class GachaManager : SingletonBehaviour<GachaManager>
{
    public int lastSetIndex;
    public List<GachaponRarity> rarities = new List<GachaponRarity>();

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void AddRarity(GachaponRarity rarity)
    {
        rarities.Add(rarity);
    }

    public void RandomizeRarity(int count)
    {
        for (int i = 0; i < count; i++)
        {
            var rarity = SingletonBehaviour<PlayerDataManager>.Instance.GenerateGachaRarity();
            rarities.Add(rarity);
        }
    }

    public void PopGachapon()
    {
        // Callers must check GetGachapons() > 0 first; on an empty list RemoveAt(0), like
        // rarities[0], throws ArgumentOutOfRangeException.
        rarities.RemoveAt(0);
    }

    public void RemoveAllGachas()
    {
        rarities.Clear();
    }

    public int GetGachapons()
    {
        return rarities.Count;
    }

    public GachaponRarity NextGachaponRarity()
    {
        return rarities[0];
    }
}
