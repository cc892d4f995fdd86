using System;
using System.IO;
using Lanretor.Data;
using UnityEngine;
using Xunit;

namespace NorriZo.Tests
{
    // The player's data file with its backups (job 29).
    [Collection("Engine")]
    public class DataTests : EngineTest
    {
        static readonly DateTime First = new DateTime(2020, 1, 2, 0, 0, 0, DateTimeKind.Utc);

        // A folder of its own for each test.
        readonly DataFile file = new DataFile { fileName = "player.dat", directory = Guid.NewGuid().ToString("N"), type = "Lanretor.Data.SaveData", version = "3" };

        // A start of the game: the DataManager loads its files on Start.
        SaveData Start()
        {
            EngineLoop.Reset();
            DataManager manager = null;
            EngineLoop.Build(() => manager = new GameObject("Data").AddComponent<DataManager>());
            manager.dataFiles.Add(file);
            EngineLoop.Frame(1f / 30f);
            return manager.GetSaveData(0);
        }

        string Persistent(string name)
        {
            return Path.Combine(FileHelper.GetPersistentDataPath(), file.directory, name);
        }

        string Cache(string name)
        {
            return Path.Combine(FileHelper.GetTemporaryCachePath(), file.directory, name);
        }

        void Save(SaveData data, DateTime created)
        {
            string result = null;
            data.CreatedDate = created;
            DataManager.Instance.SaveData(0, (m, d, f, message) => result = message);
            Assert.Equal("Success", result);
        }

        [Fact]
        public void DataIsSavedLoadedOnANewStartAndRecoveredFromTheBackup()
        {
            SaveData data = Start();
            Assert.Equal("3", data.DataModelVersion);
            Save(data, First);
            Assert.True(File.Exists(Persistent("player.dat")));

            data = Start();
            Assert.Equal(First, data.CreatedDate);
            Assert.True(File.Exists(Cache("player.dat.lsl")));
            Save(data, First.AddDays(1));
            Assert.True(File.Exists(Cache("player.dat.lss")));

            File.WriteAllText(Persistent("player.dat"), "damaged");
            Assert.Equal(First, Start().CreatedDate);
        }

        [Fact]
        public void DamagedFilesFallBackToTheLastLoadThenToNewData()
        {
            Save(Start(), First);
            Start();
            File.WriteAllText(Persistent("player.dat"), "damaged");
            File.Delete(Cache("player.dat.lss"));
            Assert.Equal(First, Start().CreatedDate);

            File.WriteAllText(Cache("player.dat.lsl"), "damaged");
            SaveData fresh = Start();
            Assert.NotEqual(First, fresh.CreatedDate);
            Assert.Equal("3", fresh.DataModelVersion);
        }
    }
}
