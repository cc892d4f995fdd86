using System;
using Lanretor.Util;

/// <summary>
/// A gachapon prize (a character, or one of its skins) and its weight among the prizes of its
/// rarity.
/// </summary>
[Serializable]
public class RandomizedOddsItem : WeightedItem<CharacterSkinRarityItem>
{
}
