/*
 * Plays a returning player through the host's menus to check daily quests, achievements and
 * leaderboards. Quest builds a change that Returning applies to the save before the second start.
 * Run plays one game from the main menu to the results, while Medal and Coins read a medal's
 * sprite and the coin balance. The assertions check screen text, StatManager's quest and
 * achievement state, coin amounts and the events DDNA recorded. Each test starts on a fresh
 * install, so coins and quests come only from the first start and the given change.
 */
using System;
using DeltaDNA;
using System.Linq;
using NorriZo.Host;
using Stats;
using UnityEngine.UI;
using Xunit;

namespace NorriZo.Tests
{
    // Daily quests and achievements with the leaderboards, from the start through the host's scene.
    [Collection("Engine")]
    public class ProgressTests : EngineTest
    {
        /// <summary>
        /// Puts the named quest, with the given progress and claim state, into slot 1 (index 0) and
        /// dates the quest day daysAgo days back. A value of 0 keeps it today, and 1 makes the next
        /// start see a new day.
        /// </summary>
        static Action<PlayerDataManager> Quest(string name, int progress, bool claimed, int daysAgo = 0)
        {
            return data =>
            {
                data.SetDailyQuestAtIndex(0, new RMDailyQuestInfo(name, progress, claimed, DateTime.Now, 1));
                data.SetDailyQuestDate(DateTime.Now.AddDays(-daysAgo));
            };
        }

        // A run from the main menu: a stunt, then the boat hits a rock; the results show. Gives the screen early in the run.
        static string Run(Player player)
        {
            player.Click("PlayButton");
            player.Wait(3f);
            // The screen is captured 3 s into the run, before the taps, so callers can check a
            // banner raised at the start of the run.
            string screen = player.Screen();
            player.Tap();
            player.Wait(0.2f);
            player.Tap();
            player.Wait(2f);
            Assert.True(player.Contact(GameManager.Instance.boat.name, "Rock"));
            player.Wait(5f);
            return screen;
        }

        // The sprite a medal of the named achievement's row shows.
        static string Medal(string achievement, string medal)
        {
            // Finds the row whose Text children include the achievement's name. First throws if no
            // row shows that name.
            AchievementsItem item = UnityEngine.Object.FindObjectsOfType<AchievementsItem>()
                .First(i => i.GetComponentsInChildren<Text>().Any(t => t.text == achievement));
            return Build.Get<Image>(item, medal).sprite.name;
        }

        static int Coins()
        {
            return (int)PlayerDataManager.Instance.GetCoins();
        }

        [Fact]
        public void QuestsAdvanceInARunShowTheirBannerAndPayTheirReward()
        {
            // Slot 2 holds a score quest, which moves only when the results tally the score; slot 3 a completed
            // one, which a shorter run leaves complete.
            Player player = Returning(Quest("quest.games.easy", 2, false) + (data =>
            {
                // This lambda is joined to Quest's with +, so it runs after slot 1 is set. Slots 2
                // and 3 are marked bought directly, without spending coins, and are filled at
                // indexes 1 and 2.
                data.SetSlot2Purchased(true);
                data.SetDailyQuestAtIndex(1, new RMDailyQuestInfo("quest.score.medium", 0, false, DateTime.Now, 1));
                data.SetSlot3Purchased(true);
                data.SetDailyQuestAtIndex(2, new RMDailyQuestInfo("quest.score.easy", 500, false, DateTime.Now, 1));
            }));
            player.Click("QuestsButton");
            player.Wait(1f);
            string screen = player.Screen();
            // Before any run, slot 1 shows 2 of 3 games, and slot 3's 500 of 500 already reads as
            // complete.
            Assert.Contains("questDescription: Play 3 games\n", screen);
            Assert.Contains("levelText: 2 / 3", screen);
            Assert.Contains("levelText: Complete! 500 / 500", screen);
            player.Click("BackButton");
            player.Wait(0.5f);

            // The events are counted first so that only those recorded during the run are
            // examined.
            int events = DDNA.RecordedEvents.Count;
            Run(player);
            screen = player.Screen();
            Assert.Contains("[postgame]", screen);
            Assert.Contains("questTask: Play 3 games", screen);
            Assert.Contains("levelText: Complete! 3 / 3", screen);
            Assert.Contains("questTask: Score 2000 in one run", screen);
            // Slots 1 and 3 are both complete, yet only slot 1's quest records questCompleted
            // during the run, because slot 3 was complete before the run began.
            Assert.True(StatManager.Instance.DailyQuest1.Complete);
            Assert.True(StatManager.Instance.DailyQuest3.Complete);
            Assert.Equal(new object[] { "quest.games.easy" }, DDNA.RecordedEvents.Skip(events).Where(e => e.Name == "questCompleted").Select(e => e.Parameters["questID"]));

            player.Click("HomeButton");
            player.Wait(1f);
            player.Click("QuestsButton");
            player.Wait(1f);
            // Each claim pays 100 coins, so two claims give 200. Once both quests are claimed, no
            // claim button is left and Click returns false.
            int coins = Coins();
            Assert.True(player.Click("claimButton"));
            player.Wait(1f);
            Assert.Equal(coins + 100, Coins());
            Assert.True(player.Click("claimButton"));
            player.Wait(1f);
            Assert.Equal(coins + 200, Coins());
            Assert.True(StatManager.Instance.DailyQuest1.RewardClaimed && StatManager.Instance.DailyQuest3.RewardClaimed);
            Assert.False(player.Click("claimButton"));
            // The quest's events: slot 1's quest completed and claimed.
            Assert.Equal("quest.games.easy", DDNA.RecordedEvents.Last(e => e.Name == "questCompleted").Parameters["questID"]);
            Assert.Equal(100, DDNA.RecordedEvents.Last(e => e.Name == "questRewardClaimed").Parameters["coinsReceived"]);
        }

