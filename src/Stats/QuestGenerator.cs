/*
 * Picks daily quests by walking a cyclic difficulty curve. The constructor files every library
 * quest by name and into an easy, medium or hard bucket, and resumes the curve at a saved index.
 * Each GetNextQuest call takes the difficulty at the current index, advances and persists the
 * index, and wraps it to zero at the curve's end. It then returns a random quest from that bucket
 * whose name no existing quest uses.
 */
using System.Collections.Generic;
using System.Linq;
using Lanretor.Util;

namespace Stats
{
    public class QuestGenerator
    {
        List<DailyQuestDifficulty> _difficultyCurve;
        private Dictionary<string, DailyQuestListItem> _questMasterlist;
        /// <summary>
        /// Only the three difficulties added below have buckets; a quest with any other difficulty
        /// fails the lookup when filed.
        /// </summary>
        private Dictionary<DailyQuestDifficulty, List<string>> _questDifficulty;
        private int _currentDifficultyIndex;

        public QuestGenerator(DailyQuestList library, int difficultyIndex)
        {
            _difficultyCurve = library.DifficultyCurve;
            _questMasterlist = new Dictionary<string, DailyQuestListItem>();
            _questDifficulty = new Dictionary<DailyQuestDifficulty, List<string>>();
            _questDifficulty.Add(DailyQuestDifficulty.EASY, new List<string>());
            _questDifficulty.Add(DailyQuestDifficulty.MEDIUM, new List<string>());
            _questDifficulty.Add(DailyQuestDifficulty.HARD, new List<string>());

            foreach (var quest in library.DailyQuests)
            {
                // Quest names must be unique; Dictionary.Add throws on a repeated name.
                _questMasterlist.Add(quest.name, quest);
                _questDifficulty[quest.difficulty].Add(quest.name);
            }

            // A saved index past the curve's end restarts at 0; e.g. index 4 with a curve of 4
            // becomes 0.
            _currentDifficultyIndex = difficultyIndex;
            if (_currentDifficultyIndex > _difficultyCurve.Count - 1)
                _currentDifficultyIndex = 0;
        }

        /// <summary> Converted list for access </summary>
        public Dictionary<string, DailyQuestListItem> Quests { get { return _questMasterlist; } }
    
        /// <summary> Gets next quest from lowest difficulty level, as per difficulty curve. </summary>
        public DailyQuestListItem GetNextQuest(params DailyQuest[] existingQuests)
        {
            // Names of quests already held are excluded so one quest is not offered twice; null
            // slots are skipped.
            List<string> exclude = new List<string>();
            foreach (var quest in existingQuests)
            {
                if (quest != null)
                    exclude.Add(quest.Name);
            }

            DailyQuestDifficulty targetDifficulty = _difficultyCurve[_currentDifficultyIndex];
            // The index is saved after incrementing but before wrapping, so it can be saved as the
            // curve length. With a curve of 3 at index 2, curve[2] is used and 3 is saved; the
            // constructor resets that to 0 on the next load.
            _currentDifficultyIndex++;
            PlayerDataManager.Instance.SetDQDifficultyIndex(_currentDifficultyIndex);
            if (_currentDifficultyIndex >= _difficultyCurve.Count)
                _currentDifficultyIndex = 0;
        
            // Ordering by random keys shuffles the candidates; First throws if every quest in the
            // bucket is excluded or the bucket is empty.
            var rand = new System.Random();
            var nextQuestName = _questDifficulty[targetDifficulty]
                .Where(i => !exclude.Contains(i))
                .OrderBy(x => rand.Next())
                .First();

            return _questMasterlist[nextQuestName];
        }
    }
}
