/*
 * Holds one daily quest's text, reward, target and progress. Tracker callbacks change the
 * progress, call OnUpdate with the new value, and once progress reaches the target they record
 * completion through the player data manager and call OnComplete. Completion is derived rather
 * than stored: Complete compares progress with target on each read. Claiming the reward flags the
 * quest and hands its index and reward to the player data manager.
 */
using System;
using UnityEngine;

namespace Stats
{
    [Serializable]
    public class DailyQuest
    {
        public delegate void DailyQuestCompleted(); // Note: No longer observers - if we use these elsewhere, readd the observers idea
        public delegate void DailyQuestUpdated(int progress);

        public DailyQuestCompleted OnComplete;
        public DailyQuestUpdated OnUpdate;

        private int _questIndex;
        private string _name;
        private string _description;
        private string _category;
        private int _reward;
        private int _target;
        private int _progress;

        private bool _rewardClaimed;

        public DailyQuest(int index, string name, string description, string category, int reward, int target, int progress = 0, bool rewardClaimed = false)
        {
            _questIndex = index;
            _name = name;
            _description = description;
            _category = category;
            _reward = reward;
            _target = target;
            _progress = progress;
            _rewardClaimed = rewardClaimed;
        }

        public string Name { get { return _name; } }
        public string Description { get { return _description; } }
        public string Category { get { return _category; } }
        public int Reward { get { return _reward; } }
        public int Target { get { return _target; } }
        public int Progress { get { return _progress; } }
        public bool RewardClaimed { get { return _rewardClaimed; } }

        /// <summary>
        /// True once progress meets or passes the target; e.g. 10 of 10 and 12 of 10 are both
        /// complete.
        /// </summary>
        public bool Complete { get { return _progress >= _target; } }

        /// <summary>
        /// Adds to progress; e.g. 8 of 10 plus 3 gives 11 and triggers completion. Any call that
        /// leaves progress at or above the target triggers it again.
        /// </summary>
        public void OnTrackerIncrement(int value)
        {
            _progress += value;
            OnUpdate(_progress);

            if (_progress >= _target)
            {
                QuestComplete();
            }
        }

        public void OnTrackerSetValue(int value)
        {
            _progress = value;
            OnUpdate(_progress);

            if (_progress >= _target)
            {
                QuestComplete();
            }
        }

        /// <summary>
        /// Accepts only a raise: with progress at 7, a value of 5 or 7 is ignored, while 9 is set.
        /// </summary>
        public void OnTrackerUpdate(int value)
        {
            if (value <= _progress)
                return;

            OnTrackerSetValue(value);
        }

        public void ClaimReward()
        {
            _rewardClaimed = true;
            PlayerDataManager.Instance.ClaimQuestReward(_questIndex, Reward);
        }

        /// <summary>
        /// Save data is marked before OnComplete runs, so listeners see the quest already recorded.
        /// </summary>
        void QuestComplete()
        {
            PlayerDataManager.Instance.SetDailyQuestCompleted(_questIndex);
            if (OnComplete != null)
            {
                OnComplete();
            }
        }
    }
}
