using Lanretor.PlayFab;
using NorriZo.Host;
using Tutorial;
using Xunit;

namespace NorriZo.Tests
{
    // The start: the loading screen, the save loaded, PlayFab login and sync, the first frame.
    [Collection("Engine")]
    public class BootTests : EngineTest
    {
        [Fact]
        public void BootsToTheMenuAndFindsTheSaveWhenStartedAgain()
        {
            Player player = Player.Start();
            player.Wait(0.1f);
            Assert.Contains("loadingTooltip: ", player.Screen());
            player.Wait(0.6f);
            string loading = player.Screen();
            Assert.Contains("gameVersion: Version ", loading);
            Assert.Contains("playFabID: " + PlayFabSyncManager.Instance.PlayFabId, loading);
            player.Wait(1f);
            // A new player is offered the first run, with its tutorial.
            Assert.StartsWith("[tutorialplay]", player.Screen());
            string playFabId = PlayFabSyncManager.Instance.PlayFabId;
            Assert.False(string.IsNullOrEmpty(playFabId));
            // What the initial tutorial does when that run ends: its key is earned and saved.
            TutorialManager.Instance.OnTutorialDataComplete("TUT_INITIAL");
            player.Quit();

            player = Boot();
            string screen = player.Screen();
            Assert.StartsWith("[coin]", screen);
            Assert.Contains("coinText: " + 2000.ToString("n0"), screen);
            Assert.Contains("[mainmenu]", screen);
            Assert.DoesNotContain("loadingTooltip", screen);
            Assert.Equal(playFabId, PlayFabSyncManager.Instance.PlayFabId);
        }
    }
}
