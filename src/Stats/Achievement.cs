using System.Collections.Generic;
using Notifications;
using Lanretor.Recycler;
using Lanretor.Util;

namespace Stats
{
    /// <summary>
    /// An achievement combines a tally target with one or more tally triggers
    /// </summary>
    public class Achievement
    {
        // Read only variables
        string _id;
        string _name;
        string _description;
        string _prerequisite;
        // Added to clarify description, if specialized case is required. NOT localized
        string _descriptionValue;
        int _reward;

        // Editable variables
        bool _rewardClaimed;
        bool _completionNotified;

        AchievementListItem.MedalStatus _bronze;
        AchievementListItem.MedalStatus _silver;
        AchievementListItem.MedalStatus _gold;
        AchievementListItem.MedalStatus _platinum;

        Dictionary<string, int> _tallyTargets;
        Dictionary<string, int> _tallyProgress;
        Dictionary<string, bool> _tallyDone;

        public Achievement(AchievementListItem data, bool rewardClaimed = false, bool completionNotified = false)
        {
            _id = data.id;
            _name = data.name;
            _description = data.description;
            _prerequisite = data.prerequisite;
            _reward = data.reward;
            _rewardClaimed = rewardClaimed;
            _completionNotified = completionNotified;
            _bronze = data.showBronzeMedal;
            _silver = data.showSilverMedal;
            _gold = data.showGoldMedal;
            _platinum = data.showPlatinumMedal;
            _descriptionValue = data.descriptionValue;
            _tallyTargets = new Dictionary<string, int>();
            _tallyProgress = new Dictionary<string, int>();
            _tallyDone = new Dictionary<string, bool>();
        }

        /// <summary> Localized Achievement name </summary>
        public string Name { get { return _name; } }

        /// <summary> Localized Achievement description. </summary>
        public string Description { get { return _description; } }

        public string Prerequisite { get { return _prerequisite; } }

        /// <summary> Value to help clarify Description further, if special case is required. NOT translated. </summary>
        public string DescriptionValue { get { return _descriptionValue; } }

        /// <summary> Coins awarded for completing this achievement. </summary>
        public int Reward { get { return _reward; } }

        /// <summary> Has this achievement's coin reward been claimed from stats window? </summary>
        public bool RewardClaimed { get { return _rewardClaimed; } }

        /// <summary> Once this achievment has completed and the notification has been sent, we flag this so we don't do it again. </summary>
        public bool CompletionNotified { get { return _completionNotified; } }

        /// <summary> Bronze medal display status. </summary>
        public AchievementListItem.MedalStatus Bronze { get { return _bronze; } }

        /// <summary> Silver medal display status. </summary>
        public AchievementListItem.MedalStatus Silver { get { return _silver; } }

        /// <summary> Gold medal display status. </summary>
        public AchievementListItem.MedalStatus Gold { get { return _gold; } }

        /// <summary> Platinum medal display status. </summary>
        public AchievementListItem.MedalStatus Platinum { get { return _platinum; } }

        /// <summary> Gets the 'this' tier combined goal value (eg. "Slither" and "Spit" both across 100) </summary>
        public int GetTarget()
        {
            int target = 0;
            foreach (var targ in _tallyTargets.Keys)
            {
                target += _tallyTargets[targ];
            }
            return target;
        }

        /// <summary> Gets the 'this' tier combined progress value (eg. "Slithered" 20, "Spat" 35 latest progress checks) </summary>
        public int GetProgress()
        {
            int progress = 0;
            foreach (var pro in _tallyProgress.Keys)
            {
                progress += _tallyProgress[pro];
            }
            return progress;
        }

        /// <summary> If all targets have been met, returns true. </summary>
        public bool IsDone()
        {
            foreach (var tally in _tallyDone.Values)
            {
                if (tally == false)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A duplicate tallyName throws from Dictionary.Add. Fractional progress is truncated when
        /// stored, but the done check compares the unrounded value.
        /// </summary>
        public void RegisterTally(string tallyName, int target, double progress = 0)
        {
            _tallyTargets.Add(tallyName, target);
            _tallyProgress.Add(tallyName, (int)progress);
            _tallyDone.Add(tallyName, progress >= target);
        }

        /// <summary>
        /// Stores the latest progress and returns true only once every tally is done;
        /// AchievementTally uses true to drop this listener.
        /// </summary>
        public bool IsTallyProgressDone(string name, int progress)
        {
            _tallyProgress[name] = progress;
            if (progress >= _tallyTargets[name])
            {
                // Once set, a done flag is never cleared, even if a later value drops below the
                // target.
                _tallyDone[name] = true;
                return CheckAchievementComplete();
            }
            return false;
        }

        /// <summary>
        /// The flag is set before coins are added, so a repeat call pays nothing; analytics reads
        /// the balance after the payout.
        /// </summary>
        public void ClaimReward()
        {
            if (!_rewardClaimed)
            {
                _rewardClaimed = true;
                PlayerDataManager.Instance.AddCoins(Reward, 0f);
                PlayerDataManager.Instance.SetAchievementClaim(_id, _rewardClaimed);
                RMAnalyticsHelper.OnAchievementRewardClaimed(new AchievementRewardClaimedData()
                {
                    achievementID = _id,
                    coinsReceived = _reward,
                    coins = (int)PlayerDataManager.Instance.GetCoins()
                });
            }
        }

        /// <summary>
        /// Marks the reward as claimed without paying coins, yet analytics still reports _reward as
        /// coins received.
        /// </summary>
        public void ClaimRewardWithoutMoney()
        {
            if (!_rewardClaimed)
            {
                _rewardClaimed = true;
                PlayerDataManager.Instance.SetAchievementClaim(_id, _rewardClaimed);
                RMAnalyticsHelper.OnAchievementRewardClaimed(new AchievementRewardClaimedData()
                {
                    achievementID = _id,
                    coinsReceived = _reward,
                    coins = (int)PlayerDataManager.Instance.GetCoins()
                });
            }
        }

        /// <summary> Checks if all tiers have been completed (to set _completeNotified) and return true/false </summary>
        bool CheckAchievementComplete()
        {
            if (!_tallyDone.ContainsValue(false))
            {
                if (!_completionNotified)
                {
                    RMAnalyticsHelper.OnAchievementCompleted(new AchievementCompletedData()
                    {
                        achievementID = _id,
                        coins = (int)PlayerDataManager.Instance.GetCoins(),
                        iapsPurchased = PlayerDataManager.Instance.GetInAppsBoughtQuantity(),
                        rewardedAdsViewed = PlayerDataManager.Instance.GetRewardedAdsViewCount()
                    });
                    NotificationManager.Instance.Push(new AchievementNotification(Localizer.GetText(_name)));
                    _completionNotified = true;
                    PlayerDataManager.Instance.SetAchievementCompletionNotified(_id, _completionNotified);
                }
                return true;
            }
            return false;
        }
    }
}
