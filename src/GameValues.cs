/*
 * Asset holding a serialized list of rarity pricing entries; the lookup scans the list in order
 * and returns the first entry whose rarity matches, or null if none does.
 */
using Characters;
using Lanretor.Util;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Game Values", menuName = "Lanretor/Game Values")]
public class GameValues : ScriptableJSONObject
{
    [SerializeField]
    private List<RarityPricing> pricingList;

    public RarityPricing GetPriceString(CharacterRarity rarity)
    {
        foreach (var rarityPrice in pricingList)
        {
            if (rarityPrice.Rarity == rarity)
            {
                return rarityPrice;
            }
        }

        return null;
    }
}
