using System;
using System.Collections.Generic;

namespace Stats
{
    /// <summary>
    /// One achievement of the AchievementList asset.
    /// </summary>
    [Serializable]
    public class AchievementListItem
    {
        /// <summary>
        /// How a medal is shown on the achievement's row.
        /// </summary>
        public enum MedalStatus
        {
            HIDE,
            SHOWN_ACTIVE,
            SHOWN_INACTIVE,
            SHOWN_MAIN
        }

        /// <summary>
        /// Unique; the key of the achievement in the save.
        /// </summary>
        public string id;

        public string name;
        public string description;

        /// <summary>
        /// Not translated; clarifies the description where needed.
        /// </summary>
        public string descriptionValue;

        public string prerequisite;

        /// <summary>
        /// Coins for completing it.
        /// </summary>
        public int reward;

        public MedalStatus showBronzeMedal;
        public MedalStatus showSilverMedal;
        public MedalStatus showGoldMedal;
        public MedalStatus showPlatinumMedal;

        /// <summary>
        /// The counts that must all reach their targets.
        /// </summary>
        public List<AchievementListTally> tallies = new List<AchievementListTally>();
    }
}
