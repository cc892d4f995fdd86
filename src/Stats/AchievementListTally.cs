using UnityEngine;

namespace Stats
{
    /// <summary>
    /// A achievement tally tracks value updates for an achievement target in local data
    /// </summary>
    /// 
    [System.Serializable]
    public struct AchievementListTally
    {
        /// <summary>
        /// Every property reads through tallyTrigger, so an unassigned trigger throws on access.
        /// </summary>
        [SerializeField]
        AchievementTallyTrigger tallyTrigger;

        public string tallyID { get { return tallyTrigger.TallyID; } }

        public StatTriggers mainTrigger { get { return tallyTrigger.MainTrigger; } }

        public StatTracker tracker { get { return tallyTrigger.Tracker; } }

        /// <summary>
        /// Target for this tally.
        /// </summary>
        public int target;
    }
}
