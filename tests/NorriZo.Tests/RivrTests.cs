/*
 * Drives the Rivr feed through the running game as a player would. Each test starts from a
 * returning player, opens screens by clicking named controls, and checks the screen text, the save
 * reached through the player data singleton, the recorded analytics and the scheduled
 * notifications. Feed opens the feed, Item finds one feed entry by key, and Norri reads the
 * default character's Rivr record, so it reflects save edits at once. Several tests write save
 * fields directly (last collection time, last play date, upgrade levels) to move time or progress
 * without waiting for it.
 */
using System;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using DeltaDNA;
using NorriZo.Host;
using UnityEngine;
using Xunit;

namespace NorriZo.Tests
{
    // Rivr, the in-game social feed: the feed with its followers and coin income, the upgrades,
    // the profile with its posts and boost, and the earnings collected from the results of a run.
    [Collection("Engine")]
    public class RivrTests : EngineTest
    {
        static PlayerDataManager Data
        {
            get { return PlayerDataManager.Instance; }
        }

        /// <summary>
        /// Looks the record up on each access, so it always shows the current save; the indexer
        /// throws if the save has no "default" entry.
        /// </summary>
        static RivrData Norri
        {
            get { return Data.SaveData.RivrDic["default"]; }
        }

        /// <summary>
        /// Fails the test at once if the feed button cannot be clicked, so no later assertion runs
        /// against the main menu.
        /// </summary>
        static Player Feed()
        {
            Player player = Returning();
            Assert.True(player.Click("RivrButton"));
            return player;
        }

        /// <summary>
        /// Single throws unless exactly one feed item in the scene carries the key, which also
        /// catches a duplicated entry.
        /// </summary>
        static RivrItem Item(string key)
        {
            return UnityEngine.Object.FindObjectsOfType<RivrItem>().Single(i => i.key == key);
        }

        [Fact]
        public void FeedListsTheCharactersAndPaysTheIncomeOncePerInterval()
        {
            Player player = Feed();
            string feed = player.Screen();
            Assert.Contains("[rivr]", feed);
            // Norri starts unlocked with no followers, while the locked characters show an unlock
            // prompt instead of a count.
            Assert.Contains("nameText: Norri\n  badgeText: 5\n  followerCountText: 0\n  followersLabel: Followers", feed);
            Assert.Contains("nameText: Bear\n  followersLabel: Tap to unlock", feed);
            Assert.Contains("nameText: Fox\n  followersLabel: Tap to unlock", feed);
            Assert.True(Item("default").equalIcon.activeSelf);
            Assert.False(Item("bear").equalIcon.activeSelf);
            Assert.Contains("revenueText: 100\n  collectButtonText: Claim", feed);

            // Counted before the press so that only the notification this collection schedules is
            // measured.
            int notifications = NotificationManager.Scheduled.Count;
            Assert.True(player.Click("collectButton"));
            // The 100 shown as revenue is paid onto the balance, giving 2100, and the interval
            // index moves from its first step to the next.
            Assert.Equal(2100, Data.GetCoins());
            Assert.Equal(1, Data.SaveData.PlayerInfo.CoinCollectInterval);
            // The button becomes a countdown for the 15-minute interval, so it reads 14:xx, or
            // 15:00 within the first second.
            Assert.Matches("collectButtonText: 1[45]:[0-9][0-9]", player.Screen());
            Assert.Equal(notifications + 1, NotificationManager.Scheduled.Count);
            // The reminder falls due when the interval ends, 900 s, with a few seconds allowed for
            // the time the press and the checks take.
            Assert.Matches("notification in (89[0-9]|900) s: Rivr Earnings Ready! - You have coins ready for collecting on Rivr!\n$", Player.Events());
            // Before the next interval ends a press pays nothing.
            Assert.True(player.Click("collectButton"));
            Assert.Equal(2100, Data.GetCoins());
            Assert.Equal(notifications + 1, NotificationManager.Scheduled.Count);
        }

