using Lanretor.Ads;
using Lanretor.Analytics;
using Lanretor.Config;
using Lanretor.Data;
using Lanretor.Monetization;
using Lanretor.Network;
using Lanretor.PlayFab;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace NorriZo.Host
{
    /// <summary>
    /// The studio's demo scene ("Demo", started by `dotnet run --project host -- demo`): the online managers that
    /// the Game scene uses (GameScene.Online), a DataManager whose one slot holds a SaveDataDemo, the PlayFab
    /// managers that only the demo calls, GameManagerDemo with a button per handler, and TapTester with its start
    /// and stop. Scene "Two" is what the demo's LoadScene adds and LoadSceneOne removes. GachaTester needs the
    /// game's PlayerData, so it lies in the Game scene (GachaTester below).
    /// </summary>
    public static class DemoScene
    {
        public const string Name = "Demo";

        static readonly string[] Handlers =
        {
            "Save", "SyncConcurrentTest", "ModifyData", "FetchProfilePicture", "PrintFriends", "PrintInvitableFriends",
            "PrintNews", "PrintTime", "FetchMoreGames", "ShowCustomImageAd", "FetchGifts", "CheckInTest", "FetchRewardsTest",
            "RedeemRewardsTest", "ShowInterstitialAd", "ShowRewardedVideoAd", "SendRegularEvent", "PurchaseTest",
            "LoadScene", "LoadSceneOne",
        };

        public static void Register()
        {
            SceneManager.RegisterScene(Name, BuildScene);
            SceneManager.RegisterScene("Two", () => Build.Scene<DemoDemo>("Two"));
        }

        static void BuildScene()
        {
            Assets.Load();
            Build.Scene<SharedConfiguration>("SharedConfiguration");
            Build.Scene<DataManager>("DataManager").dataFiles = Build.List(new DataFile { fileName = "SaveDataDemo.dat", directory = "Save", type = "SaveDataDemo", version = "1" });
            GameScene.Online();
            // The demo's store sells the one product that its PurchaseTest buys.
            Object.FindObjectOfType<PurchaseManager>().productDefinitions = Build.Asset<ProductDefinitionList>("productList", new[]
            {
                new UnityProductDefinition { id = "com.lanretor.norrizo.bagofcoins", type = ProductType.Consumable },
            });
            Build.Scene<DeltaDNAManager>("DeltaDNAManager");
            Build.Scene<DeltaDNAAdManager>("DeltaDNAAdManager");
            Build.Scene<NetworkManager>("NetworkManager");
            Build.Scene<PlayFabRewardManager>("PlayFabRewardManager");

            GameManagerDemo demo = Build.Scene<GameManagerDemo>("GameManagerDemo");
            demo.moreGamesManager = Build.Scene<PlayFabMoreGamesManager>("PlayFabMoreGamesManager");
            demo.adManager = Build.Scene<PlayFabAdManager>("PlayFabAdManager");
            Transform buttons = Build.Object("Buttons").transform;
            foreach (string handler in Handlers)
            {
                Build.Button(buttons, handler, demo, handler);
            }
            Build.Button(buttons, "PurchaseProduct", demo, "PurchaseProduct", 0);

            TapTester tapTester = Build.Scene<TapTester>("TapTester");
            Build.Button(buttons, "StartTest", tapTester, "StartRoutine");
            Build.Button(buttons, "StopTest", tapTester, "StopRoutine");
        }

        /// <summary>
        /// GachaTester's panel, hidden until the V key: the rolls (1 and 10), the reset, and the texts it draws.
        /// Its rolls go through PlayerDataManager, so it lies in the Game scene.
        /// </summary>
        public static void GachaTester()
        {
            GachaTester tester = Build.Scene<GachaTester>("GachaTester");
            Transform root = tester.root.transform;
            foreach (Text text in new[] { tester.text, tester.text2, tester.text3, tester.text4 })
            {
                text.transform.SetParent(root, false);
            }
            Build.Button(root, "GachaRoll", tester, "Roll", 1);
            Build.Button(root, "GachaRoll10", tester, "Roll", 10);
            Build.Button(root, "GachaReset", tester, "Reset");
            tester.root.SetActive(false);
        }
    }
}
