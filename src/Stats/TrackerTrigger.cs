namespace Stats
{
    /// <summary>
    /// Reports a tracker's value to its quest or tally (DailyQuest/AchievementTally.OnTracker*).
    /// </summary>
    public delegate void TrackerTrigger(int value);
}