        [Fact]
        public void UpgradesBoughtWithCoinsApplyTheirBonuses()
        {
            Player player = Feed();
            // The upgrade list is reached from the default character's profile.
            Assert.True(player.Click("rivr_default"));
            Assert.True(player.Click("UpgradesButton"));
            foreach (string upgrade in new[] { "cmr", "stk", "act", "thm" })
            {
                Assert.True(player.Click(upgrade));
                // A second of frames between presses lets each purchase finish before the next one
                // is clicked.
                player.Wait(1f);
            }
            // The first levels of all four upgrades together cost exactly the coins the player
            // had, so none remain.
            Assert.Equal(0, Data.GetCoins());
            Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { Norri.U.C, Norri.U.S, Norri.U.A, Norri.U.T });
            Assert.Contains("title: Theme 2\n  description: Theme level 2\n  price: 1000\n  levelText: 1 / 3", player.Screen());
            RecordedEvent bought = DDNA.RecordedEvents.Last(e => e.Name == "rivrUpgradePurchased");
            Assert.Equal("thm", bought.Parameters["upgradeID"]);
            Assert.Equal(1, bought.Parameters["upgradeLevel"]);

            // Camera: a quarter more followers from a photo; account: 500 more allowed; stickers: a quarter
            // more coins.
            RivrDataManager.Instance.AddFollowersForKey("default", 100f, 0);
            Assert.Equal(157, Norri.F);
            RivrDataManager.Instance.AddFollowersForKey("default", 2000);
            Assert.Equal(1500, Norri.F);
            Data.SaveData.PlayerInfo.CoinsLastCollected = DateTime.Now.AddMinutes(-10);
            // Traced: 10 minutes × 1500 followers × 0.1 / 60 = 25, × 1.25 for stickers = 31.25,
            // plus 100 gives 131.25, compared to six decimal places.
            Assert.Equal(100 + 10 * 1500 * 0.1 / 60 * 1.25, RivrDataManager.Instance.GetCoinsToCollect(), 6);

            // With the balance at zero, the second camera level cannot be afforded, so the modal
            // appears and the level stays at 1.
            Assert.True(player.Click("cmr"));
            Assert.Contains("[basicmodal]\n  mainText: Not enough coins.", player.Screen());
            Assert.Equal(1, Norri.U.C);
        }

        [Fact]
        public void ProfileShowsPostsNewestFirstTheThemeAndTheBoost()
        {
            Player player = Feed();
            // Set before the profile opens so that it is drawn with theme level 2.
            Norri.U.T = 2;
            // Added before opening so the profile lists it; the image post at child 0 above the
            // intro at child 1 shows newest first.
            RivrDataManager.Instance.AddRivrPost("default", "photo");
            Assert.True(player.Click("rivr_default"));
            RivrProfileFrame profile = UnityEngine.Object.FindObjectOfType<RivrProfileFrame>();
            Assert.Equal(NorriZo.Host.Assets.Get<ThemeList>().GetThemeForLevel(2).characterNameColor, profile.title.color);
            Assert.IsType<RivrProfileImageItem>(profile.container.GetChild(0).GetComponent<RivrProfileItem>());
            Assert.IsType<RivrProfileIntroItem>(profile.container.GetChild(1).GetComponent<RivrProfileItem>());
            string screen = player.Screen();
            Assert.Contains("title: Norri\n  followersCount: 0\n  followersLabel: Followers\n  boostText: Boost", screen);
            Assert.Matches("message: (Down the river!|What a splash!|Famous at last!)", screen);
            // Counts entries whose text closes one color span and opens another; three are
            // expected.
            Assert.Equal(3, profile.GetComponentsInChildren<RivrLayout>().Count(l => l.text.text.Contains("</color> <color=")));
            Assert.Contains("Norri</color> joined Rivr on " + DateTime.Now.ToString("yyyy-MM-dd") + "!", screen);

            Assert.True(player.Click("boostButton"));
            Assert.True(player.Click("WatchAdButton"));
            player.Wait(1f);
            Assert.Contains("resultText: You gained 50 followers!", player.Screen());
            Assert.Contains(DDNA.RecordedEvents, e => e.Name == "rewardedAdShown");
            Assert.True(player.Click("CloseButton"));
            // The boost adds 50 to the shown count and relabels it, and its button counts down
            // from 24 hours, read a few seconds after the ad.
            Assert.Matches("followersCount: 50\n  followersLabel: Boosted followers\n  boostText: 23:59:5[0-9]", player.Screen());
            Assert.False(profile.boostButton.interactable);
        }

