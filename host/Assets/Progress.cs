using System.Linq;
using Stats;

namespace NorriZo.Host
{
    public static partial class Assets
    {
        /// <summary>
        /// Daily quests (four of each difficulty, so three can always be drawn; the curve goes easy, easy,
        /// medium, hard) and achievements, with a tracker of each kind and each way of reporting: counts
        /// (single stat, value), per-run counts between toggles (best stunts in a run, shark dodges), the best
        /// score, and the characters owned. Coins are a chain (coins2 shows once coins1 is claimed); "allround"
        /// needs two tallies, one of them shared with "games1".
        /// </summary>
        static void Progress()
        {
            // Each tracker object is shared by every quest and achievement that is handed it.
            StatTracker single = Build.Asset<TallySingleStat>("_triggerType", StatTracker.TriggerTypeEnum.INCREMENT);
            StatTracker value = Build.Asset<TallyValueCondition>("_triggerType", StatTracker.TriggerTypeEnum.INCREMENT);
            StatTracker best = Build.Asset<TallyValueCondition>("_triggerType", StatTracker.TriggerTypeEnum.UPDATE);
            StatTracker perRun = Build.Asset<TallyStatToggle>("_triggerType", StatTracker.TriggerTypeEnum.UPDATE,
                "_toggleOn", StatTriggers.GameStart, "_toggleOff", StatTriggers.GameEnd);
            StatTracker dodges = Build.Asset<TallyStatMultiToggle>("_triggerType", StatTracker.TriggerTypeEnum.SET_VALUE,
                "_toggleOn", Build.List(StatTriggers.GameStart), "_toggleOff", Build.List(StatTriggers.GameEnd),
                "resetOnEnd", true);
            // The character IDs follow CharacterKeys, so a new character is counted here without
            // further changes.
            StringConditionGroup owned = Build.Asset<AchCharacterGroup>("characters", Build.List<Characters.CharacterData>(),
                "characterIDs", CharacterKeys.Select(c => c.key).ToList());
            StatTracker characters = Build.Asset<TallyStringCondition>("_triggerType", StatTracker.TriggerTypeEnum.UPDATE, "stringGroup", owned);

            // The list holds four quests of each difficulty. The curve asks for two easy, one
            // medium and one hard.
            Add(Build.Asset<DailyQuestList>(
                "_difficultyCurve", Build.List(DailyQuestDifficulty.EASY, DailyQuestDifficulty.EASY, DailyQuestDifficulty.MEDIUM, DailyQuestDifficulty.HARD),
                "_dailyQuests", Build.List(
                    Quest("quest.coins.easy", DailyQuestDifficulty.EASY, 100, 50, value, StatTriggers.CollectCoin),
                    Quest("quest.games.easy", DailyQuestDifficulty.EASY, 100, 3, single, StatTriggers.GameStart),
                    Quest("quest.stunts.easy", DailyQuestDifficulty.EASY, 100, 5, single, StatTriggers.Stunt),
                    Quest("quest.score.easy", DailyQuestDifficulty.EASY, 100, 500, best, StatTriggers.ScoreTallied),
                    Quest("quest.coins.medium", DailyQuestDifficulty.MEDIUM, 250, 200, value, StatTriggers.CollectCoin),
                    Quest("quest.games.medium", DailyQuestDifficulty.MEDIUM, 250, 10, single, StatTriggers.GameStart),
                    Quest("quest.stunts.medium", DailyQuestDifficulty.MEDIUM, 250, 20, single, StatTriggers.Stunt),
                    Quest("quest.score.medium", DailyQuestDifficulty.MEDIUM, 250, 2000, best, StatTriggers.ScoreTallied),
                    Quest("quest.stuntrun.hard", DailyQuestDifficulty.HARD, 500, 5, perRun, StatTriggers.Stunt),
                    Quest("quest.dodge.hard", DailyQuestDifficulty.HARD, 500, 3, single, StatTriggers.DodgeShark),
                    Quest("quest.portal.hard", DailyQuestDifficulty.HARD, 500, 2, single, StatTriggers.PortalEntered),
                    Quest("quest.score.hard", DailyQuestDifficulty.HARD, 500, 5000, best, StatTriggers.ScoreTallied))));

            // These two tallies are each reused. "coins" counts for both coins1 and coins2, and
            // "games" counts for both games1 and allround.
            AchievementTallyTrigger coins = Tally("coins", StatTriggers.CollectCoin, value);
            AchievementTallyTrigger games = Tally("games", StatTriggers.GameStart, single);
            Add(Build.Asset<AchievementList>("_achievements", Build.List(
                Achievement("coins1", "", 200, Medals.Bronze, (coins, 100)),
                Achievement("coins2", "coins1", 500, Medals.Silver, (coins, 1000)),
                Achievement("games1", "", 200, Medals.Bronze, (games, 5)),
                Achievement("stunts1", "", 300, Medals.Silver, (Tally("stunts.run", StatTriggers.Stunt, perRun), 3)),
                Achievement("dodges1", "", 300, Medals.Gold, (Tally("dodges", StatTriggers.DodgeShark, dodges), 2)),
                Achievement("score1", "", 300, Medals.Gold, (Tally("score", StatTriggers.ScoreTallied, best), 1000)),
                Achievement("characters1", "", 500, Medals.Platinum, (Tally("characters", StatTriggers.GetCharacter, characters), 2)),
                Achievement("allround", "", 1000, Medals.Platinum, (games, 10), (Tally("portals", StatTriggers.PortalEntered, single), 1)))));
        }

