using System.Collections.Generic;
using Characters;
using UnityEngine;

/// <summary>
/// The menu look of each rarity.
/// </summary>
public class RarityList : ScriptableObject
{
    [SerializeField]
    private List<RarityData> rarities = new List<RarityData>();

    /// <summary>
    /// The first entry for the rarity, or null when there is none.
    /// </summary>
    public RarityData DataForRarity(CharacterRarity rarity)
    {
        foreach (RarityData data in rarities)
        {
            if (data.rarity == rarity)
            {
                return data;
            }
        }
        return null;
    }
}