        [Fact]
        public void EarningsAreCollectedFromTheResultsOfARun()
        {
            // Starts from the menu rather than the feed, since the collect button checked here is
            // on the results screen of a run.
            Player player = Returning();
            Assert.True(player.Click("PlayButton"));
            player.Wait(6f);
            // Ends the run directly; the 8 s wait that follows lets the results screen come up.
            GameManager.Instance.EndGame();
            player.Wait(8f);
            Assert.True(player.Click("rivrCollectButton"));
            Assert.Contains("[confirmpostrivrcollect]\n  messageText: Collect 100 coins from Rivr?", player.Screen());
            double coins = Data.GetCoins();
            Assert.True(player.Click("CollectButton"));
            Assert.Equal(coins + 100, Data.GetCoins());
            // Collecting from the results advances the same interval index as the feed's own
            // button.
            Assert.Equal(1, Data.SaveData.PlayerInfo.CoinCollectInterval);
            Assert.DoesNotContain("confirmpostrivrcollect", player.Screen());
            Assert.False(GameManager.Instance.postGameFrame.rivrCollectButton.gameObject.activeSelf);
        }

        [Fact]
        public void FollowersDecayOncePerDayAwayLessTheWritersBonus()
        {
            Player player = Returning();
            RivrDataManager.Instance.AddFollowersForKey("default", 900);
            // Under a day: nothing; the day's mark is kept.
            DateTime lastPlay = DateTime.Now.AddHours(-23);
            Data.SetLastPlayDateForKey("default", lastPlay);
            // Opening the feed applies the decay, so each case reopens it.
            Assert.True(player.Click("RivrButton"));
            Assert.Equal(900, Norri.F);
            Assert.Equal(lastPlay.ToString("s"), Data.GetLastPlayDateForKey("default").ToString("s"));
            // Exactly two days, and three with the writers' level 2 taking half the decay.
            foreach (var away in new[] { (hours: 48, writers: 0, left: 898), (hours: 72, writers: 2, left: 897) })
            {
                // Leaving and reopening the feed makes the check run again with the new date and
                // writers' level.
                Assert.True(player.Click("BackButton"));
                player.Wait(0.5f);
                Norri.U.W = away.writers;
                Data.SetLastPlayDateForKey("default", DateTime.Now.AddHours(-away.hours));
                Assert.True(player.Click("RivrButton"));
                Assert.Equal(away.left, Norri.F);
                Assert.Equal(FollowersStatus.Down, Data.GetFollowerStatusForKey("default"));
            }
        }

        [Fact]
        public void ACollectIntervalStepsUpToSixHoursThenStartsAgain()
        {
            Player player = Feed();
            // The interval expected after each press, in minutes: 15, 30, 60, 180, 360, then back
            // to 5.
            double[] minutes = { 15, 30, 60, 180, 360, 5 };
            foreach (double interval in minutes)
            {
                // Seven hours back is past the longest interval, so every press collects.
                Data.SaveData.PlayerInfo.CoinsLastCollected = DateTime.Now.AddHours(-7);
                // One frame lets the feed register that coins are ready before the press.
                player.Wait(Player.FrameTime);
                Assert.True(player.Click("collectButton"));
                // For 15 minutes the remaining time must lie between 898 and 900 s, allowing two
                // seconds for the frame and the click.
                Assert.InRange(RivrDataManager.Instance.TimeRemainingToCollect(), interval * 60 - 2, interval * 60);
            }
        }

        [Fact]
        public void ALockedCharacterLeadsToItsPurchase()
        {
            Player player = Feed();
            // Tapping a locked character asks to buy it; after confirming, the pattern allows any
            // lines between the character select heading and Bear's name.
            Assert.True(player.Click("rivr_bear"));
            Assert.Contains("[basicmodal]\n  mainText: Buy this character?", player.Screen());
            Assert.True(player.Click("ConfirmButton"));
            Assert.Matches(@"\[characterselect\]\n(.*\n)*  nameText: Bear", player.Screen());
        }
    }
}
