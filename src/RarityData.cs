using System;
using Characters;
using UnityEngine;

/// <summary>
/// How items of one rarity look in the menus.
/// </summary>
[Serializable]
public class RarityData
{
    public CharacterRarity rarity;
    public Color backgroundColor;
    public Color inactiveBackgroundColor;
    public Color textFillColor;
    public Color textOutlineColor;
    public Sprite rarityStars;
    /// <summary>
    /// ObjectRecycler key of the particles played when an item of this rarity is selected.
    /// </summary>
    public string selectParticleKey;
}
