namespace Stats
{
    /// <summary>
    /// Unregisters a tracker from a trigger (StatManager.RemoveTracker).
    /// </summary>
    public delegate void TrackerDisable(StatTriggers trigger, StatTracker tracker);
}
