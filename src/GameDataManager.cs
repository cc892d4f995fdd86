/*
 * GameDataManager is a scene component that holds game-wide data: the screen classification, the
 * serialized character and power-up lists, and the statistics for the current run. Awake reads the
 * screen size and stores an asset-size tier and an aspect-ratio class in static fields, so both
 * are available without Instance. The Instance singleton is set only when LoadPromise starts its
 * coroutine, and the returned promise resolves one frame later.
 */
using Daldedor;
using Daldedor.Core;
using Daldedor.MapGeneration;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using uPromise;

public class GameDataManager : MonoBehaviour
{
    public enum ScreenAspectRatio
    {
        Widescreen,
        Rectangle,
    }


    public enum AssetSize
    {
        X4,
        X2,
        X1,
    }


    /// <summary>
    /// Fields are grouped by scope: the whole run, the current area and the current slice. Because
    /// this is a struct, changes made through a local copy do not reach currentRunData.
    /// </summary>
    [System.Serializable]
    public struct GameRunInfo
    {
        // Whole game run
        public int areasCompleted;
        public int slicesCompleted;
        public int continuesUsed;
        public int stuntsPerformed;
        public int powerUpsUsed;
        public int snapshotsTaken;
        public int coinsPickedUp;
        public int startTime;
        public FailureReason currentFailureReason;

        // Current area
        public int areaSlicesCompleted;
        public int areaCoinsPickedUp;
        public int areaStartDistance;
        public int areaStartDuration;
        public int areaStartScore;

        // Current slice
        public int sliceCoinsPickedUp;
        public int sliceStartDistance;
        public int sliceStartDuration;
        public int sliceStartScore;

        /// <summary>
        /// Zeroes every counter and puts the failure reason back to Default, so nothing from a
        /// previous run carries over.
        /// </summary>
        public void Reset()
        {
            areasCompleted = 0;
            slicesCompleted = 0;
            continuesUsed = 0;
            stuntsPerformed = 0;
            powerUpsUsed = 0;
            snapshotsTaken = 0;
            coinsPickedUp = 0;
            startTime = 0;
            currentFailureReason = FailureReason.Default;

            areaSlicesCompleted = 0;
            areaCoinsPickedUp = 0;
            areaStartDistance = 0;
            areaStartDuration = 0;
            areaStartScore = 0;

            sliceCoinsPickedUp = 0;
            sliceStartDistance = 0;
            sliceStartDuration = 0;
            sliceStartScore = 0;
        }

        /// <summary>
        /// Translates the obstacle that ended the run into a failure reason, for example Land
        /// becomes RiverEdge.
        /// </summary>
        public void SetFailureReasonFromObstacleType(ObstacleType obstacleType)
        {
            switch (obstacleType)
            {
                case ObstacleType.Moving:
                    currentFailureReason = FailureReason.MovingObstacle;
                    break;
                case ObstacleType.Stationary:
                    currentFailureReason = FailureReason.StationaryObstacle;
                    break;
                case ObstacleType.Land:
                    currentFailureReason = FailureReason.RiverEdge;
                    break;
                case ObstacleType.Chaser:
                    currentFailureReason = FailureReason.Chaser;
                    break;
                case ObstacleType.Projectile:
                    currentFailureReason = FailureReason.Projectile;
                    break;

                // Any other obstacle type leaves the previously recorded failure reason unchanged.
                default:
                    break;
            }
        }
    }


    // Singleton
    private static GameDataManager _instance = null;

    /// <summary>
    /// Stays null until LoadPromise has been called on a live component.
    /// </summary>
    public static GameDataManager Instance { get { return _instance; } }


    // AspectRatio
    private static ScreenAspectRatio _aspectRatio;

    public static ScreenAspectRatio AspectRatio { get { return _aspectRatio; } }


    // AssetSize
    private static AssetSize _assetSizeSuffix;

    public static AssetSize AssetSizeSuffix { get { return _assetSizeSuffix; } }


    [SerializeField]
    private CharacterList _characterList;

    public CharacterList CharacterList { get { return _characterList; } }


    [SerializeField]
    private TrialCharacterList _trialCharacters;

