using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DeltaDNA;
using Facebook.Unity;
using Lanretor.Data;
using Lanretor.Monetization;
using Lanretor.PlayFab;
using Lanretor.Social;
using NorriZo.Host;
using PlayFab;
using PlayFab.ClientModels;
using Tutorial;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace NorriZo.Tests
{
    // PlayFab sign-in, check-in and the cloud save, Facebook, the gifts of the title data and analytics.
    [Collection("Engine")]
    public class OnlineTests : EngineTest
    {
        /// <summary>
        /// Evaluated on every use, so it follows the PlayerDataManager of the latest start.
        /// </summary>
        static PlayerData Data => PlayerDataManager.Instance.SaveData;

        /// <summary>
        /// Reads the cloud through the manager and gives the callback 0.1 s of engine time; if the
        /// callback has not run by then, the result is null.
        /// </summary>
        static Dictionary<string, UserDataRecord> Cloud(Player player)
        {
            Dictionary<string, UserDataRecord> cloud = null;
            PlayFabManager.Instance.FetchUserData(0, (m, data, version) => cloud = data);
            player.Wait(0.1f);
            return cloud;
        }

        // Another device of the account writes its copy (this copy with other coins) to the cloud.
        static void OtherDeviceWrites(Player player, double coins)
        {
            // Coins are swapped in only to serialize the copy, then restored, so the local save
            // keeps its own value and only the cloud gets the other one.
            double own = Data.PlayerInfo.Resources.Coins;
            Data.PlayerInfo.Resources.Coins = coins;
            Dictionary<string, string> copy = Data.GetUserData();
            Data.PlayerInfo.Resources.Coins = own;
            // Writes the copy straight through the client API, not through the manager, with
            // callbacks that do nothing.
            PlayFabClientAPI.UpdateUserData(new UpdateUserDataRequest { Data = copy }, r => { }, e => { });
            player.Wait(0.1f);
        }

        [Fact]
        public void BootLogsInChecksInAndUploadsTheSaveSignedWithItsCode()
        {
            List<string> checkIns = new List<string>();
            // Attached in started, right after Player.Start and before the wait, so it sees this
            // start's check-in; each entry reads "first days".
            Player player = Boot(started: () => PlayFabManager.Instance.CheckedIn += (first, days) => checkIns.Add(first + " " + days));
            string id = PlayFabManager.Instance.PlayFabId;
            Assert.Equal(id, Data.PlayFabId);
            Assert.True(Data.IsSynced);

            Dictionary<string, UserDataRecord> cloud = Cloud(player);
            Assert.True(Data.DataVersion > 0);
            Assert.Contains("\"AppVersion\":\"1.0.0\"", cloud["Metadata"].Value);
            // Every entry except Metadata and Code is what the Code value signs.
            Dictionary<string, string> signed = cloud.Where(p => p.Key != "Metadata" && p.Key != "Code").ToDictionary(p => p.Key, p => p.Value.Value);
            Assert.Contains("PlayerInfo", signed.Keys);
            Assert.Equal(CryptoHelper.Encode(CryptoHelper.Format(signed), "ChangeMePlease"), cloud["Code"].Value);
            player.Quit();

            Boot(started: () => PlayFabManager.Instance.CheckedIn += (first, days) => checkIns.Add(first + " " + days));
            Assert.Equal(id, PlayFabManager.Instance.PlayFabId);
            // The first start reports a first check-in (True) and the second does not (False),
            // both with 0.
            Assert.Equal(new[] { "True 0", "False 0" }, checkIns);
        }

        [Fact]
        public void NewerCloudDataIsTakenInAtTheNextStart()
        {
            Player player = Boot();
            OtherDeviceWrites(player, 7777);
            // The local copy keeps the starting 2000 coins until the next start reads the cloud.
            Assert.Equal(2000, Data.PlayerInfo.Resources.Coins);
            player.Quit();

            Boot();
            Assert.Equal(7777, Data.PlayerInfo.Resources.Coins);
            Assert.True(Data.IsSynced);
        }

        // Progress made offline is uploaded at the next online start; if another device wrote meanwhile, the
        // player chooses between the two copies.
        [Theory]
        [InlineData(null)]
        [InlineData("KeepLocalButton")]
        [InlineData("KeepCloudButton")]
        public void OfflineProgressSyncsLaterOrAsksWhichCopyToKeep(string choice)
        {
            // With no choice, nothing else writes to the cloud, so the offline progress is
            // uploaded without any question.
            Player player = Boot();
            if (choice != null)
            {
                OtherDeviceWrites(player, 7777);
            }
            player.Quit();

            // An offline start is not logged in, so finishing the tutorial leaves the save
            // unsynced.
            player = Boot(offline: true);
            Assert.False(PlayFabManager.Instance.IsLoggedIn);
            TutorialManager.Instance.OnTutorialDataComplete("TUT_INITIAL");
            Assert.False(Data.IsSynced);
            player.Quit();

            player = Boot();
            if (choice != null)
            {
                string screen = player.Screen();
                Assert.Contains("[conflictresolver]\n  title: Saved game conflict", screen);
                Assert.Contains("okButtonText: This device\n  cancelButtonText: Cloud", screen);
                // Click's result is asserted, so a missing button fails here rather than in the
                // checks below.
                Assert.True(player.Click(choice));
                player.Wait(1f);
                screen = player.Screen();
                Assert.DoesNotContain("[conflictresolver]", screen);
                // The first frame of the copy kept opens (the cloud's player is still at the tutorial).
                Assert.Contains(choice == "KeepLocalButton" ? "[mainmenu]" : "[tutorialplay]", screen);
            }
            // A null choice and KeepLocalButton both keep this device's copy (2000 coins,
            // TUT_INITIAL). KeepCloudButton takes the other device's copy (7777 coins, no key).
            bool local = choice != "KeepCloudButton";
            Assert.Equal(local ? 2000 : 7777, Data.PlayerInfo.Resources.Coins);
            Assert.Equal(local, Data.PlayerInfo.TutorialKeys.Contains("TUT_INITIAL"));
            Assert.True(Data.IsSynced);
            Assert.Equal(local, Cloud(player)["PlayerInfo"].Value.Contains("TUT_INITIAL"));
        }

        [Fact]
        public void FacebookLogInLinksTheAccountAndLogOutGoesBackToTheDevice()
        {
            // One tutorial key is enough for the main menu to open, which is where the settings
            // button is.
            Player player = Returning(tutorials: 1);
            string account = PlayFabManager.Instance.PlayFabId;

            // No Facebook user on the device: the login is cancelled and the player told.
            player.Click("SettingsButton");
            // The EngineTest constructor cleared NORRIZO_FACEBOOK_USER, so this login has no user
            // to find.
            Assert.True(player.Click("facebookButton"));
            player.Wait(0.2f);
            Assert.Contains("[basicmodal]", player.Screen());
            Assert.Contains("Could not log in to Facebook.", player.Screen());
            player.Quit();

            // The value holds id:name pairs split by ';'. As the asserts below expect, the first
            // pair becomes the logged-in user and the second is its only friend.
            Environment.SetEnvironmentVariable("NORRIZO_FACEBOOK_USER", "fb1:Ann Lee;fb2:Ben Cho");
            player = Boot();
            player.Click("SettingsButton");
            Assert.Contains("facebookButtonText: Log in", player.Screen());
            player.Click("facebookButton");
            player.Wait(3f);
            Assert.Contains("[mainmenu]", player.Screen());
            Assert.Equal("fb1", PlayFabManager.Instance.FacebookId);
            // Linking Facebook keeps the same PlayFab account.
            Assert.Equal(account, PlayFabManager.Instance.PlayFabId);
            Assert.Equal("fb1", Data.FacebookId);

            // Names and pictures of the account and of friends, kept in the cache folder.
            string name = null;
            List<FacebookFriend> friends = null;
            Texture2D picture = null;
            PlayFabManager.Instance.FetchProfileName(account, (m, n) => name = n);
            FacebookManager.Instance.FetchFriendsForCurrentUser((m, f) => friends = f);
            player.Wait(0.2f);
            // Needs the friends list, so it is only called after the wait that lets
            // FetchFriendsForCurrentUser answer.
            FacebookManager.Instance.FetchPicture(friends.Single(), 64, 64, (m, t) => picture = t);
            PlayFabManager.Instance.FetchProfilePicture(account, 32, 32);
            player.Wait(0.2f);
            Assert.Equal("Ann Lee", name);
            Assert.Equal("Ben Cho", friends.Single().name);
            Assert.Equal(64, picture.width);
            string cache = Application.temporaryCachePath;
            // The cache is named by account id for names, by Facebook id for friend pictures, and
            // by account id with width x height for sized profile pictures.
            Assert.True(File.Exists(Path.Combine(cache, "ProfileNames", account + ".txt")));
            Assert.True(File.Exists(Path.Combine(cache, "ProfilePictures", "fb2.png")));
            Assert.True(File.Exists(Path.Combine(cache, "ProfilePictures", account + "_32x32.png")));

            player.Click("SettingsButton");
            Assert.Contains("facebookButtonText: Log out", player.Screen());
            player.Click("facebookButton");
            player.Wait(3f);
            // Logging out starts a new device account with no progress. Analytics now records
            // under that new id, and the tutorial opens again.
            Assert.Equal("", PlayFabManager.Instance.FacebookId);
            Assert.NotEqual(account, PlayFabManager.Instance.PlayFabId);
            Assert.Equal(PlayFabManager.Instance.PlayFabId, DDNA.RecordedEvents.Last().UserID);
            Assert.Contains("[tutorialplay]", player.Screen());

            // Logging in again brings the Facebook account's progress back.
            player.Click("AcceptGiftButton");
            TutorialManager.Instance.OnTutorialDataComplete("TUT_INITIAL");
            player.Quit();
            player = Boot();
            player.Click("SettingsButton");
            player.Click("facebookButton");
            player.Wait(3f);
            // Logging in again returns to the account linked earlier.
            Assert.Equal(account, PlayFabManager.Instance.PlayFabId);
        }

        // A gift from the title data passes its filters and is redeemed once; the next fetch reads the
        // cached title data.
        [Fact]
        public void GiftFromTitleDataPassesItsFiltersAndIsRedeemedOnce()
        {
            Player player = Boot();
            string screen = player.Screen();
            // Only the welcome gift passes its filters here; the other two gifts are not offered.
            Assert.Contains("[receivegift]\n  title: Welcome to the river\n  desc: 500 coins and 5 gems to start", screen);
            Assert.DoesNotContain("Thank you", screen);
            Assert.DoesNotContain("Launch week", screen);
            // One purchase is recorded and saved so that the buyers' filter passes at the next
            // start.
            Data.PlayerInfo.InAppsBought = 1;
            PlayerDataManager.Instance.Save();
            player.Wait(0.2f);
            player.Quit();

            // The title data is gone from the server: the cached copy answers, once; a purchase meets the buyers'
            // filter: two gifts at once, each OK taking the one on top.
            player = Boot(started: () => PlayFabServer.TitleDataPath = string.Empty);
            // Two gift frames are open at once, and each Accept click takes the one on top.
            Assert.Equal(2, Frames(player).Count(f => f == "receivegift"));
            Assert.True(player.Click("AcceptGiftButton"));
            Assert.True(player.Click("AcceptGiftButton"));
            player.Wait(0.5f);
            Assert.DoesNotContain("receivegift", Frames(player));
            // 2500 is the starting 2000 plus the welcome gift's 500.
            Assert.Equal(2500, Data.PlayerInfo.Resources.Coins);
            Assert.Equal(25, Data.PlayerInfo.Resources.Premium);
            player.Quit();

            // Claimed: not offered again.
            player = Boot();
            // Neither claimed gift is offered again, and the coins stay unchanged.
            Assert.DoesNotContain("receivegift", Frames(player));
            Assert.Equal(2500, Data.PlayerInfo.Resources.Coins);
        }

        // Gifts that the server holds as no JSON object are neither offered nor cached, and the next fetch (the
        // services started again by a Facebook login) asks the server again.
        [Fact]
        public void GiftsThatAreNoJsonAreNotCachedAndFetchedAgain()
        {
            // Returning with one tutorial opens the main menu, so the settings button can be
            // reached later.
            Player player = Returning(tutorials: 1);
            player.Quit();
            string cache = Path.Combine(Application.temporaryCachePath, "Promos", "gifts_config.dat");
            // With no cached gifts, this start has to ask the server.
            File.Delete(cache);
            string titleData = PlayFabServer.TitleDataPath;
            string file = Path.Combine(Environment.GetEnvironmentVariable("NORRIZO_DATA"), "BadGifts.json");
            // Title data whose Gifts entry is a JSON string, not an object.
            File.WriteAllText(file, "{\"titleData\": {\"Gifts\": \"not json\"}}");
            // A Facebook user is set so the later login can succeed and start the services again.
            Environment.SetEnvironmentVariable("NORRIZO_FACEBOOK_USER", "fb1:Ann Lee");
            player = Boot(started: () => PlayFabServer.TitleDataPath = file);
            Assert.DoesNotContain("receivegift", Frames(player));
            Assert.False(File.Exists(cache));

            // The good title data is restored before the login, so that fetch finds a gift.
            PlayFabServer.TitleDataPath = titleData;
            player.Click("SettingsButton");
            player.Click("facebookButton");
            player.Wait(3f);
            // A gift now shows, so the bad answer was not cached and the server was asked again.
            Assert.Contains("receivegift", Frames(player));
        }

        // A paid purchase is validated by PlayFab, granted, and recorded with the bought character's rarity.
        [Fact]
        public void EventsOfABootAPurchaseAndARunAreRecordedWithTheirParameters()
        {
            // Counts are taken before the boot, so Skip looks at only this test's records.
            int ddna = DDNA.RecordedEvents.Count, fb = FB.RecordedAppEvents.Count, purchases = FB.RecordedPurchases.Count;
            Player player = Boot();
            string id = PlayFabManager.Instance.PlayFabId;
            List<RecordedEvent> boot = DDNA.RecordedEvents.Skip(ddna).ToList();
            // The three boot events, in this exact order, and all under the account's id.
            Assert.Equal(new[] { "gameStarted", "clientDevice", "newPlayer" }, boot.Select(e => e.Name));
            Assert.All(boot, e => Assert.Equal(id, e.UserID));
            Assert.Equal("ANDROID", boot[1].Parameters["operatingSystem"]);

            StandardPurchasingModule.TestPaysPurchases = true;
            PurchaseManager.Instance.Purchase("com.norrizo.fox");
            player.Wait(0.5f);
            Assert.True(PlayerDataManager.Instance.IsCharacterPurchased("fox"));
            RecordedEvent bought = DDNA.RecordedEvents.Last(e => e.Name == "characterPurchased");
            Assert.Equal("fox", bought.Parameters["characterID"]);
            // The recorded rarity has to equal the analytics value of Rare.
            Assert.Equal(RarityClass.FromCharacterRarity(Characters.CharacterRarity.Rare).AnalyticsValue, bought.Parameters["characterRarity"]);
            Assert.Equal(1.99f, FB.RecordedPurchases.Skip(purchases).Single().Amount);

            // The welcome gift is taken before Play is pressed, and 5 s lets the run begin.
            player.Click("AcceptGiftButton");
            player.Click("PlayButton");
            player.Wait(5f);
            // A new player's first run counts as a tutorial run.
            Assert.Equal(true, DDNA.RecordedEvents.Last(e => e.Name == "runStarted").Parameters["isTutorial"]);
            Assert.Contains(FB.RecordedAppEvents.Skip(fb), e => e.Name == "run_started");
            Assert.Contains("ddna characterPurchased {", Player.Events());

            // The services outlive the scene's reloads: three runs and returns to the menu, one session.
            for (int run = 0; run < 3; run++)
            {
                // Touching a rock ends the run, and HomeButton and PlayButton then reload the
                // scene each time round.
                Assert.True(player.Contact(GameManager.Instance.boat.name, "Rock"));
                player.Wait(6f);
                Assert.True(player.Click("HomeButton"));
                player.Wait(3f);
                Assert.True(player.Click("PlayButton"));
                player.Wait(3f);
            }
            // Even after the reloads, gameStarted and clientDevice appear only once, so the
            // session is not started again.
            Assert.Single(DDNA.RecordedEvents.Skip(ddna), e => e.Name == "gameStarted");
            Assert.Single(DDNA.RecordedEvents.Skip(ddna), e => e.Name == "clientDevice");
        }

        static List<string> Frames(Player player)
        {
            // Frame headers are the screen lines that start with '['; "[mainmenu]" becomes
            // "mainmenu". Field lines are indented, so they never match.
            return player.Screen().Split('\n').Where(l => l.StartsWith("[")).Select(l => l.Trim('[', ']')).ToList();
        }
    }
}
