namespace Characters
{
    /// <summary>
    /// A stat shown in a character's stats panel.
    /// </summary>
    public enum CharacterStatType
    {
        Speed,
        Handling,
        Jump
    }
}
