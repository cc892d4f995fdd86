/*
 * Holds a character key and a skin key as a serializable pair. Two items are equal when both keys
 * match, and Copy returns a new pair with the same keys. The rarity subclass adds a rarity to the
 * same pair.
 */
using System;
using Characters;
using UnityEngine;

[Serializable]
public class CharacterSkinItem
{
	public string characterKey;
	public string skinKey;

	public CharacterSkinItem(string characterKey, string skinKey)
	{
		this.characterKey = characterKey;
		this.skinKey = skinKey;
	}

	public override bool Equals(object obj)
	{
		if (obj == null)
			return false;

		CharacterSkinItem item = obj as CharacterSkinItem;
		return characterKey == item.characterKey && skinKey == item.skinKey;
	}

	public CharacterSkinItem Copy()
	{
		return new CharacterSkinItem(characterKey, skinKey);
	}
}

[Serializable]
public class CharacterSkinRarityItem : CharacterSkinItem
{
	/// <summary>
	/// Equals does not compare this field, so two items that differ only in rarity compare equal.
	/// </summary>
	public CharacterRarity rarity;

	public CharacterSkinRarityItem(string characterKey, string skinKey, CharacterRarity rarity) : base(characterKey, skinKey)
	{
		this.rarity = rarity;
	}
}
