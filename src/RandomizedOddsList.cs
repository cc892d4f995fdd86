using System.Collections.Generic;
using Characters;
using Lanretor.Util;
using UnityEngine;

/// <summary>
/// The prizes the gachapon can give. A roll picks the kind (character or skin) and the rarity;
/// this list then picks the prize among those of that kind and rarity, by weight.
/// </summary>
public class RandomizedOddsList : ScriptableObject
{
    [SerializeField]
    private List<RandomizedOddsItem> characters = new List<RandomizedOddsItem>();

    [SerializeField]
    private List<RandomizedOddsItem> accessories = new List<RandomizedOddsItem>();

    /// <summary>
    /// Null when no character of the rarity is listed.
    /// </summary>
    public CharacterSkinRarityItem GetRandomCharacter(CharacterRarity rarity)
    {
        return GetRandom(characters, rarity);
    }

    /// <summary>
    /// Null when no skin of the rarity is listed.
    /// </summary>
    public CharacterSkinRarityItem GetRandomAccessory(CharacterRarity rarity)
    {
        return GetRandom(accessories, rarity);
    }

    private static CharacterSkinRarityItem GetRandom(List<RandomizedOddsItem> items, CharacterRarity rarity)
    {
        var randomizer = new WeightedRandomizer<CharacterSkinRarityItem>();
        foreach (RandomizedOddsItem oddsItem in items)
        {
            if (oddsItem.item.rarity == rarity)
            {
                randomizer.AddItem(oddsItem);
            }
        }
        return randomizer.GetOne();
    }
}
