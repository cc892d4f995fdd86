using System;

namespace Stats
{
    /// <summary>
    /// One daily quest of the DailyQuestList asset.
    /// </summary>
    [Serializable]
    public class DailyQuestListItem
    {
        /// <summary>
        /// Unique; the key of the quest in the list and in the save.
        /// </summary>
        public string name;

        /// <summary>
        /// Localization key; {0} is the target.
        /// </summary>
        public string description;

        public string category;
        public DailyQuestDifficulty difficulty;

        /// <summary>
        /// Coins for completing it.
        /// </summary>
        public int reward;

        public int target;

        /// <summary>
        /// Template of the tracker that counts progress; it is copied per quest.
        /// </summary>
        public StatTracker tracker;

        public StatTriggers mainTrigger;
    }
}
