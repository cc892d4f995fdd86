/*
 * Builds the weighted spawn list for powerups from four inspector toggles, then starts the base
 * placer. Each enabled type with a positive weight adds its pool key and weight.
 */
using System.Collections.Generic;
using UnityEngine;
using Lanretor.Recycler;

public class PowerupRecycler : WeightedPlacer
{
    [System.Serializable]
    public class PowerupPair
    {
        public bool enabled;
        public int weight;   
    }

    public PowerupPair canCoin;
    public PowerupPair canSpeed;
    public PowerupPair canSloMo;
    public PowerupPair canMagnet;

    override public void Start()
    {
        // Entries already in a serialized list are kept and these are appended after them. With
        // coin enabled at weight 5 and the others disabled, only collectible_coin with 5 is added.
        if(list == null)
        {
            list = new List<StringIntPair>();
        }

        if (canCoin.enabled && canCoin.weight > 0)
        {
            list.Add(new StringIntPair("collectible_coin", canCoin.weight));
        }

        if (canSpeed.enabled && canSpeed.weight > 0)
        {
            list.Add(new StringIntPair("speedboost_powerup", canSpeed.weight));
        }

        if (canSloMo.enabled && canSloMo.weight > 0)
        {
            list.Add(new StringIntPair("slomo_powerup", canSloMo.weight));
        }

        if (canMagnet.enabled && canMagnet.weight > 0)
        {
            list.Add(new StringIntPair("coinmagnet_powerup", canMagnet.weight));
        }

        base.Start();
    }
}
