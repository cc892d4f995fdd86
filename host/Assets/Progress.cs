using Stats;

namespace NorriZo.Host
{
    public static partial class Assets
    {
        /// <summary>
        /// Daily quests (four of each difficulty that the curve names, so three can always be drawn) and
        /// achievements (two share the coin tally), with the trackers they count through.
        /// </summary>
        static void Progress()
        {
            StatTracker single = Build.Asset<TallySingleStat>("_triggerType", StatTracker.TriggerTypeEnum.INCREMENT);
            StatTracker value = Build.Asset<TallyValueCondition>("_triggerType", StatTracker.TriggerTypeEnum.INCREMENT);
            StatTracker best = Build.Asset<TallyValueCondition>("_triggerType", StatTracker.TriggerTypeEnum.SET_VALUE);

            Add(Build.Asset<DailyQuestList>(
                "_difficultyCurve", Build.List(DailyQuestDifficulty.EASY, DailyQuestDifficulty.EASY, DailyQuestDifficulty.MEDIUM),
                "_dailyQuests", Build.List(
                    Quest("quest.coins.easy", DailyQuestDifficulty.EASY, 100, 50, value, StatTriggers.CollectCoin),
                    Quest("quest.games.easy", DailyQuestDifficulty.EASY, 100, 3, single, StatTriggers.GameStart),
                    Quest("quest.stunts.easy", DailyQuestDifficulty.EASY, 100, 5, single, StatTriggers.Stunt),
                    Quest("quest.score.easy", DailyQuestDifficulty.EASY, 100, 500, best, StatTriggers.ScoreTallied),
                    Quest("quest.coins.medium", DailyQuestDifficulty.MEDIUM, 250, 200, value, StatTriggers.CollectCoin),
                    Quest("quest.games.medium", DailyQuestDifficulty.MEDIUM, 250, 10, single, StatTriggers.GameStart),
                    Quest("quest.stunts.medium", DailyQuestDifficulty.MEDIUM, 250, 20, single, StatTriggers.Stunt),
                    Quest("quest.score.medium", DailyQuestDifficulty.MEDIUM, 250, 2000, best, StatTriggers.ScoreTallied))));

            AchievementTallyTrigger coins = Build.Asset<AchievementTallyTrigger>("_tallyID", "coins", "_mainTrigger", StatTriggers.CollectCoin, "_tracker", value);
            AchievementTallyTrigger games = Build.Asset<AchievementTallyTrigger>("_tallyID", "games", "_mainTrigger", StatTriggers.GameStart, "_tracker", single);
            AchievementTallyTrigger stunts = Build.Asset<AchievementTallyTrigger>("_tallyID", "stunts", "_mainTrigger", StatTriggers.Stunt, "_tracker", single);
            Add(Build.Asset<AchievementList>("_achievements", Build.List(
                Achievement("coins1", 200, coins, 100),
                Achievement("coins2", 500, coins, 1000),
                Achievement("games1", 200, games, 5),
                Achievement("stunts1", 200, stunts, 10))));
        }

        static DailyQuestListItem Quest(string name, DailyQuestDifficulty difficulty, int reward, int target, StatTracker tracker, StatTriggers trigger)
        {
            return new DailyQuestListItem
            {
                name = name, description = name + ".description", category = "quests." + trigger.ToString().ToLowerInvariant(), difficulty = difficulty,
                reward = reward, target = target, tracker = tracker, mainTrigger = trigger,
            };
        }

        static AchievementListItem Achievement(string id, int reward, AchievementTallyTrigger trigger, int target)
        {
            AchievementListItem item = new AchievementListItem
            {
                id = id, name = "achievements." + id + ".name", description = "achievements." + id + ".description",
                descriptionValue = target.ToString(), prerequisite = string.Empty, reward = reward,
                showBronzeMedal = AchievementListItem.MedalStatus.SHOWN_ACTIVE, showSilverMedal = AchievementListItem.MedalStatus.SHOWN_ACTIVE,
                showGoldMedal = AchievementListItem.MedalStatus.SHOWN_ACTIVE, showPlatinumMedal = AchievementListItem.MedalStatus.HIDE,
            };
            object tally = new AchievementListTally { target = target };
            Build.Set(tally, "tallyTrigger", trigger);
            item.tallies.Add((AchievementListTally)tally);
            return item;
        }
    }
}
