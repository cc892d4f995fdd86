/*
 * Asset holding the difficulty curve and the pool of daily quest entries that QuestGenerator
 * reads. Add appends a blank entry for editing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stats
{
    [CreateAssetMenu(fileName = "DailyQuestList", menuName = "Lanretor/Stats/DailyQuestList", order = 1)]
    public class DailyQuestList : ScriptableObject
    {
        [SerializeField]
        private List<DailyQuestDifficulty> _difficultyCurve;

        [SerializeField]
        private List<DailyQuestListItem> _dailyQuests;

        public List<DailyQuestDifficulty> DifficultyCurve { get { return _difficultyCurve; } }

        public List<DailyQuestListItem> DailyQuests { get { return _dailyQuests; } }

        public void Add()
        {
            _dailyQuests.Add(new DailyQuestListItem());
        }
    }
}