        [Fact]
        public void QuestsAreKeptTheSameDayAndDrawnAgainAfterADay()
        {
            // On the same day, the saved quest, its progress of 7 and its claimed flag all survive
            // the restart.
            Returning(Quest("quest.stunts.medium", 7, true));
            Assert.Equal("quest.stunts.medium", StatManager.Instance.DailyQuest1.Name);
            Assert.Equal(7, StatManager.Instance.DailyQuest1.Progress);
            Assert.True(StatManager.Instance.DailyQuest1.RewardClaimed);

            // With the quest dated one day back, the second start draws slot 1 again. Progress
            // resets to 0, the claim is cleared and the quest date moves to within the last
            // minute.
            Returning(Quest("quest.stunts.medium", 7, true, 1));
            Assert.Equal(0, StatManager.Instance.DailyQuest1.Progress);
            Assert.False(StatManager.Instance.DailyQuest1.RewardClaimed);
            Assert.True(PlayerDataManager.Instance.GetDailyQuestDate() > DateTime.Now.AddMinutes(-1));
        }

        [Fact]
        public void EachDrawTakesTheNextDifficultyOfTheCurveAndNoHeldQuest()
        {
            Player player = Returning(Quest("quest.games.easy", 0, false));
            DailyQuestList list = NorriZo.Host.Assets.Get<DailyQuestList>();
            DailyQuestDifficulty Difficulty(DailyQuest quest) => list.DailyQuests.First(q => q.name == quest.Name).difficulty;
            // This is the curve position saved before any unlock. The draws take the curve entries
            // at index, index + 1 and index + 2, modulo the 4 entries. For example, with index 3,
            // slot 2 gets entry 3, slot 3 gets entry 0 and the next draw gets entry 1.
            int index = PlayerDataManager.Instance.GetDQDifficultyIndex();
            player.Click("QuestsButton");
            player.Wait(1f);
            Assert.Contains("unlockCost: 500", player.Screen());
            Assert.Contains("unlockCost: 1000", player.Screen());
            // Slots 2 and 3 bought with coins, each with a new quest.
            player.Click("UnlockButton");
            player.Click("UnlockButton");
            // Unlocking slot 2 for 500 and slot 3 for 1000 spends 1500 coins. The 500 left shows
            // that the player starts with 2000.
            Assert.Equal(500, Coins());
            Assert.DoesNotContain("unlockCost", player.Screen());
            StatManager stats = StatManager.Instance;
            // The last questStarted event names slot 3's quest, which was drawn by the later of
            // the two unlocks.
            Assert.Equal(stats.DailyQuest3.Name, DDNA.RecordedEvents.Last(e => e.Name == "questStarted").Parameters["questID"]);
            Assert.Equal(list.DifficultyCurve[index % 4], Difficulty(stats.DailyQuest2));
            Assert.Equal(list.DifficultyCurve[(index + 1) % 4], Difficulty(stats.DailyQuest3));
            string[] held = { stats.DailyQuest1.Name, stats.DailyQuest2.Name, stats.DailyQuest3.Name };
            Assert.Equal(3, held.Distinct().Count());
            // The three held quests are distinct, and AddNewQuest replaces slot 1 with a quest
            // none of them held, taken from the next curve position.
            stats.AddNewQuest();
            Assert.DoesNotContain(stats.DailyQuest1.Name, held);
            Assert.Equal(list.DifficultyCurve[(index + 2) % 4], Difficulty(stats.DailyQuest1));
        }

        [Fact]
        public void AnUnlockWithoutTheCoinsOffersTheShop()
        {
            // Spending 1700 of the 2000 starting coins leaves 300, which is below slot 2's price
            // of 500.
            Player player = Returning(data => data.ConsumeCoins(1700));
            player.Click("QuestsButton");
            player.Wait(1f);
            player.Click("UnlockButton");
            // The failed unlock spends nothing and leaves slot 2 empty, and a basic modal reports
            // the missing coins.
            Assert.Equal(300, Coins());
            Assert.Null(StatManager.Instance.DailyQuest2);
            Assert.Contains("[basicmodal]", player.Screen());
            Assert.Contains("Not enough coins.", player.Screen());
        }

