using System;
using System.Collections.Generic;
using Lanretor.Util;

namespace Stats
{
    /// <summary>
    /// An achievement tally tracks value updates for an achievement target in local data
    /// </summary>
    public class AchievementTally
    {
        public AchievementTally(string name, double progress = 0)
        {
            _name = name;
            _progress = (int)progress;
            _achievementListeners = new List<Achievement>();
        }

        List<Achievement> _achievementListeners;
        string _name;
        int _progress;

        /// <summary> Registers an achievement as listener for updates to this tally </summary>
        public void RegisterListener(Achievement achievement)
        {
            _achievementListeners.Add(achievement);
        }

        /// <summary> Removes achievement from listener pool. Prevents over-iteration. (Call if achievement is completed) </summary>
        public void RemoveListener(Achievement achievement)
        {
            if (_achievementListeners.Contains(achievement))
            {
                _achievementListeners.Remove(achievement);
            }
        }

        /// <summary>
        /// Listeners that complete the achievement are removed, so none is notified after it is
        /// done.
        /// </summary>
        public void OnTrackerIncrement(int value)
        {
            _progress += value;
            _achievementListeners.RemoveAll(i => i.IsTallyProgressDone(_name, _progress));
            PlayerDataManager.Instance.SetAchievementTallyProgress(_name, _progress);
        }

        public void OnTrackerSetValue(int value)
        {
            _progress = value;
            _achievementListeners.RemoveAll(i => i.IsTallyProgressDone(_name, _progress));
            PlayerDataManager.Instance.SetAchievementTallyProgress(_name, _progress);
        }

        /// <summary>
        /// Only an increase is taken; a value equal to or below the current progress is ignored.
        /// </summary>
        public void OnTrackerUpdate(int value)
        {
            if (value <= _progress)
                return;

            OnTrackerSetValue(value);
        }
    }
}
