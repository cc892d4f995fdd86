/*
 * Wraps the DeltaDNA analytics SDK. Init configures the SDK, turns off its automatic start events
 * and starts it under a user id. When usePlayFab is set, that id comes from PlayFab, either at
 * once or later from the login, check-in or sync callbacks. Each new SDK session sends gameStarted
 * and clientDevice events built here, raises Initialized the first time and OnNewSession every
 * time. Per-user account age and gender are kept in a cache file, loaded when the active user
 * changes and saved after each check-in. RecordEvent, RecordUnityTransaction and RequestEngagement
 * add these values and client info to outgoing data, and drop everything while no user id is set.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Purchasing;

using DeltaDNA;
using Facebook.Unity;

using PlayFab.ClientModels;
using Lanretor.Config;
using Lanretor.Data;
using Lanretor.Monetization;
using Lanretor.PlayFab;
using Lanretor.Social;
using Lanretor.Util;
using MiniJSON;
using System.IO;

namespace Lanretor.Analytics
{
    public class DeltaDNAManager : SingletonBehaviour<DeltaDNAManager>
    {
        /// <summary>
        /// When true, Start calls Init once unless initialization has already finished. Set it
        /// false to call Init by hand.
        /// </summary>
        public bool initOnStart = true;
        /// <summary>
        /// Debug builds use the dev key and dev hash secret, other builds the live ones. An empty
        /// secret leaves the SDK's hash secret unset.
        /// </summary>
        public string devKey = string.Empty;
        public string liveKey = string.Empty;

        public string devHashSecret = string.Empty;
        public string liveHashSecret = string.Empty;

        /// <summary>
        /// Both URLs are passed unchanged to every StartSDK call in this class.
        /// </summary>
        public string collectURL = string.Empty;
        public string engageURL = string.Empty;

        public bool usePlayFab = true;
        /// <summary>
        /// Folder name under Application.temporaryCachePath that holds one userID.dat file per
        /// account.
        /// </summary>
        public string cacheDirectory = "Accounts";

        private string _accountGender = string.Empty;

        private int _accountAgeInDays;
        /// <summary>
        /// User id the SDK was or is being started with. HasActiveSession only checks that this is
        /// non-empty, so it does not mean an SDK session has begun.
        /// </summary>
        private string _activeUserId = string.Empty;
        private bool _isInitialized;

        private Action _initialized;
        private Action _onNewSession;

        private SharedConfiguration _sharedConfiguration;
        private PurchaseManager _purchaseManager;

        public int AccountAgeinDays { get { return _accountAgeInDays; } }
        public string AccountGender { get { return _accountGender; } }
        public bool HasActiveSession { get { return !string.IsNullOrEmpty(_activeUserId); } }
        public bool IsInitialized { get { return _isInitialized; } }

        /// <summary>
        /// Handlers are deduplicated by removing before adding, so a double subscription is invoked
        /// once.
        /// </summary>
        public event Action Initialized
        {
            add
            {
                _initialized -= value;
                _initialized += value;
            }
            remove
            {
                _initialized -= value;
            }
        }

        public event Action OnNewSession
        {
            add
            {
                _onNewSession -= value;
                _onNewSession += value;
            }
            remove
            {
                _onNewSession -= value;
            }
        }
        
        /// <summary>
        /// Caches the shared configuration and purchase manager. RecordUnityTransaction reads both,
        /// so it depends on this having run.
        /// </summary>
        protected override void SingleAwake()
        {
            base.SingleAwake();

            DDNA ddna = Singleton<DDNA>.Instance;

            if (_sharedConfiguration == null)
            {
                _sharedConfiguration = SharedConfiguration.Instance;
            }

            if (_purchaseManager == null)
            {
                _purchaseManager = PurchaseManager.Instance;
            }
        }

        private void Start()
        {
            if (initOnStart && !_isInitialized)
            {
                Init();
            }
        }

        public void Init()
        {
            // In PlayFab mode newPlayer is sent by OnPlayFabCheckedIn on the first check-in.
            // Without PlayFab this setting is left as the SDK has it.
            if (usePlayFab)
            {
                Singleton<DDNA>.Instance.Settings.OnFirstRunSendNewPlayerEvent = false;              // we will handle this event ourselves
            }

            Singleton<DDNA>.Instance.Settings.OnInitSendClientDeviceEvent = false;                   // we will handle this event ourselves
            Singleton<DDNA>.Instance.Settings.OnInitSendGameStartedEvent = false;                    // we will handle this event ourselves

            // Hooked before any StartSDK call below, so the handler is in place for the session
            // that starting opens.
            Singleton<DDNA>.Instance.OnNewSession += OnNewDDNASession;

            if (Debug.isDebugBuild)
            {
                Singleton<DDNA>.Instance.Settings.DebugMode = true;
                Singleton<DDNA>.Instance.SetLoggingLevel(DeltaDNA.Logger.Level.DEBUG);

                if (!string.IsNullOrEmpty(devHashSecret))
                {
                    Singleton<DDNA>.Instance.HashSecret = devHashSecret;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(liveHashSecret))
                {
                    Singleton<DDNA>.Instance.HashSecret = liveHashSecret;
                }
            }

            Singleton<DDNA>.Instance.ClientVersion = Application.version;

            string key = Debug.isDebugBuild ? devKey : liveKey;

            // If PlayFab already has an id, the SDK starts now under it. Otherwise it starts later
            // from whichever of the three PlayFab callbacks subscribed below brings an id first.
            if (usePlayFab)
            {
                if (!string.IsNullOrEmpty(PlayFabSyncManager.Instance.PlayFabId))
                {
                    // LoadData runs only when the user changes, so a repeated Init for the same id
                    // keeps the values already loaded.
                    if (_activeUserId != PlayFabSyncManager.Instance.PlayFabId)
                    {
                        _activeUserId = PlayFabSyncManager.Instance.PlayFabId;
                        LoadData(_activeUserId);
                    }

                    Singleton<DDNA>.Instance.StartSDK(key, collectURL, engageURL, PlayFabSyncManager.Instance.PlayFabId);
                }

                PlayFabManager.Instance.LoggedIn += OnPlayFabLoggedIn;
                PlayFabManager.Instance.CheckedIn += OnPlayFabCheckedIn;
                PlayFabSyncManager.Instance.Initialized += OnPlayFabSyncManagerInitialized;
            }
            else
            {
                // Without PlayFab, the SDK is started with no user id unless one was already set.
                if (string.IsNullOrEmpty(_activeUserId))
                {
                    Singleton<DDNA>.Instance.StartSDK(key, collectURL, engageURL);
                }
                else
                {
                    Singleton<DDNA>.Instance.StartSDK(key, collectURL, engageURL, _activeUserId);
                }
            }
        }

        /// <summary>
        /// Runs on every SDK session. The custom start events go out each time, Initialized is
        /// raised only on the first session, and OnNewSession is raised on all of them, after
        /// Initialized on the first.
        /// </summary>
        private void OnNewDDNASession()
        {
            SendNewSessionEvents();

            if (!_isInitialized)
            {
                _isInitialized = true;
                
                if (_initialized != null)
                {
                    _initialized.Invoke();
                }
            }

            if (_onNewSession != null)
            {
                _onNewSession.Invoke();
            }
        }

        private void SendNewSessionEvents()
        {
            // Both checks are true after Init has cleared these settings, so this method is what
            // sends the two events. If the settings were left on, both would be skipped here.
            if (!Singleton<DDNA>.Instance.Settings.OnInitSendGameStartedEvent)
            {
                GameEvent gameStarted = new GameEvent("gameStarted")
                    .AddParam("clientVersion", Singleton<DDNA>.Instance.ClientVersion)
                    .AddParam("userLocale", ClientInfo.Locale);

                // The push token and the Android registration id are added only when the SDK holds
                // a non-empty value.
                if (!string.IsNullOrEmpty(Singleton<DDNA>.Instance.PushNotificationToken))
                {
                    gameStarted.AddParam("pushNotificationToken", Singleton<DDNA>.Instance.PushNotificationToken);
                }

                if (!string.IsNullOrEmpty(Singleton<DDNA>.Instance.AndroidRegistrationID))
                {
                    gameStarted.AddParam("androidRegistrationID", Singleton<DDNA>.Instance.AndroidRegistrationID);
                }

                Singleton<DDNA>.Instance.RecordEvent(gameStarted);
            }

            if (!Singleton<DDNA>.Instance.Settings.OnInitSendClientDeviceEvent)
            {
                GameEvent clientDevice = new GameEvent("clientDevice")
                    .AddParam("deviceName", ClientInfo.DeviceName)
                    .AddParam("deviceType", ClientInfo.DeviceType)
                    .AddParam("hardwareVersion", ClientInfo.DeviceModel)
                    .AddParam("operatingSystem", ClientInfo.OperatingSystem)
                    .AddParam("operatingSystemVersion", ClientInfo.OperatingSystemVersion)
                    .AddParam("timezoneOffset", ClientInfo.TimezoneOffset)
                    .AddParam("userLanguage", ClientInfo.LanguageCode)
                    .AddParam("screenWidthPixels", Screen.width)
                    .AddParam("screenHeightPixels", Screen.height)
                    .AddParam("screenPPI", ScreenHelper.PPI)
                    .AddParam("screenXPPI", ScreenHelper.XDPI)
                    .AddParam("screenYPPI", ScreenHelper.YDPI);

                // Manufacturer is left out when ClientInfo has none, rather than sent as null.
                if (ClientInfo.Manufacturer != null)
                {
                    clientDevice.AddParam("manufacturer", ClientInfo.Manufacturer);
                }

                Singleton<DDNA>.Instance.RecordEvent(clientDevice);
            }
        }

        /// <summary>
        /// If no login or sync callback has started the SDK yet, check-in starts it under
        /// PlayFabManager's id, loading that user's cache when the id changes.
        /// </summary>
        private void OnPlayFabCheckedIn(bool isFirstTime, int daysSinceFirstCheckIn)
        {
            if (!Singleton<DDNA>.Instance.HasStarted)
            {
                if (_activeUserId != PlayFabManager.Instance.PlayFabId)
                {
                    _activeUserId = PlayFabManager.Instance.PlayFabId;
                    LoadData(_activeUserId);
                }

                string key = Debug.isDebugBuild ? devKey : liveKey;
                Singleton<DDNA>.Instance.StartSDK(key, collectURL, engageURL, PlayFabManager.Instance.PlayFabId);
            }

            // The first check-in sends newPlayer, because Init disabled the SDK's own one in
            // PlayFab mode. Every path then stores daysSinceFirstCheckIn and saves it.
            if (isFirstTime)
            {
                GameEvent newPlayerEvent = new GameEvent("newPlayer");
                
                if (ClientInfo.CountryCode != null)
                {
                    newPlayerEvent.AddParam("userCountry", ClientInfo.CountryCode);
                }
                
                if (!string.IsNullOrEmpty(Application.version))
                {
                    newPlayerEvent.AddParam("clientVersion", Application.version);
                }
                
                // With Facebook logged in, recording waits for the profile request so the gender
                // can be added. The event goes out in the callback whether or not a gender came
                // back.
                if (FacebookManager.Instance.IsLoggedIn)
                {
                    FacebookManager.Instance.FetchCurrentUserProfile("gender", (result) =>
                    {
                        object gender;
                        if (result.ResultDictionary.TryGetValue("gender", out gender))
                        {
                            // Example: "male" goes into the event as "MALE", while _accountGender
                            // keeps "male". RecordEvent and RecordUnityTransaction uppercase it
                            // when they add it.
                            string genderStr = gender.ToString().ToUpper();
                            if (!string.IsNullOrEmpty(genderStr))
                            {
                                newPlayerEvent.AddParam("gender", genderStr);
                            }
                        }

                        Singleton<DDNA>.Instance.RecordEvent(newPlayerEvent);

                        // When no gender is returned, the out variable stays null, so the cached
                        // gender becomes empty.
                        _accountGender = gender != null ? gender.ToString() : string.Empty;
                        _accountAgeInDays = daysSinceFirstCheckIn;
                        SaveData(_activeUserId);
                    });
                }
                else
                {
                    Singleton<DDNA>.Instance.RecordEvent(newPlayerEvent);

                    _accountAgeInDays = daysSinceFirstCheckIn;
                    SaveData(_activeUserId);
                }
            }
            else
            {
                _accountAgeInDays = daysSinceFirstCheckIn;
                SaveData(_activeUserId);
            }
        }

        /// <summary>
        /// Writes the current account values as JSON to userID.dat. The stored userID is
        /// _activeUserId, while the file name comes from the argument. An empty argument writes
        /// nothing.
        /// </summary>
        private void SaveData(string userID)
        {
            if (string.IsNullOrEmpty(userID))
            {
                return;
            }

            // Makes sure the folder exists before the file write below.
            string path = Application.temporaryCachePath + "/" + cacheDirectory;
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            Dictionary<string, object> accountDataDictionary = new Dictionary<string, object>();
            accountDataDictionary.Add("userID", _activeUserId);
            accountDataDictionary.Add("accountAgeInDays", _accountAgeInDays);
            accountDataDictionary.Add("accountGender", _accountGender);

            string accountDataJson = Json.Serialize(accountDataDictionary);
            FileHelper.SaveBinaryData(DirectoryType.TemporaryCache, cacheDirectory, userID + ".dat", accountDataJson, null);
        }

        /// <summary>
        /// The values are reset first and set inside the load callback, so a user without a cache
        /// file starts from 0 and empty.
        /// </summary>
        private void LoadData(string userID)
        {
            if (string.IsNullOrEmpty(userID))
            {
                return;
            }

            // The path is built the same way as in SaveData, so a file saved for an id is found
            // again for that id.
            string path = Application.temporaryCachePath + "/" + cacheDirectory;
            string filePath = path + "/" + userID + ".dat";

            _accountAgeInDays = 0;
            _accountGender = string.Empty;

            if (File.Exists(filePath))
            {
                FileHelper.LoadBinaryData(DirectoryType.TemporaryCache, cacheDirectory, userID + ".dat", (success, data, message) =>
                {
                    if (success)
                    {
                        // Reads the JSON written by SaveData. The age is turned back into an int
                        // through its string form, so a stored 12 reads back as 12 whatever
                        // numeric type the parser returned.
                        string accountDataJson = (string)data;
                        if (!string.IsNullOrEmpty(accountDataJson))
                        {
                            Dictionary<string, object> accountDataDictionary = Json.Deserialize(accountDataJson) as Dictionary<string, object>;

                            object userId;
                            // A userID found in the file replaces _activeUserId.
                            if (accountDataDictionary.TryGetValue("userID", out userId))
                            {
                                _activeUserId = userId.ToString();
                            }

                            _accountAgeInDays = 0;
                            object accountAgeInDays;
                            if (accountDataDictionary.TryGetValue("accountAgeInDays", out accountAgeInDays))
                            {
                                _accountAgeInDays = int.Parse(accountAgeInDays.ToString());
                            }

                            _accountGender = string.Empty;
                            object accountGender;
                            if (accountDataDictionary.TryGetValue("accountGender", out accountGender))
                            {
                                _accountGender = accountGender.ToString();
                            }
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Returns early when the SDK already runs for the sync manager's id. When the id differs,
        /// the active user switches, its cache loads and StartSDK is called. When the ids match but
        /// the SDK has not started, nothing happens here.
        /// </summary>
        private void OnPlayFabSyncManagerInitialized(PlayFabSyncManager manager)
        {
            if (Singleton<DDNA>.Instance.HasStarted && _activeUserId == PlayFabSyncManager.Instance.PlayFabId)
            {
                return;
            }

            if (_activeUserId != PlayFabSyncManager.Instance.PlayFabId)
            {
                _activeUserId = PlayFabSyncManager.Instance.PlayFabId;
                LoadData(_activeUserId);

                string key = Debug.isDebugBuild ? devKey : liveKey;
                Singleton<DDNA>.Instance.StartSDK(key, collectURL, engageURL, PlayFabSyncManager.Instance.PlayFabId);
            }
        }

        /// <summary>
        /// Same rule as OnPlayFabSyncManagerInitialized, but using PlayFabManager's id after login.
        /// </summary>
        private void OnPlayFabLoggedIn(bool isNewlyCreated, Dictionary<string, UserDataRecord> cloudData, uint dataVersion)
        {
            if (Singleton<DDNA>.Instance.HasStarted && _activeUserId == PlayFabManager.Instance.PlayFabId)
            {
                return;
            }

            if (_activeUserId != PlayFabManager.Instance.PlayFabId)
            {
                _activeUserId = PlayFabManager.Instance.PlayFabId;
                LoadData(_activeUserId);

                string key = Debug.isDebugBuild ? devKey : liveKey;
                Singleton<DDNA>.Instance.StartSDK(key, collectURL, engageURL, PlayFabManager.Instance.PlayFabId);
            }
        }

        /// <summary>
        /// Drops the event when no user id is set. Caller parameters go in first, then each enabled
        /// group adds standard fields only when their values are non-empty. Age is added whenever
        /// it is zero or more, so it reads 0 before any cached or checked-in age exists.
        /// </summary>
        public void RecordEvent(string eventName, bool includeVersion, bool includeAccountAge, bool includeCountryAndGender, bool includeLanguageAndLocale, Dictionary<string, object> parameters)
        {
            if (!HasActiveSession)
            {
                return;
            }

            GameEvent gameEvent = new GameEvent(eventName);
            if (parameters != null)
            {
                foreach (var kvp in parameters)
                {
                    gameEvent.AddParam(kvp.Key, kvp.Value);
                }
            }

            if (includeVersion && !string.IsNullOrEmpty(Application.version))
            {
                gameEvent.AddParam("clientVersion", Application.version);
            }

            if (includeAccountAge && _accountAgeInDays >= 0)
            {
                gameEvent.AddParam("accountAgeInDays", _accountAgeInDays);
            }

            if (includeCountryAndGender)
            {
                if (!string.IsNullOrEmpty(_accountGender))
                {
                    gameEvent.AddParam("gender", _accountGender.ToUpper());
                }

                if (!string.IsNullOrEmpty(ClientInfo.CountryCode))
                {
                    gameEvent.AddParam("userCountry", ClientInfo.CountryCode);
                }
            }

            if (includeLanguageAndLocale)
            {
                if (!string.IsNullOrEmpty(ClientInfo.LanguageCode))
                {
                    gameEvent.AddParam("userLanguage", ClientInfo.LanguageCode);
                }

                if (!string.IsNullOrEmpty(ClientInfo.Locale))
                {
                    gameEvent.AddParam("userLocale", ClientInfo.Locale);
                }
            }

            Singleton<DDNA>.Instance.RecordEvent(gameEvent);
        }

        public void RecordUnityTransaction(string transactionName, UnityEngine.Purchasing.Product purchasedProduct, DeltaDNA.Product productsReceived, DeltaDNA.Product productsSpent, Dictionary<string, object> parameters)
        {
            if (!HasActiveSession)
            {
                return;
            }

            // Builds a PURCHASE transaction. The name falls back to the store's localized title
            // when empty, and the store-specific id becomes the product id. Caller parameters come
            // before the standard fields, which match RecordEvent with every group enabled.
            Transaction transaction = new Transaction(string.IsNullOrEmpty(transactionName) ? purchasedProduct.metadata.localizedTitle : transactionName, "PURCHASE", productsReceived, productsSpent);
            transaction.SetProductId(purchasedProduct.definition.storeSpecificId);
            if (parameters != null)
            {
                foreach (var kvp in parameters)
                {
                    transaction.AddParam(kvp.Key, kvp.Value);
                }
            }

            if (ClientInfo.CountryCode != null)
            {
                transaction.AddParam("paymentCountry", ClientInfo.CountryCode);
            }

            // The transactor id is set only in PlayFab mode, where _activeUserId holds the PlayFab
            // id.
            if (usePlayFab)
            {
                transaction.SetTransactorId(_activeUserId);
            }

            if (!string.IsNullOrEmpty(Application.version))
            {
                transaction.AddParam("clientVersion", Application.version);
            }

            if (_accountAgeInDays >= 0)
            {
                transaction.AddParam("accountAgeInDays", _accountAgeInDays);
            }

            if (!string.IsNullOrEmpty(_accountGender))
            {
                transaction.AddParam("gender", _accountGender.ToUpper());
            }

            if (!string.IsNullOrEmpty(ClientInfo.CountryCode))
            {
                transaction.AddParam("userCountry", ClientInfo.CountryCode);
            }

            if (!string.IsNullOrEmpty(ClientInfo.LanguageCode))
            {
                transaction.AddParam("userLanguage", ClientInfo.LanguageCode);
            }

            if (!string.IsNullOrEmpty(ClientInfo.Locale))
            {
                transaction.AddParam("userLocale", ClientInfo.Locale);
            }

            // Receipt details depend on the store set in the shared build configuration.
            switch (_sharedConfiguration.buildConfiguration.storeConfiguration)
            {
                // Google Play receipts are JSON whose Payload field is itself a JSON string. The
                // signature comes from the inner object, and the whole Payload string is sent as
                // the receipt.
                case StoreType.GooglePlay:
                    {
                        if (!string.IsNullOrEmpty(purchasedProduct.receipt))
                        {
                            Dictionary<string, object> receipt = Json.Deserialize(purchasedProduct.receipt) as Dictionary<string, object>;
                            Dictionary<string, object> receiptPayload = Json.Deserialize((string)receipt["Payload"]) as Dictionary<string, object>;

                            transaction.SetServer("GOOGLE");
                            transaction.SetReceiptSignature((string)receiptPayload["signature"]);
                            transaction.SetReceipt((string)receipt["Payload"]);
                        }
                        else
                        {
                            Debug.LogWarning("Purchased Product Receipt is empty. transactionID: " + purchasedProduct.transactionID);
                        }
                    }
                    break;

                // Amazon gets the store's user id from PurchaseManager and the Unity transaction
                // id. The purchase token parameter is sent empty.
                case StoreType.AmazonApps:
                    {
                        transaction.SetServer("AMAZON");
                        transaction.AddParam("amazonUserID", _purchaseManager.AmazonUserId);
                        transaction.SetTransactionId(purchasedProduct.transactionID);
                        transaction.AddParam("amazonPurchaseToken", string.Empty);
                    }
                    break;

                // Other stores send the transaction with no server or receipt fields.
                default:
                    break;
            }

            Singleton<DDNA>.Instance.RecordEvent(transaction);
        }

        /// <summary>
        /// Sends an engagement request with the caller's parameters, but only when a user id is
        /// set.
        /// </summary>
        public void RequestEngagement(string engagementName, Dictionary<string, object> parameters)
        {
            if (!HasActiveSession)
            {
                return;
            }

            Engagement engagement = new Engagement(engagementName);
            if (parameters != null)
            {
                foreach (var kvp in parameters)
                {
                    engagement.AddParam(kvp.Key, kvp.Value);
                }
            }

            Singleton<DDNA>.Instance.RequestEngagement(engagement, (Engagement response) =>
            {
            }, (Exception exception) =>
            {
            });
        }

        /// <summary>
        /// Asks the SDK to upload its queued events now, without the HasActiveSession check the
        /// other public methods use.
        /// </summary>
        public void UploadQueuedEvents()
        {
            DDNA.Instance.Upload();
        }
    }
}
