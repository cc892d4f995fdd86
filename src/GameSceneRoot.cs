using System;
using System.Collections;
using Common.Audio;
using Lanretor.Events;
using Lanretor.Monetization;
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
/// the PlayFab login and sync), opens the first frame, raises LoadingScreenEnded, offers the gifts
/// that PlayFab holds for the player, and reloads the scene when a ReloadGameScene event asks for
/// it. In the script execution order it wakes after the managers and before the run's objects: its
/// Awake registers the game data and loads the save that they read.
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
    private RMPlayerInfo playerInfoBeforeSync;

    private void Awake()
    {
        // Registered first: a new save reads the character list (PlayerData.ResetData).
        gameDataManager.LoadPromise();

        // Purchases are granted once PlayFab has validated their receipts.
        SingletonBehaviour<PurchaseManager>.Instance.Validator = SingletonBehaviour<PlayFabManager>.Instance;

        PlayFabSyncManager syncManager = SingletonBehaviour<PlayFabSyncManager>.Instance;
        syncManager.Delegate = this;
        // The services outlive the scene: a reload keeps their login and sync, unless it resets them
        // (the account changed), when they log in and sync again as at the first start. Once synced
        // again, they report Synced instead of Initialized.
        if (reloadRequest != null && !reloadRequest.resetGameServices)
        {
            // The scene's leaderboards, with the last run's score.
            SingletonBehaviour<LeaderboardManager>.Instance.ReloadAllHighScores();
            return;
        }
        syncManager.Initialized += DidSync;
        syncManager.Synced += DidSync;
        // Init loads the save at once, then logs in (offline it is done at once). The scene sets
        // initOnStart off, so the save is loaded only here.
        syncManager.Init();
        if (!syncManager.IsInitialized || reloadRequest != null)
        {
            playerInfoBeforeSync = SingletonBehaviour<PlayerDataManager>.Instance.SaveData.PlayerInfo;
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
            syncManager.Synced -= DidSync;
        }
    }

    private IEnumerator Start()
    {
        UniversalEvents.ReloadGameScene request = reloadRequest;
        reloadRequest = null;

        if (request != null && request.autoPlay)
        {
            // Straight into a new run, once the game manager has placed the boat (in its Start); the
            // sync goes on behind it.
            yield return null;
            SingletonBehaviour<GameManager>.Instance.QuickReplay();
            yield break;
        }
        if (request != null && !request.resetGameServices)
        {
            // Back from a run: the menu opens at once and the sync goes on behind it.
            OpenFirstFrame();
            SingletonBehaviour<EventManager>.Instance.TriggerEvent(new UniversalEvents.LoadingScreenEnded());
            yield break;
        }

        // First start, or the services were reset (a Facebook login or logout): the player waits
        // behind the loading screen until the account's data is synced. Once a start, the Rivr
        // tutorial may be offered when the loading screen ends (TutorialManager clears the flag).
        gameDataManager.UpdateShouldShowRivrTutorial();
        loadingSceneRoot.SetGameVersion(Localizer.GetFormattedText("loading.version", gameDataManager.RawGameVersion));
        loadingSceneRoot.ShowPromise()
            .Then(() => syncDeferred.Promise)
            .Then(() =>
            {
                loadingSceneRoot.SetPlayFabID(SingletonBehaviour<PlayFabSyncManager>.Instance.PlayFabId);
                OpenFirstFrame();
            })
            .Then(() => loadingSceneRoot.HidePromise())
            .Done(() =>
            {
                SingletonBehaviour<EventManager>.Instance.TriggerEvent(new UniversalEvents.LoadingScreenEnded());
                OfferGifts();
            });
    }

    /// <summary>
    /// The gifts that the title data holds for this player (not claimed, within their dates, their
    /// recipient filters passed), each offered in the receive-gift frame and redeemed on OK.
    /// </summary>
    private void OfferGifts()
    {
        SingletonBehaviour<RMGiftManager>.Instance.FetchClaimableGifts((giftManager, gifts) =>
        {
            foreach (PlayFabGift gift in gifts)
            {
                RMFrameManager.Instance.ShowReceiveGift(gift.title, gift.message, Localizer.GetText("button.ok"), gift, DidAcceptGift);
            }
        });
    }

    private void DidAcceptGift(PlayFabGift gift)
    {
        // The frame destroys itself; it leaves the frame stack here.
        RMFrameManager.Instance.HideCurrent();
        SingletonBehaviour<RMGiftManager>.Instance.RedeemGift(gift);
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
        syncManager.Initialized -= DidSync;
        syncManager.Synced -= DidSync;
        // Taking in the cloud copy (or another account's data) replaces the player's info, and what the
        // managers read at Start is out of date.
        if (playerInfoBeforeSync != null && playerInfoBeforeSync != SingletonBehaviour<PlayerDataManager>.Instance.SaveData.PlayerInfo)
        {
            StatManager.Instance.Reset();
            SingletonBehaviour<GameManager>.Instance.ResetGame();
        }
        // The leaderboards (global, and friends when logged in to Facebook) of the synced account.
        SingletonBehaviour<LeaderboardManager>.Instance.ReloadAllHighScores();
        syncDeferred.Resolve();
    }

    public void ResolveConflict(PlayFabData localData, PlayFabData cloudData, Action<PlayFabSyncResolution> resolution)
    {
        RMFrameManager.Instance.ShowConflicResolver(Localizer.GetText("sync.conflict.title"), Localizer.GetText("sync.conflict.description"),
            Localizer.GetText("sync.conflict.local"), Localizer.GetText("sync.conflict.cloud"),
            didConfirm => StartCoroutine(PassOnChoice(resolution, didConfirm ? PlayFabSyncResolution.UseLocalData : PlayFabSyncResolution.OverwriteLocalAndKeepCloud)));
    }

    /// <summary>
    /// The choice goes on a frame later, once the conflict frame has hidden itself: taking in the cloud copy
    /// syncs at once, and the first frame that DidSync opens would otherwise be the one that it hides.
    /// </summary>
    private IEnumerator PassOnChoice(Action<PlayFabSyncResolution> resolution, PlayFabSyncResolution choice)
    {
        yield return null;
        resolution(choice);
    }

    private void ReloadGameScene(UniversalEvents.ReloadGameScene request)
    {
        reloadRequest = request;
        // The frame stack outlives the scene (RMFrameManager is kept across loads); its frames don't.
        RMFrameManager.Instance.HideAll(false);
        SceneManager.LoadScene(GAME_SCENE);
    }
}
