using System;
using System.IO;
using System.Reflection;
using Lanretor.Data;
using NorriZo.Host;
using StandIns;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace NorriZo.Tests
{
    // The engine stand-in's state is global: its tests run one at a time.
    [CollectionDefinition("Engine", DisableParallelization = true)]
    public class EngineCollection
    {
    }

    // Each engine test starts from a fresh engine on a new install: a data folder of its own (FileHelper keeps the
    // paths it first read, as for a device's stay, so they are read again), new services, no test switches left on.
    public abstract class EngineTest
    {
        static readonly string RunFolder = Path.Combine(Path.GetTempPath(), "norrizo-tests-" + Guid.NewGuid().ToString("N"));

        protected EngineTest()
        {
            Environment.SetEnvironmentVariable("NORRIZO_DATA", Path.Combine(RunFolder, Guid.NewGuid().ToString("N")));
            foreach (string field in new[] { "_persistentDataPath", "_temporaryCachePath" })
            {
                typeof(FileHelper).GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, string.Empty);
            }
            Environment.SetEnvironmentVariable("NORRIZO_OFFLINE", null);
            Environment.SetEnvironmentVariable("NORRIZO_FACEBOOK_USER", null);
            StandardPurchasingModule.TestPaysPurchases = false;
            EngineLoop.Reset();
            ServiceStandIns.NewStart();
        }

        // A start of the app, online or not, run until the loading has ended; started runs right after the start.
        protected static Player Boot(bool offline = false, Action started = null)
        {
            Environment.SetEnvironmentVariable("NORRIZO_OFFLINE", offline ? "1" : null);
            Player player = Player.Start();
            started?.Invoke();
            player.Wait(2f);
            return player;
        }

        // A returning player: at the first start the welcome gift taken (if gift), the save given the keys of the
        // first tutorials (all by default) and edited by change, saved and synced; then started again.
        protected static Player Returning(Action<PlayerDataManager> change = null, bool gift = false, int tutorials = 3)
        {
            Player player = Boot();
            if (gift)
            {
                player.Click("AcceptGiftButton");
            }
            foreach (string key in new[] { "TUT_INITIAL", "TUT_GACHA", "TUT_RIVR" }[..tutorials])
            {
                PlayerDataManager.Instance.AddTutorialKey(key);
            }
            change?.Invoke(PlayerDataManager.Instance);
            PlayerDataManager.Instance.Save();
            player.Wait(0.2f);
            player.Quit();
            return Boot();
        }

        // A serialized field, as the scene file fills it.
        protected static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        protected static void Run(float seconds)
        {
            EngineLoop.Run(seconds, 1f / 30f);
        }
    }
}