        [Fact]
        public void WhenEverySlotIsDoneAnAdGivesANewQuest()
        {
            Player player = Returning(Quest("quest.games.easy", 3, true));
            player.Click("QuestsButton");
            player.Wait(1f);
            // With slot 1 done and claimed and slots 2 and 3 never bought, the last bracketed
            // panel line on the screen is the watch-ad panel.
            Assert.EndsWith("[watchadquest]", player.Screen().Split('\n').Last(l => l.StartsWith("[")));
            player.Click("WatchAdButton");
            player.Wait(1f);
            // Watching the ad replaces slot 1 with a different, unclaimed quest and removes the
            // panel.
            Assert.NotEqual("quest.games.easy", StatManager.Instance.DailyQuest1.Name);
            Assert.False(StatManager.Instance.DailyQuest1.RewardClaimed);
            Assert.DoesNotContain("[watchadquest]", player.Screen());
        }

        [Fact]
        public void AchievementsCountAcrossRunsAnnounceThemselvesAndPayOnce()
        {
            Player player = Returning(data => data.SetAchievementTallyProgress("games", 4));
            // With 4 games already tallied, this run's game completes Regular, whose banner is
            // already on the screen captured early in the run.
            Assert.Contains("questName: Regular", Run(player));
            player.Click("HomeButton");
            player.Wait(1f);

            player.Click("AchievementsButton");
            player.Wait(1f);
            // Its main medal (bronze) lights up once the reward is claimed.
            Assert.Equal("emptyMedalSprite", Medal("Regular", "bronzeMedal"));
            int coins = Coins();
            Assert.True(player.Click("claimButton"));
            player.Wait(2f);
            Assert.Equal(coins + 200, Coins());
            // Claiming pays 200 coins and lights only Regular's bronze medal, leaving its silver
            // medal empty. Shark Dodger's row shows its silver medal lit.
            Assert.Equal("bronzeSprite", Medal("Regular", "bronzeMedal"));
            Assert.Equal("emptyMedalSprite", Medal("Regular", "silverMedal"));
            Assert.Equal("silverSprite", Medal("Shark Dodger", "silverMedal"));
            // Once games1 is claimed, no claim button remains, so Click finds nothing to press and
            // no second payment is made.
            Assert.True(StatManager.Instance.Achievements["games1"].RewardClaimed);
            Assert.False(player.Click("claimButton"));
        }

        [Fact]
        public void AChainShowsOneLinkAndATwoTallyAchievementNeedsBoth()
        {
            Player player = Returning(data =>
            {
                data.SetAchievementTallyProgress("coins", 100);
                data.SetAchievementTallyProgress("games", 10);
                data.UnlockCharacter("otter");
            });
            // Owning the otter beside the default character: the Collector's "Own 2 characters" is done.
            Assert.True(StatManager.Instance.Achievements["characters1"].IsDone());
            player.Click("AchievementsButton");
            player.Wait(1f);
            Assert.Contains("Coin Collector", player.Screen());
            Assert.Contains("levelText: Complete! 100 / 100", player.Screen());
            Assert.DoesNotContain("Coin Hoarder", player.Screen());
            // Coin Collector shows as complete while its next link, Coin Hoarder, is hidden. With
            // these tallies, allround is not done.
            Assert.False(StatManager.Instance.Achievements["allround"].IsDone());

            // Claiming Coin Collector's reward replaces it in the list with the next link, Coin
            // Hoarder.
            player.Click("claimButton");
            player.Wait(1f);
            Assert.Contains("Coin Hoarder", player.Screen());
            Assert.DoesNotContain("Coin Collector", player.Screen());
        }

        [Fact]
        public void TheLeaderboardsShowTheServersScoresAndNeedTheNetwork()
        {
            // Returning makes no change here. After one run, the global board lists this player at
            // rank 1 with its PlayFab id and the run's score.
            Player player = Returning();
            Run(player);
            int score = GameManager.Instance.CurrentScore;
            player.Click("HomeButton");
            player.Wait(1f);
            player.Click("AchievementsButton");
            player.Wait(1f);
            player.Click("LeaderboardsTab");
            player.Click("GlobalTab");
            string screen = player.Screen();
            Assert.Contains("rankText: 1", screen);
            Assert.Contains("nameText: " + Lanretor.PlayFab.PlayFabSyncManager.Instance.PlayFabId, screen);
            Assert.Contains("scoreText: " + score, screen);
            player.Quit();

            // Started offline, the leaderboard tab shows the connection message and no rank rows.
            player = Boot(offline: true);
            player.Click("AchievementsButton");
            player.Wait(1f);
            player.Click("LeaderboardsTab");
            Assert.Contains("Check your internet connection.", player.Screen());
            Assert.DoesNotContain("rankText", player.Screen());
        }
    }
}
