using UnityEngine;

namespace Stats
{
    /// <summary>
    /// Asset that links a tally id to the stat trigger and tracker that feed it.
    /// </summary>
    [CreateAssetMenu(fileName = "AchievementTallyTrigger", menuName = "Lanretor/Stats/Achievements/AchievementTallyTrigger", order = 3)]
    public class AchievementTallyTrigger : ScriptableObject
    {
        /// <summary>
        /// A trigger sets the tally based on one or more data changes
        /// </summary>
        [SerializeField]
        string _tallyID;
        public string TallyID { get { return _tallyID; } }

        [SerializeField]
        StatTriggers _mainTrigger;

        /// <summary> Main trigger for this tally. Be generic with the value, and use isNumeric to decide whether to increment </summary>
        public StatTriggers MainTrigger { get { return _mainTrigger; } }

        [SerializeField]
        StatTracker _tracker;

        public StatTracker Tracker { get { return _tracker; } }
    }
}
