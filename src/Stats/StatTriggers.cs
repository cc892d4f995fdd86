namespace Stats
{
    /// <summary>
    /// The game happenings that quests and achievements count (StatManager.Trigger). New values
    /// go at the end: the value is stored as a number in the tracker assets and prefabs.
    /// </summary>
    public enum StatTriggers
    {
        GameStart,
        GameEnd,
        CollectCoin,
        ScoreTallied,
        Stunt,
        SharkStartAttack,
        DodgeShark,
        PortalEntered,
        GetCharacter
    }
}
