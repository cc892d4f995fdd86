using System;
using System.Collections.Generic;
using Common.Audio;
using Lanretor.Data;
using Lanretor.Events;
using Lanretor.PlayFab;
using Lanretor.Util;
using NorriZo;
using Stats;
using Tutorial;
using UnityEngine;
using UnityEngine.SceneManagement;
using uPromise;

/// <summary>
/// The root of the "Game" scene. It boots the game behind the loading screen (game data, the save,
/// the PlayFab login and sync), opens the first frame, raises LoadingScreenEnded, and reloads the
/// scene when a ReloadGameScene event asks for it. It must wake after the scene's managers (last in
/// the script execution order), because its Awake loads the save that their Start methods read.
/// </summary>
public class GameSceneRoot : MonoBehaviour, IPlayFabSyncDelegate
{
    private const string GAME_SCENE = "Game";

    [SerializeField] private GameDataManager gameDataManager;
    [SerializeField] private LoadingSceneRoot loadingSceneRoot;

    /// <summary>
    /// The request that reloaded the scene, read once by the next root; null on the first start.
    /// </summary>
    private static UniversalEvents.ReloadGameScene reloadRequest;

    private readonly Deferred syncDeferred = new Deferred();
    private string userDataBeforeSync;

    private void Awake()
    {
        // Registered first: a new save reads the character list (PlayerData.ResetData).
        gameDataManager.LoadPromise();

        PlayFabSyncManager syncManager = SingletonBehaviour<PlayFabSyncManager>.Instance;
        syncManager.Delegate = this;
        syncManager.Initialized += DidSync;
        // Init loads the save at once, then logs in (offline it is done at once). The scene sets
        // initOnStart off, so the save is loaded only here.
        syncManager.Init();
        if (!syncManager.IsInitialized)
        {
            userDataBeforeSync = UserData();
        }
    }

    private void OnEnable()
    {
        SingletonBehaviour<EventManager>.Instance.AddListener<UniversalEvents.ReloadGameScene>(ReloadGameScene);
    }

    private void OnDisable()
    {
        EventManager eventManager = SingletonBehaviour<EventManager>.Instance;
        if (eventManager != null)
        {
            eventManager.RemoveListener<UniversalEvents.ReloadGameScene>(ReloadGameScene);
        }
        PlayFabSyncManager syncManager = SingletonBehaviour<PlayFabSyncManager>.Instance;
        if (syncManager != null)
        {
            syncManager.Initialized -= DidSync;
        }
    }

    private void Start()
    {
        UniversalEvents.ReloadGameScene request = reloadRequest;
        reloadRequest = null;

        if (request != null && request.autoPlay)
        {
            // Straight into a new run; the sync goes on behind it.
            SingletonBehaviour<GameManager>.Instance.QuickReplay();
            return;
        }
        if (request != null && !request.resetGameServices)
        {
            // Back from a run: the menu opens at once and the sync goes on behind it.
            OpenFirstFrame();
            SingletonBehaviour<EventManager>.Instance.TriggerEvent(new UniversalEvents.LoadingScreenEnded());
            return;
        }

        // First start, or the services were reset (a Facebook login or logout): the player waits
        // behind the loading screen until the account's data is synced.
        loadingSceneRoot.SetGameVersion(Localizer.GetFormattedText("loading.version", gameDataManager.RawGameVersion));
        loadingSceneRoot.ShowPromise()
            .Then(() => syncDeferred.Promise)
            .Then(() =>
            {
                loadingSceneRoot.SetPlayFabID(SingletonBehaviour<PlayFabSyncManager>.Instance.PlayFabId);
                OpenFirstFrame();
            })
            .Then(() => loadingSceneRoot.HidePromise())
            .Done(() => SingletonBehaviour<EventManager>.Instance.TriggerEvent(new UniversalEvents.LoadingScreenEnded()));
    }

    /// <summary>
    /// A new player starts with the tutorial run; everyone else gets the coin bar and the main menu.
    /// </summary>
    private void OpenFirstFrame()
    {
        AudioManager.Instance.PlayTitleBGM(1.0f);
        if (SingletonBehaviour<TutorialManager>.Instance.ShouldShowInitialTutorial())
        {
            RMFrameManager.Instance.ShowTutorialFrame();
        }
        else
        {
            RMFrameManager.Instance.ShowCoinAndMainMenuFrame();
        }
    }

    private void DidSync(PlayFabSyncManager syncManager)
    {
        // When the cloud copy was taken in, what the managers read at Start is out of date.
        if (userDataBeforeSync != null && userDataBeforeSync != UserData())
        {
            StatManager.Instance.Reset();
            SingletonBehaviour<GameManager>.Instance.ResetGame();
        }
        syncDeferred.Resolve();
    }

    private string UserData()
    {
        PlayFabSyncManager syncManager = SingletonBehaviour<PlayFabSyncManager>.Instance;
        Dictionary<string, string> userData = ((PlayFabData)DataManager.Instance.GetSaveData(syncManager.saveDataSlot)).GetUserData();
        userData.Remove("Metadata");
        return CryptoHelper.Format(userData);
    }

    public void ResolveConflict(PlayFabData localData, PlayFabData cloudData, Action<PlayFabSyncResolution> resolution)
    {
        RMFrameManager.Instance.ShowConflicResolver(Localizer.GetText("sync.conflict.title"), Localizer.GetText("sync.conflict.description"),
            Localizer.GetText("sync.conflict.local"), Localizer.GetText("sync.conflict.cloud"),
            didConfirm => resolution(didConfirm ? PlayFabSyncResolution.UseLocalData : PlayFabSyncResolution.OverwriteLocalAndKeepCloud));
    }

    private void ReloadGameScene(UniversalEvents.ReloadGameScene request)
    {
        reloadRequest = request;
        // The frame stack outlives the scene (RMFrameManager is kept across loads); its frames don't.
        RMFrameManager.Instance.HideAll(false);
        SceneManager.LoadScene(GAME_SCENE);
    }
}