    public TrialCharacterList TrialCharacters { get { return _trialCharacters; } }


    [SerializeField]
    private CharacterStuntPowerupList _powerupList;

    public CharacterStuntPowerupList PowerupList { get { return _powerupList; } }

    public string ServiceName { get { return "GameDataManager"; } }

    /// <summary>
    /// Labelled text for display; use RawGameVersion when only the bare version string is needed.
    /// </summary>
    public string GameVersion { get { return string.Format("Game Version: {0}", Application.version); } }

    public string RawGameVersion { get { return Application.version; } }

    public string currentSliceID;

    public string currentAreaID;

    public int tutorialStartTime;

    public string currentTutorialActive = string.Empty;

    public ShopItemPurchaseLocation shopAccessLocation = ShopItemPurchaseLocation.QuickShop;

    public GachaponPurchaseLocation gachaAccessLocation = GachaponPurchaseLocation.CharacterSelection;

    /// <summary>
    /// Only changed through UpdateShouldShowRivrTutorial, which sets it to true when called with no
    /// argument.
    /// </summary>
    private bool _shouldShowRivrTutorial;

    public bool ShouldShowRivrTutorial { get { return _shouldShowRivrTutorial; } }

    public bool didWatchAdsOnPostGame = false;

    /// <summary>
    /// Access this field directly, for example currentRunData.coinsPickedUp++, so the stored struct
    /// is changed rather than a copy.
    /// </summary>
    public GameRunInfo currentRunData = new GameRunInfo();


    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        // Both values are taken from the screen size at Awake, so a later resolution change does
        // not update them.
        CalculateAssetSize();
        CalculateAspectRatio();
    }


    /// <summary>
    /// Calculates asset size and stores it in AssetSize variable.
    /// </summary>
    private void CalculateAssetSize()
    {
        // Using the longest side makes the result the same in portrait and landscape. For example,
        // 1920x1080 gives X4, 1024x768 gives X2 and 800x480 gives X1.
        float longestScreenSide = Mathf.Max(Screen.width, Screen.height);

        if (longestScreenSide >= 1300)
        {
            _assetSizeSuffix = AssetSize.X4;
        }
        else if(longestScreenSide >= 920)
        {
            _assetSizeSuffix = AssetSize.X2;
        }
        else
        {
            _assetSizeSuffix = AssetSize.X1;
        }
    }


    /// <summary>
    /// Calculates aspect ratio, and stores it in AspectRatio variable.
    /// </summary>
    private void CalculateAspectRatio()
    {
        // Dividing the larger side by the smaller always gives a ratio of at least 1, whatever the
        // orientation.
        float screenWidth = Mathf.Max(Screen.width, Screen.height);
        float screenHeight = Mathf.Min(Screen.width, Screen.height);

        float screenRatio = screenWidth / screenHeight;

        float deltaFromFourthree = Mathf.Abs(screenRatio - 1.33333f);
        float deltaFromSixteenNine = Mathf.Abs(screenRatio - (1920f / 1080f));

        // The screen goes to whichever reference ratio is closer. For example, 2048x1536 (1.333)
        // is Rectangle, while 2340x1080 (about 2.17) is Widescreen. An exact tie counts as
        // Rectangle.
        if (deltaFromSixteenNine < deltaFromFourthree)
        {
            _aspectRatio = ScreenAspectRatio.Widescreen;
        }
        else
        {
            _aspectRatio = ScreenAspectRatio.Rectangle;
        }
    }

    /// <summary>
    /// Registers this instance and resolves once it is ready.
    /// </summary>
    public Promise LoadPromise()
    {
        Deferred deferred = new Deferred();
        // The coroutine runs up to its first yield inside StartCoroutine, so Instance is already
        // set when this method returns.
        StartCoroutine(LoadInitialServices(deferred));
        return deferred.Promise;
    }

    public void UpdateShouldShowRivrTutorial(bool value = true)
    {
        _shouldShowRivrTutorial = value;
    }

    private IEnumerator LoadInitialServices(Deferred deferred)
    {
        _instance = this;

        // Waiting one frame means anything chained on the promise runs on a later frame than the
        // call to LoadPromise.
        yield return null;
        deferred.Resolve();
    }
}