        /// <summary>
        /// The order matters: Medal() ranks the tiers with "&lt;".
        /// </summary>
        enum Medals
        {
            Bronze,
            Silver,
            Gold,
            Platinum,
        }

        /// <summary>
        /// The category comes from the trigger. For example, CollectCoin gives
        /// "quests.collectcoin".
        /// </summary>
        static DailyQuestListItem Quest(string name, DailyQuestDifficulty difficulty, int reward, int target, StatTracker tracker, StatTriggers trigger)
        {
            return new DailyQuestListItem
            {
                name = name, description = name + ".description", category = "quests." + trigger.ToString().ToLowerInvariant(), difficulty = difficulty,
                reward = reward, target = target, tracker = tracker, mainTrigger = trigger,
            };
        }

        static AchievementTallyTrigger Tally(string id, StatTriggers trigger, StatTracker tracker)
        {
            return Build.Asset<AchievementTallyTrigger>("_tallyID", id, "_mainTrigger", trigger, "_tracker", tracker);
        }

        /// <summary>
        /// An achievement whose medal row shows its tier as the main medal (lit once claimed), the tiers below
        /// it lit, the tiers above it unlit, and no platinum medal below platinum.
        /// </summary>
        static AchievementListItem Achievement(string id, string prerequisite, int reward, Medals tier, params (AchievementTallyTrigger trigger, int target)[] tallies)
        {
            AchievementListItem item = new AchievementListItem
            {
                id = id, name = "achievements." + id + ".name", description = "achievements." + id + ".description",
                descriptionValue = tallies[0].target.ToString(), prerequisite = prerequisite, reward = reward,
                showBronzeMedal = Medal(Medals.Bronze, tier), showSilverMedal = Medal(Medals.Silver, tier),
                showGoldMedal = Medal(Medals.Gold, tier),
                showPlatinumMedal = tier == Medals.Platinum ? AchievementListItem.MedalStatus.SHOWN_MAIN : AchievementListItem.MedalStatus.HIDE,
            };
            foreach ((AchievementTallyTrigger trigger, int target) in tallies)
            {
                // If AchievementListTally is a struct, holding it boxed lets Build.Set change the
                // same copy that is unboxed below.
                object tally = new AchievementListTally { target = target };
                Build.Set(tally, "tallyTrigger", trigger);
                item.tallies.Add((AchievementListTally)tally);
            }
            return item;
        }

        static AchievementListItem.MedalStatus Medal(Medals medal, Medals tier)
        {
            // For example, with tier Gold: bronze and silver are active, gold is the main medal,
            // platinum is hidden.
            return medal == tier ? AchievementListItem.MedalStatus.SHOWN_MAIN
                : medal < tier ? AchievementListItem.MedalStatus.SHOWN_ACTIVE : AchievementListItem.MedalStatus.SHOWN_INACTIVE;
        }
    }
}
