namespace Characters
{
    /// <summary>
    /// Rarity of a character or a skin, lowest first: callers compare rarities with &lt; and &gt;, and
    /// (int)rarity indexes per-rarity colour arrays.
    /// </summary>
    public enum CharacterRarity
    {
        Free,
        Common,
        Rare,
        Epic,
        Legendary
    }
}
