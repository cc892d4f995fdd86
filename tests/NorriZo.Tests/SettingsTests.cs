using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Common.Audio;
using Lanretor.Data;
using Lanretor.PlayFab;
using NorriZo.Host;
using Tutorial;
using UnityEngine;
using Xunit;

namespace NorriZo.Tests
{
    // The settings screen and the save with its backups and the PlayerPrefs flags.
    [Collection("Engine")]
    public class SettingsTests : EngineTest
    {
        static PlayerData Data => PlayerDataManager.Instance.SaveData;

        [Fact]
        public void SettingsShowVersionAndIdSwitchSoundSaveAndShowCredits()
        {
            Player player = Returning(tutorials: 1);
            Assert.True(player.Click("SettingsButton"));
            string screen = player.Screen();
            Assert.Contains("[settings]", screen);
            Assert.Contains("gameVersionText: Version 1.0.0", screen);
            Assert.Contains("playFabText: " + PlayFabManager.Instance.PlayFabId, screen);

            Assert.True(player.Click("MusicOffButton"));
            Assert.True(player.Click("SoundOffButton"));
            Assert.True(player.Click("LanguageButton"));
            Assert.True(player.Click("EnglishButton"));
            Assert.False(AudioManager.Instance.IsBGMOn);
            Assert.True(AudioManager.Instance.musicSource.mute);
            Assert.True(AudioManager.Instance.sfxSource.mute);
            uint version = Data.DataVersion;
            Assert.True(player.Click("SaveButton"));
            player.Wait(0.2f);
            Assert.True(Data.DataVersion > version);

            Assert.True(player.Click("CreditsButton"));
            Assert.Contains("Credits.Game Designer", player.Screen());
            player.Click("CreditsTapArea");
            player.Click("CreditsTapArea");
            player.Wait(0.5f);
            Assert.DoesNotContain("[credits]", player.Screen());
            player.Click("BackButton");
            player.Wait(0.5f);
            Assert.DoesNotContain("[settings]", player.Screen());
            player.Quit();

            // The switches are kept in the save.
            Boot();
            Assert.False(AudioManager.Instance.IsBGMOn);
            Assert.False(AudioManager.Instance.IsSFXOn);
            Assert.True(AudioManager.Instance.musicSource.mute);
        }

        [Fact]
        public void ResetAfterTheCountdownClearsPrefsAndDataAndReloads()
        {
            Player player = Returning(tutorials: 1);
            PlayerPrefs.SetInt("NewItemCount", 2);
            PlayerPrefs.Save();
            string id = PlayFabManager.Instance.PlayFabId;
            Data.PlayerInfo.Resources.Coins = 9000;
            player.Quit();

            // Flags are kept across starts.
            player = Boot();
            Assert.Equal(2, PlayerPrefs.GetInt("NewItemCount", 0));
            player.Click("SettingsButton");
            player.Click("ResetButton");
            Assert.Contains("disabledYesButtonLabel: Yes(5)", player.Screen());
            Assert.False(player.Click("yesButton"));
            player.Wait(4f);
            Assert.Contains("disabledYesButtonLabel: Yes(1)", player.Screen());
            Assert.False(player.Click("yesButton"));
            player.Wait(1.1f);
            Assert.DoesNotContain("disabledYesButtonLabel", player.Screen());
            Assert.True(player.Click("yesButton"));
            player.Wait(1f);

            Assert.Equal(0, PlayerPrefs.GetInt("NewItemCount", 0));
            Assert.Equal(2000, Data.PlayerInfo.Resources.Coins);
            Assert.Empty(Data.PlayerInfo.TutorialKeys);
            Assert.StartsWith("[tutorialplay]", player.Screen());
            Assert.Equal(id, PlayFabManager.Instance.PlayFabId);
        }

        // The main file, its copy before each save (.lss) and the copy of the last good load (.lsl); a damaged
        // main file is recovered from .lss without spoiling .lsl, then from .lsl, then new data is made. A file
        // that holds another program's type does not load; a deleted slot takes its backups with it.
        [Fact]
        public void DamagedSaveIsRecoveredAndTheLastGoodLoadKept()
        {
            Player player = Returning(tutorials: 1);
            string main = Path.Combine(Application.persistentDataPath, "Save", "PlayerData.dat");
            string backup = Path.Combine(Application.temporaryCachePath, "Save", "PlayerData.dat");
            Assert.True(File.Exists(main));
            Assert.True(File.Exists(backup + ".lss"));
            Assert.True(File.Exists(backup + ".lsl"));
            player.Quit();

            File.WriteAllText(main, "damaged");
            DataManager manager = LoadAlone();
            Assert.Contains("TUT_INITIAL", ((PlayerData)manager.GetSaveData(0)).PlayerInfo.TutorialKeys);

            File.Delete(backup + ".lss");
            manager = LoadAlone();
            Assert.Contains("TUT_INITIAL", ((PlayerData)manager.GetSaveData(0)).PlayerInfo.TutorialKeys);

            using (FileStream other = File.Create(main))
            {
                new BinaryFormatter().Serialize(other, new System.Version(1, 2));
            }
            bool loaded = true;
            FileHelper.LoadBinaryData(DirectoryType.PersistentData, "Save", "PlayerData.dat", (success, data, message) => loaded = success);
            Assert.False(loaded);

            // Nothing is left for a load to fall back to.
            manager.DeleteData(0);
            Assert.False(File.Exists(main));
            Assert.Empty(Directory.GetFiles(Path.GetDirectoryName(backup)));

            // With the last good load damaged too, the game (offline: no cloud copy) starts on new data.
            File.WriteAllText(main, "damaged");
            File.WriteAllText(backup + ".lsl", "damaged");
            Assert.StartsWith("[tutorialplay]", Boot(offline: true).Screen());
        }

        // The scene's save file loaded by a data manager with nothing else running (no sync saves it again).
        static DataManager LoadAlone()
        {
            EngineLoop.Reset();
            DataManager manager = null;
            EngineLoop.Build(() => manager = new GameObject("DataManager").AddComponent<DataManager>());
            manager.dataFiles.Add(new DataFile { fileName = "PlayerData.dat", directory = "Save", type = "PlayerData", version = "1" });
            EngineLoop.Frame(Player.FrameTime);
            return manager;
        }
    }
}
