using Common.Audio;
using Daldedor.MapGeneration;
using Lanretor.Ads;
using Lanretor.Analytics;
using Lanretor.Config;
using Lanretor.Data;
using Lanretor.Events;
using Lanretor.Input;
using Lanretor.Monetization;
using Lanretor.Network;
using Lanretor.PlayFab;
using Lanretor.Recycler;
using Lanretor.Social;
using Lanretor.UI;
using Notifications;
using Stats;
using Tutorial;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace NorriZo.Host
{
    /// <summary>
    /// The "Game" scene: its managers and scene objects with their inspector values, in the order they wake (the
    /// script execution order: the camera before the input manager, the managers, then GameSceneRoot, which
    /// registers the game data and loads the save, then the run). The assets and prefabs are made once per
    /// start, with the first scene; so are the services (the configuration, the save, PlayFab, Facebook, the store,
    /// analytics and ads), kept across the scene's reloads under one DontDestroyOnLoad object.
    /// </summary>
    public static class GameScene
    {
        public const string Name = "Game";

        static FrameList frameList;
        static Transform services;

        public static void Register()
        {
            frameList = null;
            services = null;
            SceneManager.RegisterScene(Name, BuildScene);
        }

        static void BuildScene()
        {
            Camera camera = Build.Scene<Camera>("Main Camera");
            camera.gameObject.tag = "MainCamera";

            Build.Scene<EventManager>("EventManager");
            RMFrameManager frameManager = Build.Scene<RMFrameManager>("RMFrameManager");
            if (frameList == null)
            {
                Assets.Load();
                frameList = Frames.Load(frameManager);
            }
            frameManager.frameList = frameList;

            bool firstLoad = services == null;
            if (firstLoad)
            {
                services = Build.Object("Services").transform;
                Object.DontDestroyOnLoad(services.gameObject);
                Build.Scene<SharedConfiguration>("SharedConfiguration", services);
                DataManager dataManager = Build.Scene<DataManager>("DataManager", services);
                dataManager.dataFiles = Build.List(new DataFile { fileName = "PlayerData.dat", directory = "Save", type = "PlayerData", version = "1" });
            }
            GameDataManager gameDataManager = Build.Scene<GameDataManager>("GameDataManager");
            Build.Scene<RivrDataManager>("RivrDataManager");
            Build.Scene<GachaManager>("GachaManager");
            Build.Scene<PlayerDataManager>("PlayerDataManager");
            Build.Scene<StatManager>("StatManager");
            Build.Scene<InputManager>("InputManager");
            Build.Scene<AudioManager>("AudioManager");
            Build.Scene<ObjectRecycler>("ObjectRecycler").lists = Build.List(Assets.Get<RecyclableList>(), Assets.Get<RecyclableList>("pools.run"));
            Banners();
            Build.Scene<DailyQuestNotificationHandler>("DailyQuestNotificationHandler");
            TutorialManager tutorialManager = Build.Scene<TutorialManager>("TutorialManager");
            tutorialManager.ingameTutorial = Assets.Get<TutorialData>("tutorial.ingame");
            tutorialManager.gachaTutorial = Assets.Get<TutorialData>("tutorial.gacha");
            tutorialManager.rivrTutorial = Assets.Get<TutorialData>("tutorial.rivr");
            tutorialManager.cutout = Build.Child<TutorialCutout>(tutorialManager.transform, "Cutout");
            tutorialManager.cutout.material = new Material(Shader.Find("UI/TutorialCutout"));
            tutorialManager.tapButton.onClick.AddPersistentListener(tutorialManager, "DidTap");
            // The tap button is hidden until a tutorial's ACTIVATE_TAP shows it.
            tutorialManager.tapButton.gameObject.SetActive(false);

            if (firstLoad)
            {
                // GameSceneRoot starts the sync once the game data is registered.
                Online(services).initOnStart = false;
                Build.Scene<PlayFabPromoManager>("PlayFabPromoManager", services);
                Build.Scene<DeltaDNAManager>("DeltaDNAManager", services);
                Build.Scene<DeltaDNAAdManager>("DeltaDNAAdManager", services);
                Build.Scene<NetworkManager>("NetworkManager", services);
            }
            // The game's side of the services lives in the scene and finds them on use.
            Build.Scene<PurchaseReceiver>("PurchaseReceiver");
            LeaderboardManager leaderboards = Build.Scene<LeaderboardManager>("LeaderboardManager");
            leaderboards.leaderboardListFriends = Build.List<PlayFab.ClientModels.PlayerLeaderboardEntry>();
            leaderboards.leaderboardListGlobal = Build.List<PlayFab.ClientModels.PlayerLeaderboardEntry>();
            Build.Scene<RMGiftManager>("RMGiftManager");
            Build.Scene<RMPromoManager>("RMPromoManager");
            Build.Scene<RMFBManager>("RMFBManager");

            Build.Set(frameManager, "loader", Build.Child<LoadingScreen>(frameManager.transform, "Loader"));
            Build.Set(frameManager, "loadingScreenPrefab", Frames.LoadingScreen);
            LoadingSceneRoot loading = Loading();
            Build.Scene<InitialChecker>("InitialChecker");

            GameSceneRoot root = Build.Scene<GameSceneRoot>("GameSceneRoot");
            Build.Set(root, "gameDataManager", gameDataManager);
            Build.Set(root, "loadingSceneRoot", loading);

            Run(camera);
            DemoScene.GachaTester();
        }

        /// <summary>
        /// The online managers that the Game scene and the demo scene share: Facebook, the store, PlayFab, its
        /// save sync and its gifts (each of these two with its reachability check), under parent if given.
        /// Returns the sync manager.
        /// </summary>
        public static PlayFabSyncManager Online(Transform parent = null)
        {
            FacebookManager facebookManager = Build.Scene<FacebookManager>("FacebookManager", parent);
            PurchaseManager purchaseManager = Build.Scene<PurchaseManager>("PurchaseManager", parent);
            PlayFabManager playFabManager = Build.Scene<PlayFabManager>("PlayFabManager", parent);
            playFabManager.facebookManager = facebookManager;
            playFabManager.purchaseManager = purchaseManager;
            GameObject sync = Build.Object("PlayFabSyncManager", parent);
            sync.AddComponent<InternetReachabilityVerifier>();
            PlayFabSyncManager syncManager = Build.Add<PlayFabSyncManager>(sync, false);
            GameObject gifts = Build.Object("PlayFabGiftManager", parent);
            gifts.AddComponent<InternetReachabilityVerifier>();
            Build.Add<PlayFabGiftManager>(gifts, false);
            return syncManager;
        }

        /// <summary>
        /// The progress banners: one banner template per kind; the animator sends the end of the show
        /// animation (its int "Show" is the count of banners) and of the hide animation.
        /// </summary>
        static void Banners()
        {
            GameObject go = Build.Object("NotificationManager");
            Animator animator = go.AddComponent<Animator>();
            animator.AddEvent("Show", 0.5f, "OnAnimationShowEnd");
            animator.AddEvent("Hide", 0.5f, "OnAnimationHideEnd");
            NotificationManager notifications = Build.Add<NotificationManager>(go, false);
            Build.Set(notifications, "_animation", animator);
            Notifications.Frames.DailyQuestNotifItem quest = Build.Prefab<Notifications.Frames.DailyQuestNotifItem>("DailyQuestBanner");
            Build.Set(Build.Get<RivrUpgradeProgressBar>(quest, "_progressBar"), "localizedKey", "quests.complete");
            Build.Set(notifications, "_notificationData", Build.List(
                Banner(NotificationType.ACHIEVEMENT, Build.Prefab<Notifications.Frames.AchievementNotifItem>("AchievementBanner")),
                Banner(NotificationType.DAILY_QUEST, quest)));
        }

        static NotificationData Banner(NotificationType type, Notifications.Frames.NotificationItemFrame template)
        {
            object data = new NotificationData();
            Build.Set(data, "_type", type);
            Build.Set(data, "_framePrefab", template);
            return (NotificationData)data;
        }

        /// <summary>
        /// The loading screen: its animator sends the end of the show and hide animations, and its clips put the
        /// overlay on screen ("Show", "QuickShow") and take it off ("Hide", "QuickHide").
        /// </summary>
        static LoadingSceneRoot Loading()
        {
            GameObject go = Build.Object("LoadingSceneRoot");
            Animator animator = go.AddComponent<Animator>();
            animator.AddEvent("Show", 0.5f, "OnLoadingShowAnimationEnd");
            animator.AddEvent("Hide", 0.5f, "OnLoadingHideAnimationEnd");
            LoadingSceneRoot loading = Build.Add<LoadingSceneRoot>(go, false);
            Build.Set(loading, "loadingAnimator", animator);
            // The texts lie on the overlay.
            Transform overlay = Build.Get<GameObject>(loading, "bgOverlay").transform;
            GOToggle clips = Build.Set(go.AddComponent<GOToggle>(), "offObj", Build.List<GameObject>());
            clips.shouldToggle = true;
            clips.AddOnObject(overlay.gameObject);
            animator.AddEvent("Show", 0f, "Activate", true);
            animator.AddEvent("QuickShow", 0f, "Activate", true);
            animator.AddEvent("Hide", 0.5f, "Activate", false);
            animator.AddEvent("QuickHide", 0.25f, "Activate", false);
            foreach (string text in new[] { "loadingLog", "loadingTooltip", "playFabID", "gameVersion" })
            {
                Build.Get<Component>(loading, text).transform.SetParent(overlay, false);
            }
            return loading;
        }

        /// <summary>
        /// The run's objects: the game manager with the river (map slice manager), the shark, the trick bar,
        /// the intro animator and the points a run starts from.
        /// </summary>
        static void Run(Camera camera)
        {
            // The river wakes first: the game manager's reset state loads its pattern.
            MapSliceManager river = Build.Scene<MapSliceManager>("MapSliceManager");
            river.spawnAheadDistance = 120f;
            river.spawnBehindDistance = 60f;
            Build.Set(river, "animator", Build.Child<MapCurveAnimator>(river.transform, "MapCurveAnimator"));
            GameObject go = Build.Object("GameManager");
            ChaserGameManager game = go.AddComponent<ChaserGameManager>();
            game.mapSliceManager = river;
            Build.Set(game.mapSliceManager, "defaultPatternKey", "default");
            game.defaultPatternKey = "default";
            game.speedTiers = Build.List(new SpeedTier { minimumSpeed = 0f, speedForce = 1f });
            game.chaser = Build.Child<Chaser>(go.transform, "Shark");
            game.trickBar = Build.Child<TrickBar>(go.transform, "TrickBar");
            game.trickBar.gameObject.AddComponent<PositionCopierXYZ>();
            game.trickBar.gameObject.AddComponent<LookAt>();
            // The intro animation's events (DidFinishIntro ...) go to the game manager on the same object.
            game.introAnimator = go.AddComponent<Animator>();
            Build.Fill(go.AddComponent<TransformSetter>(), true);
            game.cameraSmoother = Build.Add<SmoothCamera2D>(camera.gameObject, true);
            game.cameraRotater = Build.Add<RotateCamera3D>(camera.gameObject, true);
            // Photo mode: a drag orbits the camera around the boat at the follow camera's distance, above the water.
            game.cameraRotater.distanceRange = 10f;
            game.cameraRotater.rotateScale = new Vector2(100f, 100f);
            game.cameraRotater.roofClamp = new Vector2(0.1f, 0.9f);
            game.saver = Build.Child<ImageSaver>(go.transform, "ImageSaver");
            Build.Fill(game, false);
            River.Scene(game, camera);
        }
    }
}
