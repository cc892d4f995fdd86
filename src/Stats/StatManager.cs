/*
 * Routes stat trigger events to tracker objects and keeps up to three daily quests and the
 * achievement set in step with saved player data. Start, or Reset, rebuilds the quest generator
 * and restores or regenerates the quests, depending on whether a day has passed since the saved
 * quest date. It then loads the achievements and resets the daily ad views under the same one-day
 * rule. Each quest and each achievement tally gets a cloned tracker, which is registered in
 * _trackers under every trigger it listens to. Trigger fans events out to these trackers, and a
 * disabled tracker takes itself off through RemoveTracker.
 */
using System;
using System.Collections.Generic;
using Lanretor.Util;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Stats
{
	public class StatManager : SingletonBehaviour<StatManager>
	{
		[SerializeField]
		private DailyQuestList dailyQuestLibrary;
		
		[SerializeField]
		private AchievementList achievementLibrary;
		
		/// <summary>
		/// One tracker can sit under several keys, because the toggle trackers also register their
		/// on and off triggers.
		/// </summary>
		private Dictionary<StatTriggers, List<StatTracker>> _trackers;
		public DailyQuest DailyQuest1 => _dailyQuest1;
		public DailyQuest DailyQuest2 => _dailyQuest2;
		public DailyQuest DailyQuest3 => _dailyQuest3;
		private DateTime dqDate;
		private DailyQuest _dailyQuest1;
		private DailyQuest _dailyQuest2;
		private DailyQuest _dailyQuest3;
		private DateTime dailyPostGameAdDate;
		
		private QuestGenerator questGenerator;
		
		//Achievements
		private Dictionary<string, Achievement> _achievements;
		public Dictionary<string, Achievement> Achievements => _achievements;
		private Dictionary<string, AchievementTally> _achievementTallies;
		public Dictionary<string, AchievementTally> AchievementTallies => _achievementTallies;
		
		/// <summary>
		/// The map is built here rather than in Start, so a Trigger call made before Start finds an
		/// empty map instead of null.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			_trackers = new Dictionary<StatTriggers, List<StatTracker>>();
		}

		public void Reset ()
		{
			_trackers = new Dictionary<StatTriggers, List<StatTracker>>();
			InitializeDailyQuests();
			InitializeAchievements();
			InitializeDailyPostGameAdViews();
		}

		private void Start()
		{
			InitializeDailyQuests();
			InitializeAchievements();
			InitializeDailyPostGameAdViews(); 
		}

		/// <summary>
		/// Triggers with no listeners are ignored. Walking the list backwards lets an entry be
		/// removed during the loop without skipping the entries still to be called.
		/// </summary>
		public void Trigger(StatTriggers trigger, int value = 1)
		{
			if (!_trackers.ContainsKey(trigger))
			{
				return;
			}
			for (var i = _trackers[trigger].Count - 1; i >= 0; i--)
			{
				_trackers[trigger][i].Trigger(trigger, value);
			}
		}

		private void AddTracker(StatTriggers trigger, StatTracker tracker)
		{
			if (!_trackers.ContainsKey(trigger))
			{
				_trackers.Add(trigger, new List<StatTracker>());
			} 
			_trackers[trigger].Add(tracker);
		}

		/// <summary>
		/// Does nothing if the trigger or the tracker is not registered. List.Remove drops only the
		/// first match.
		/// </summary>
		private void RemoveTracker(StatTriggers trigger, StatTracker tracker)
		{
			if (_trackers.ContainsKey(trigger) && _trackers[trigger].Contains(tracker))
			{
				_trackers[trigger].Remove(tracker);
			}
		}
		
		/// <summary>
		/// Returns true if slot 2 is already owned. With fewer than 500 coins nothing changes and
		/// it returns false. Otherwise it marks the slot owned, takes 500 coins, fills slot 2 from
		/// the generator (passing it the other two quests), and reports the purchase.
		/// </summary>
		public bool CheckUnlockSlot2()
		{

			if (PlayerDataManager.Instance.IsSlot2Purchased())
				return true;
			
				if (PlayerDataManager.Instance.GetCoins() < 500)
					return false; 

			PlayerDataManager.Instance.SetSlot2Purchased(true);
				PlayerDataManager.Instance.ConsumeCoins(500);

			_dailyQuest2 = GenerateDailyQuest(1, questGenerator.GetNextQuest(new DailyQuest[] {_dailyQuest1, _dailyQuest3}));

			// The coin count is read after ConsumeCoins, so it reports what is left. For example,
			// a balance of 800 reports 300.
			RMAnalyticsHelper.OnQuestUpgradePurchased(new QuestUpgradePurchasedData
			{
				upgradeLevel = 2,
				coinsSpent = 500,
				coins = (int)PlayerDataManager.Instance.GetCoins(),
				discounted = false
			});
			return true;
		}
		
		/// <summary>
		/// Works like CheckUnlockSlot2, with a price of 1000 and quest index 2.
		/// </summary>
		public bool CheckUnlockSlot3()
		{
			if (PlayerDataManager.Instance.IsSlot3Purchased())
				return true;
			
				if (PlayerDataManager.Instance.GetCoins() < 1000)
					return false; 

			PlayerDataManager.Instance.SetSlot3Purchased(true);
				PlayerDataManager.Instance.ConsumeCoins(1000);
				
			_dailyQuest3 = GenerateDailyQuest(2, questGenerator.GetNextQuest(new DailyQuest[] {_dailyQuest1, _dailyQuest2}));
			
			RMAnalyticsHelper.OnQuestUpgradePurchased(new QuestUpgradePurchasedData
			{
				upgradeLevel = 3,
				coinsSpent = 1000,
				coins = (int)PlayerDataManager.Instance.GetCoins(),
				discounted = false
			});
			
			return true;
		}

		/// <summary>
		/// The count resets only once a full day has passed since the stored time. 23 hours and 59
		/// minutes later keeps the count; 24 hours resets it and stores the current time.
		/// </summary>
		public void InitializeDailyPostGameAdViews()
		{
			dailyPostGameAdDate = PlayerDataManager.Instance.GetDailyPostGameAdDate();
			if (dailyPostGameAdDate.AddDays(1) <= DateTime.Now)
			{
				PlayerDataManager.Instance.SetDailyPostGameAdDate(DateTime.Now);
				PlayerDataManager.Instance.ResetDailyPostGameAdViews();
			}
		}

		/// <summary>
		/// Must run before the slot purchases or AddNewQuest, since those use questGenerator. The
		/// generator is rebuilt with the saved difficulty index on every call.
		/// </summary>
		public void InitializeDailyQuests()
		{
			questGenerator = new QuestGenerator(dailyQuestLibrary, PlayerDataManager.Instance.GetDQDifficultyIndex());
			dqDate = PlayerDataManager.Instance.GetDailyQuestDate();

			LoadDailyQuests(dqDate.AddDays(1) <= DateTime.Now);
		}


		private void LoadDailyQuests(bool reset)
		{
			// So if it is a new day, just save a new day and generate new quests, then save it to the player data
			if (reset)
			{
				PlayerDataManager.Instance.SetDailyQuestDate(DateTime.Now);
				// On the first load the other slots are still null, and after a Reset they still
				// hold the earlier quests. Each later slot is given the quests generated just
				// before it.
				_dailyQuest1 = GenerateDailyQuest(0, questGenerator.GetNextQuest(new DailyQuest[] { _dailyQuest2, _dailyQuest3}));

				if (PlayerDataManager.Instance.IsSlot2Purchased())
				{
					_dailyQuest2 = GenerateDailyQuest(1, questGenerator.GetNextQuest(new DailyQuest[] {_dailyQuest1, _dailyQuest3}));
				}

				if (PlayerDataManager.Instance.IsSlot3Purchased())
				{
					_dailyQuest3 = GenerateDailyQuest(2, questGenerator.GetNextQuest(new DailyQuest[] { _dailyQuest1, _dailyQuest2}));
				}
			}
				// Well, could have been the same day, so just load the items from persistent data 
			else
			{
				_dailyQuest1 = GenerateDailyQuest(PlayerDataManager.Instance.GetDailyQuestAtIndex(0), 0);
				if (PlayerDataManager.Instance.IsSlot2Purchased())
				{
					_dailyQuest2 = GenerateDailyQuest(PlayerDataManager.Instance.GetDailyQuestAtIndex(1), 1);
				}

				if (PlayerDataManager.Instance.IsSlot3Purchased())
				{
					_dailyQuest3 = GenerateDailyQuest(PlayerDataManager.Instance.GetDailyQuestAtIndex(2), 2);
				}
			}
		}

		/// <summary>
		/// Builds a quest with zero progress and wires a new tracker whose Disable runs when the
		/// quest completes. It then hooks the save callback for this slot, where only indexes 0 to
		/// 2 get one, and overwrites the saved entry. Note that the argument order is the reverse
		/// of the overload below.
		/// </summary>
		private DailyQuest GenerateDailyQuest(int index, DailyQuestListItem dqItem)
		{
			DailyQuest newQuest = new DailyQuest(index, dqItem.name, dqItem.description, dqItem.category,
				dqItem.reward, dqItem.target, 0, false);
			newQuest.OnComplete += InitializeTracker(dqItem.tracker, GetTrigger(newQuest, dqItem.tracker.TriggerType), dqItem.mainTrigger, dqItem.target).Disable;
			switch (index)
			{
				case 0:
					newQuest.OnUpdate += PlayerDataManager.Instance.UpdateDailyQuest1;
					break;
				case 1:
					newQuest.OnUpdate += PlayerDataManager.Instance.UpdateDailyQuest2;
					break;
				case 2:
					newQuest.OnUpdate += PlayerDataManager.Instance.UpdateDailyQuest3;
					break;
			}

			PlayerDataManager.Instance.SetDailyQuestAtIndex(index, new RMDailyQuestInfo(
				dqItem.name,
				newQuest.Progress,
				newQuest.RewardClaimed,
				DateTime.Now,
				PlayerDataManager.Instance.AssignQuestCount()));

			return newQuest;
		}

		// This one takes the save file info and data to generate a daily quest
		private DailyQuest GenerateDailyQuest(RMDailyQuestInfo rmDQInfo, int indexForSaving)
		{
			DailyQuestListItem questListItem;
			int       progress          = 0;
			bool      rewardClaimed     = false;
			bool      recordToPersistent = false;
			
			if (rmDQInfo == null || !questGenerator.Quests.ContainsKey(rmDQInfo.Key))
			{
				questListItem = questGenerator.GetNextQuest(new DailyQuest[] {_dailyQuest1, _dailyQuest2, _dailyQuest3});
				recordToPersistent = true;
			}
			else
			{
				questListItem = questGenerator.Quests[rmDQInfo.Key];
				progress      = (int)rmDQInfo.Progress;
				rewardClaimed = rmDQInfo.IsClaimed;
			}

			DailyQuest newQuest = new DailyQuest(indexForSaving, questListItem.name, questListItem.description, questListItem.category,
				questListItem.reward, questListItem.target, progress, rewardClaimed);
			newQuest.OnComplete += InitializeTracker(questListItem.tracker, GetTrigger(newQuest, questListItem.tracker.TriggerType), questListItem.mainTrigger, questListItem.target).Disable;
			switch (indexForSaving)
			{
				case 0:
					newQuest.OnUpdate += PlayerDataManager.Instance.UpdateDailyQuest1;
					break;
				case 1:
					newQuest.OnUpdate += PlayerDataManager.Instance.UpdateDailyQuest2;
					break;
				case 2:
					newQuest.OnUpdate += PlayerDataManager.Instance.UpdateDailyQuest3;
					break;
			}

			if (recordToPersistent)
			{
				PlayerDataManager.Instance.SetDailyQuestAtIndex(indexForSaving, new RMDailyQuestInfo(
					questListItem.name,
					progress,
					rewardClaimed,
					DateTime.Now,
					PlayerDataManager.Instance.AssignQuestCount()));
			}
			
			return newQuest;
		}

		/// <summary>
		/// Unhooks the old slot-1 quest's save callback first, so it stops writing to slot 1 once
		/// it is replaced.
		/// </summary>
		public void AddNewQuest ()
		{
			if (_dailyQuest1 != null)
			{
				_dailyQuest1.OnUpdate -= PlayerDataManager.Instance.UpdateDailyQuest1;
			}
			_dailyQuest1 = GenerateDailyQuest(0, questGenerator.GetNextQuest(new DailyQuest[] { _dailyQuest1, _dailyQuest2, _dailyQuest3}));
		}

		private void InitializeAchievements()
		{
			_achievements = new Dictionary<string, Achievement>();
			_achievementTallies = new Dictionary<string, AchievementTally>();
			foreach (var achievement in achievementLibrary.Achievements)
			{
				LoadAchievement(achievement);		
			}
			// Fires once with value 1, so trackers that listen to GetCharacter can report as soon
			// as loading ends.
			Trigger(StatTriggers.GetCharacter);
		}
		
		/// <summary>
		/// Duplicate ids are logged and skipped. Tallies are shared by id: the first achievement to
		/// use an id creates the tally and its tracker, and later achievements only register as
		/// listeners, so one tracker feeds them all.
		/// </summary>
		private void LoadAchievement(AchievementListItem listItem)
		{
			if (_achievements.ContainsKey(listItem.id))
			{
				Debug.LogErrorFormat("Achievement {0} - {1} already loaded. Possible duplicate. Skipping.", listItem.id, listItem.name);
				return;
			}
			Achievement newAchievement = new Achievement(listItem, PlayerDataManager.Instance.GetAchievementClaimStatus(listItem.id), PlayerDataManager.Instance.GetAchievementCompletionNotified(listItem.id));
			foreach (var listItemTally in listItem.tallies)
			{
				newAchievement.RegisterTally(listItemTally.tallyID, listItemTally.target, PlayerDataManager.Instance.GetAchievementTallyProgress(listItemTally.tallyID));
				
				if (!_achievementTallies.ContainsKey(listItemTally.tallyID))
				{
					var newTally = new AchievementTally(listItemTally.tallyID, PlayerDataManager.Instance.GetAchievementTallyProgress(listItemTally.tallyID));
					_achievementTallies.Add(listItemTally.tallyID, newTally);
					// With IGNORE_CONDITION_VALUE, the toggle and value trackers report their
					// counts without a cap.
					InitializeTracker(listItemTally.tracker, GetTrigger(newTally, listItemTally.tracker.TriggerType), listItemTally.mainTrigger, StatTracker.IGNORE_CONDITION_VALUE);
				}
				_achievementTallies[listItemTally.tallyID].RegisterListener(newAchievement);
			}
			_achievements.Add(listItem.id, newAchievement);
			
		}

		/// <summary>
		/// Any trigger type not listed returns null.
		/// </summary>
		private TrackerTrigger GetTrigger(DailyQuest quest, StatTracker.TriggerTypeEnum triggerType)
		{
			switch (triggerType)
			{
				case StatTracker.TriggerTypeEnum.INCREMENT:
					return quest.OnTrackerIncrement;
				case StatTracker.TriggerTypeEnum.SET_VALUE:
					return quest.OnTrackerSetValue;
				case StatTracker.TriggerTypeEnum.UPDATE:
					return quest.OnTrackerUpdate;
			}

			return null;
		}
		
		private TrackerTrigger GetTrigger(AchievementTally tally, StatTracker.TriggerTypeEnum triggerType)
		{
			switch (triggerType)
			{
				case StatTracker.TriggerTypeEnum.INCREMENT:
					return tally.OnTrackerIncrement;
				case StatTracker.TriggerTypeEnum.SET_VALUE:
					return tally.OnTrackerSetValue;
				case StatTracker.TriggerTypeEnum.UPDATE:
					return tally.OnTrackerUpdate;
			}

			return null;
		}

		/// <summary>
		/// Instantiate clones the tracker asset, so each quest or tally keeps its own runtime
		/// counts. RemoveTracker becomes its disable callback.
		/// </summary>
		private StatTracker InitializeTracker(StatTracker trackerData, TrackerTrigger trackerTrigger, StatTriggers mainTrigger, int target)
		{
			StatTracker tracker = Instantiate(trackerData);
			tracker.Initialize(trackerTrigger, RemoveTracker, mainTrigger, target);
			foreach (var trigger in tracker.ActiveTriggers)
			{
				AddTracker(trigger, tracker);
			}
			return tracker;
		}
	}
}
