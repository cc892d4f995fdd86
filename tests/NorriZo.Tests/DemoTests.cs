using System.IO;
using NorriZo.Host;
using UnityEngine;
using Xunit;

namespace NorriZo.Tests
{
    // The demo scene: its buttons run the save and the cloud sync against the PlayFab stand-in.
    [Collection("Engine")]
    public class DemoTests : EngineTest
    {
        [Fact]
        public void SaveUploadsTheDemoDataThatAFreshInstallGetsBack()
        {
            Player player = Player.Start(DemoScene.Name);
            player.Wait(1f);
            GameManagerDemo demo = Object.FindObjectOfType<GameManagerDemo>();
            player.Click("ModifyData");
            int coins = demo.SaveData.Coins;
            uint version = demo.SaveData.DataVersion;
            player.Click("Save");
            player.Wait(0.5f);
            Assert.True(demo.SaveData.IsSynced);
            Assert.True(demo.SaveData.DataVersion > version);
            // The title data's game icon and image ad are shipped images.
            player.Click("FetchMoreGames");
            player.Click("ShowCustomImageAd");
            player.Wait(0.5f);
            Assert.NotNull(demo.icon1.sprite);
            Assert.NotNull(demo.ad.sprite);
            player.Quit();

            // The app reinstalled on the same device: no save, no caches, no prefs; the cloud's copy is taken in.
            Directory.Delete(Application.persistentDataPath, true);
            Directory.Delete(Application.temporaryCachePath, true);
            PlayerPrefs.DeleteAll();
            player = Player.Start(DemoScene.Name);
            player.Wait(1f);
            Assert.Equal(coins, Object.FindObjectOfType<GameManagerDemo>().SaveData.Coins);
        }
    }
}
