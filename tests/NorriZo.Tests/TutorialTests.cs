/*
 * Drives the game through a scripted Player and checks which tutorial state is running after each
 * input. Step reads the running tutorial's key and state by reflection on TutorialManager's
 * private currentData and TutorialData's private currentState. Has asks PlayerDataManager whether
 * a tutorial key is saved. The Engine collection keeps xunit from running these tests in parallel
 * with others in that collection.
 */
using System.Reflection;
using NorriZo.Host;
using Tutorial;
using UnityEngine;
using Xunit;

namespace NorriZo.Tests
{
    // The tutorials: the first run's, then the gachapon one with the menu slideshow, then Rivr's.
    [Collection("Engine")]
    public class TutorialTests : EngineTest
    {
        // The running tutorial's key and state, "" when none runs.
        static string Step()
        {
            TutorialManager manager = TutorialManager.Instance;
            if (!manager.hasTutorial)
            {
                return "";
            }
            // Both fields are non-public, so if either is renamed, GetField returns null and Step
            // throws.
            TutorialData data = (TutorialData)typeof(TutorialManager).GetField("currentData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
            object state = typeof(TutorialData).GetField("currentState", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(data);
            // For example, the initial tutorial in its steering state gives "TUT_INITIAL:steer".
            return data.tutorialKey + ":" + ((TutorialState)state).stateKey;
        }

        static bool Has(string key)
        {
            return PlayerDataManager.Instance.IsTutorialKeyAdded(key);
        }

        [Fact]
        public void TheFirstRunTeachesSteeringJumpingAndStuntsAndEarnsItsKey()
        {
            Player player = Boot();
            Assert.StartsWith("[tutorialplay]", player.Screen());
            player.Click("PlayButton");
            player.Wait(3f);
            DragBoat boat = GameManager.Instance.boat;
            Assert.Equal("TUT_INITIAL:steer", Step());
            // While the steer state runs, the boat cannot jump yet.
            Assert.False(boat.canJump);
            player.Drag(100f);
            Assert.Equal("TUT_INITIAL:jump", Step());
            player.Wait(0.5f);
            player.Tap();
            Assert.Equal("TUT_INITIAL:stunt", Step());
            player.Wait(0.2f);
            player.Tap();
            player.Wait(2f);
            Assert.Equal("TUT_INITIAL:tap", Step());
            Assert.True(player.Click("tapButton"));
            Assert.Equal("TUT_INITIAL:ride", Step());
            player.Wait(1f);
            Assert.False(TutorialManager.Instance.tapButton.gameObject.activeSelf);
            // In the ride state the key is not saved yet; it appears only after the boat hits a
            // rock and five seconds pass.
            Assert.False(Has("TUT_INITIAL"));

            player.Contact(boat.name, "Rock");
            player.Wait(5f);
            Assert.True(Has("TUT_INITIAL"));
            Assert.Equal("", Step());
            Assert.Contains("[postgame]", player.Screen());
        }

        [Fact]
        public void AfterTheFirstRunTheMenuSlideshowThenAFreeGachaponAreShown()
        {
            Player player = Returning(tutorials: 1);
            Assert.Equal("TUT_GACHA:menu", Step());
            // Three NextPage clicks, half a second apart, finish the slideshow: the menu key is
            // then saved and the slideshow clone is gone.
            for (int page = 0; page < 3; page++)
            {
                Assert.True(player.Click("NextPage"));
                player.Wait(0.5f);
            }
            Assert.True(Has("TUT_MENU"));
            Assert.Null(GameObject.Find("MenuSlideshow(Clone)"));

            player.Click("GachaponButton");
            Assert.Equal("TUT_GACHA:gachapon", Step());
            GachaponFrame gachapon = UnityEngine.Object.FindObjectOfType<GachaponFrame>();
            // The gachapon frame opened by this tutorial must be both free and limited to one.
            Assert.True(Build.Get<bool>(gachapon, "freePurchase"));
            Assert.True(Build.Get<bool>(gachapon, "showOnlyOne"));
        }

        [Fact]
        public void TheRivrTutorialStartsAfterBootOnceThreeGamesArePlayed()
        {
            // With two finished games, no tutorial is running after boot.
            Returning(data =>
            {
                data.DidFinishGame();
                data.DidFinishGame();
            }, tutorials: 2);
            Assert.Equal("", Step());

            // With this setup, the Rivr tutorial is at its menu state right after boot.
            Player player = Returning(data => data.DidFinishGame(), tutorials: 0);
            Assert.Equal("TUT_RIVR:menu", Step());
            player.Click("RivrButton");
            player.Wait(0.5f);
            Assert.Equal("TUT_RIVR:feed", Step());
            player.Click("rivr_default");
            player.Wait(0.5f);
            Assert.True(Has("TUT_RIVR"));
            Assert.Equal("", Step());
        }
    }
}
