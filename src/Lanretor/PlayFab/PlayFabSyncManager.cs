using System;
using System.Security;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Lanretor.Util;
using Lanretor.Data;
using Lanretor.Social;

using PlayFabClientModels = PlayFab.ClientModels;

namespace Lanretor.PlayFab
{
	/// <summary>
	/// Keeps one save slot in step with PlayFab. The reachability verifier must sit on the same
	/// object, because Init reads its status before doing anything.
	/// </summary>
	[AddComponentMenu("Lanretor/Managers/PlayFab Sync Manager")]
	[RequireComponent(typeof(InternetReachabilityVerifier))]
	public class PlayFabSyncManager : SingletonBehaviour<PlayFabSyncManager>
	{
		public bool initOnStart = true;
		public float timeOut = 600f;
		public string secretKey = "ChangeMePlease";
		
		InternetReachabilityVerifier _reachability = null;
		PlayFabManager _playFabManager = null;
		FacebookManager _facebookManager = null;
		DataManager _dataManager = null;
		
		public int saveDataSlot = 0;
		
		// Events
		
		bool _isInitialized = false;
		public bool IsInitialized { get { return _isInitialized; } }
		
		public event Action<PlayFabSyncManager> Initialized
		{
			// Removing before adding keeps a handler registered at most once, so subscribing twice
			// never makes it fire twice.
			add { _initialized -= value; _initialized += value; }
			remove { _initialized -= value; }
		}

		public event Action<PlayFabSyncManager> Synced
		{
			add { _synced -= value; _synced += value; }
			remove { _synced -= value; }
		}
		
		public string PlayFabId
		{
			get
			{
				// The slot is assumed to hold PlayFabData. An empty slot yields an empty string,
				// not null.
				PlayFabData data = (PlayFabData)_dataManager.GetSaveData(saveDataSlot);
				if (data != null)
					return data.PlayFabId;
				return string.Empty;
			}
		}

		public string FacebookId
		{
			get
			{
				PlayFabData data = (PlayFabData)_dataManager.GetSaveData(saveDataSlot);
				if (data != null)
					return data.FacebookId;
				return string.Empty;
			}
		}

		Action<PlayFabSyncManager> _initialized;
		Action<PlayFabSyncManager> _synced;
		
		public IPlayFabSyncDelegate Delegate
		{
			get { return _delegate; }
			set { _delegate = value; }
		}

		IPlayFabSyncDelegate _delegate;
		
		
		public bool IsSyncing { get { return _isSyncing; } }

		bool _isSyncing = false;
		
		bool _hasQueuedSync = false;

		bool _isLoggingIn = false;

		Coroutine _timeOutCoroutine = null;
		
		protected override void SingleAwake()
		{
			base.SingleAwake();
			_reachability = GetComponent<InternetReachabilityVerifier>();
						
			if (_facebookManager == null)
				_facebookManager = FacebookManager.Instance;
			
			if (_playFabManager == null)
				_playFabManager = PlayFabManager.Instance;
			
			if (_dataManager == null)
				_dataManager = DataManager.Instance;
			
			// override the script execution orders
			// this will induce a possible frame hitch
			// but that is better than race conditions or blind fail opens
			_facebookManager.initOnAwake = true;
			_playFabManager.logInOnStart = false;
			_dataManager.loadOnStart = false;
		}

		void Start()
		{
			// Optional auto-initialize at game start
			if (initOnStart && !_isInitialized)
				Init();
		}
		
		void NetStatusChanged(InternetReachabilityVerifier.Status newStatus)
		{
			// Wait for net status to be verified (in the connected or disconnected state)
			if (newStatus != InternetReachabilityVerifier.Status.PendingVerification && !_isInitialized)
				Init();
		}
		
		// Manually trigger an request to sync with PlayFab.
		// Note that you need to call SaveAndSync() if you don't want to utilize conflict resolution code.
		public void Init()
		{
			if (_reachability.status == InternetReachabilityVerifier.Status.PendingVerification)
			{
				// If net status is unknown, wait for it to be verified
				// Logging, fetching, or saving user data while offline should be finalized quickly (< 0.001)
				// because these operations fail immediately when there is no internet connection
				_reachability.statusChangedDelegate -= NetStatusChanged;
				// Unsubscribing first leaves a single subscription when Init is called repeatedly
				// while verification is pending.
				_reachability.statusChangedDelegate += NetStatusChanged;
				return;
			}
						
			// Load data. Nothing happens if data has already been loaded.
			_dataManager.LoadData();

			if (IsOnline()) // Online
			{
				// A sync already running is flagged to run again. The timeout below is still
				// restarted.
				if (_isSyncing) // queue another sync
					_hasQueuedSync = true;

				if (_timeOutCoroutine != null)
				{
					StopCoroutine(_timeOutCoroutine);
					_timeOutCoroutine = null;
				}
				// Only one timeout coroutine may exist. After timeOut seconds (600 by default), a
				// login or fetch that never answers still releases _isSyncing.
				_timeOutCoroutine = StartCoroutine(FinalizeSyncOnTimeOut(timeOut));
				_isSyncing = true;
				
				// This stops a second LogIn and a second pair of handler subscriptions while one
				// is outstanding. The flag is cleared on success or failure.
				if (!_isLoggingIn)
				{
					_isLoggingIn = true;
					_playFabManager.LoggedIn += OnPlayFabLoggedIn;
					_playFabManager.FailedToLogIn += OnPlayFabFailedToLogIn;
					_playFabManager.LogIn();
				}
			}
			else // Offline (initialize only, don't sync)
			{
				// Offline start: marked initialized without a login, so later SaveAndSync calls
				// only save locally.
				_isInitialized = true;
				if (_initialized != null)
					_initialized(this);
			}
		}
		
		public void SaveAndSync()
		{
			// Before initialization this call only starts Init. No save happens in this call.
			if (!_isInitialized)
			{
				Init();
				return;
			}

			if (_isSyncing) // queue another sync
			{
				_hasQueuedSync = true;
				return;
			}

			if (_timeOutCoroutine != null)
			{
				StopCoroutine(_timeOutCoroutine);
				_timeOutCoroutine = null;
			}
			_timeOutCoroutine = StartCoroutine(FinalizeSyncOnTimeOut(timeOut));
			_isSyncing = true;
			
			// Get local data reference
			PlayFabData localData = (PlayFabData)_dataManager.GetSaveData(saveDataSlot);
			// Marking unsynced before saving records pending changes in the file. The
			// cloud-version comparison later relies on this flag.
			localData.IsSynced = false;
			
			// Save then sync
			_dataManager.SaveData(saveDataSlot,
				delegate(DataManager m, SaveData savedData, DataFile savedFile, string errorMessage) // Saved
				{
					if (IsOnline()) // Online
					{
						if (_playFabManager.IsLoggedIn)
						{
							_playFabManager.FetchUserData
							(
								localData.DataVersion,
								OnPlayFabFetchedCloudData,
								delegate(PlayFabManager m2, string error)
								{
									FinalizeSync();
								}
							);
						}
						else // Failed to initialize
						{
							// Not logged in yet. The cloud data then arrives through
							// OnPlayFabLoggedIn and follows the same path as a fetch.
							_playFabManager.LoggedIn += OnPlayFabLoggedIn;
							_playFabManager.FailedToLogIn += OnPlayFabFailedToLogIn;
							_playFabManager.LogIn();
						}
					}
					else // Save Only
					{
						FinalizeSync();
					}
				}
			);
		}
		

		#region Callbacks!

		/// <summary>
		/// Ends a sync that got no callback within the duration. It does nothing if the sync
		/// already finished.
		/// </summary>
		IEnumerator FinalizeSyncOnTimeOut(float duration)
		{
			yield return new WaitForSeconds(duration);
			if (_isSyncing)
				FinalizeSync();
		}
		
		/// <summary>
		/// _hasQueuedSync is a single flag, so any number of requests queued during a sync cause
		/// exactly one follow-up sync.
		/// </summary>
		public void FinalizeSync()
		{
			_isSyncing = false;
			if (_hasQueuedSync)
			{
				_hasQueuedSync = false;
				SaveAndSync(); // re-queue sync
			}
		}
		
		/// <summary>
		/// Login returns the cloud data directly, so it reuses the fetch handling.
		/// </summary>
		void OnPlayFabLoggedIn(bool isNewlyCreated, Dictionary<string, PlayFabClientModels.UserDataRecord> cloudData, uint dataVersion)
		{
			OnPlayFabFetchedCloudData(PlayFabManager.Instance, cloudData, dataVersion);
		}
		
		/// <summary>
		/// Chooses among upload, ingest, conflict resolution, or nothing. The choice uses the cloud
		/// contents, the cached PlayFab ID and the data versions.
		/// </summary>
		void OnPlayFabFetchedCloudData(PlayFabManager m, Dictionary<string, PlayFabClientModels.UserDataRecord> cloudData, uint dataVersion)
		{
			if (_playFabManager.IsLoggedIn)
			{
				_isLoggingIn = false;
			}
			
			PlayFabData localData = (PlayFabData)_dataManager.GetSaveData(saveDataSlot);

			if (cloudData == null || cloudData.Count < 1) // User does not exist (create user on PlayFab with local data)
			{
				// Determine if the local user exists or is newly created
				if (string.IsNullOrEmpty(localData.PlayFabId) || localData.PlayFabId == _playFabManager.PlayFabId)
				{
					// If this is a existing PlayFab user the Cloud PlayFab ID is lost, but the local ID should still be open.
					// If this is a newly created user (doesn't exist on cloud) the IDs should match
					if (string.IsNullOrEmpty(localData.PlayFabId))
					{
						localData.PlayFabId = _playFabManager.PlayFabId;
					}
					
					if (localData.FacebookId != _playFabManager.FacebookId)
						localData.FacebookId = _playFabManager.FacebookId;

					SaveAndUploadLocalData(saveDataSlot);
				}
				else if (localData.PlayFabId != _playFabManager.PlayFabId) // Device User cached a previous User who does not exist (logged out and logged in with a non-existing user)
				{
					// A different account with no cloud data: the slot is replaced by fresh data.
					// This keeps the previous user's progress from being uploaded under the new
					// ID.
					_dataManager.CreateData(saveDataSlot,
						delegate(DataManager m2, SaveData newData, DataFile newFile)
						{
							// Cache new PlayFab and FB IDs
							PlayFabData newLocalData = (PlayFabData)newData;
							newLocalData.PlayFabId = _playFabManager.PlayFabId;
							newLocalData.FacebookId = _playFabManager.FacebookId;
							
							SaveAndUploadLocalData(saveDataSlot);
						});
				}
				else
				{
					OnInitializeOrSync();
				}
			}
			else // User did exist (ingest cloud data into local PlayFabData)
			{
				if (string.IsNullOrEmpty(localData.PlayFabId)) // Device User input a PlayFabID
				{
					ResolveConflict(localData, cloudData, dataVersion);
				}
				else if (localData.PlayFabId != _playFabManager.PlayFabId) // Device User cached a previous User (logout and login with existing user)
				{// Cached the previous user's PlayFab ID and the new PlayFab ID from cloud doesn't match local cache
					IngestCloudData(localData, cloudData, dataVersion);
				}
				else if (localData.PlayFabId == _playFabManager.PlayFabId)
				{
					// Cached the previous user's PlayFab ID and the new PlayFab ID from cloud matches local cache
					// Match data versions (local Data is only overwritten if version is newer)
					if (localData.DataVersion < dataVersion) // Local version is older than cloud
					{
						// Sync isn't correct, and we have unsaved changes.
						if (!localData.IsSynced)
						{
							// Try to read secret key from previously fetched data.
							// This key is not saved by the client and is only accessable on the server,
							// so it is being stored in the PlayFab Users' Cloud Data dictionary.
							string oldkey = string.Empty;
							PlayFabClientModels.UserDataRecord cachedCodeData;
							// "Code" is the record UploadLocalData stores alongside the user data.
							if (cloudData.TryGetValue("Code", out cachedCodeData))
								oldkey = cachedCodeData.Value;
							
							// Compute the key that should've been sent to PlayFab to validate this data.
							var localDataDictionary = localData.GetUserData();
							// Metadata is left out here exactly as in UploadLocalData, otherwise
							// the two codes could never match.
							localDataDictionary.Remove("Metadata"); // Remove now outdated metadata
							string formattedDictionary = CryptoHelper.Format(localDataDictionary);
							string newKey = CryptoHelper.Encode(formattedDictionary, secretKey);
							
							if (oldkey.Equals(newKey))
							{
								// The old and newly computed keys match, so this device should've logged in with this account and uploaded the Code to the server.
								// Proceed to ingest cloud data.
								IngestCloudData(localData, cloudData, dataVersion);
							}
							else if (localData.Equals(cloudData))
							{
								// The data is identical enough to get through the minimum version controls
								IngestCloudData(localData, cloudData, dataVersion);
							}
							else
							{
								// We need to resolve the data conflict
								ResolveConflict(localData, cloudData, dataVersion);
							}
						}
						else
						{
							IngestCloudData(localData, cloudData, dataVersion);
						}
					}
					else if (!localData.IsSynced)
					{
						// Local version is not older but has unsaved changes, so local data is
						// pushed up.
						UploadLocalData(localData);
					}
					else
					{
						OnInitializeOrSync();
					}
				}
				else
				{
					OnInitializeOrSync();
				}
			}
		}

		void SaveAndUploadLocalData(int slotNumber)
		{
			_dataManager.SaveData(slotNumber,
				delegate(DataManager m, SaveData savedData, DataFile savedFile, string errorMessage)
				{
					PlayFabData newLocalData = (PlayFabData)savedData;
					
					// Don't need to test if we're logged in, it's checked before beginning a sync
					newLocalData.IsSynced = false;
					UploadLocalData(newLocalData);
				});
		}

		void UploadLocalData(PlayFabData localData)
		{
			// Prepare user data
			var userData = localData.GetUserData();

			// The code that should be sent back to the server is a Base64 encoding of the furmatted dictionary without the code.
			if (userData == null)
				userData = new Dictionary<string, string>();

			var dictCopy = new Dictionary<string, string>(userData); // copy, so we can still use the full dictionary
			dictCopy.Remove("Metadata"); // has to be removed client side or else will mis-match the code on the server
			string formattedDictionary = CryptoHelper.Format(dictCopy);
			string code = CryptoHelper.Encode(formattedDictionary, secretKey);
			// GetUserData must not already contain a "Code" entry, since Dictionary.Add throws on
			// a duplicate key.
			userData.Add("Code", code);

			// Push up data
			_playFabManager.UpdateUserData
			(
				userData,
				localData.GetSaveDataTimestamp().ToString(),
				localData.GetApplicationVersion(),
				localData.GetDataModelVersion(),
				delegate(PlayFabManager m2, uint newDataVersion)
				{
					// Forceibly adjust DataVersion since it is saved as persistent data
					localData.DataVersion = newDataVersion;

					// Mark as synced
					localData.IsSynced = true;
					
					// forcibly save data (at least timestamp modified)
					_dataManager.SaveData(saveDataSlot);

					OnInitializeOrSync();
				},
                delegate (PlayFabManager m2, string error)
                {
                    // A failed upload still ends the sync. IsSynced stays false, so the next sync
                    // tries the upload again.
                    OnInitializeOrSync();
                }
			);
		}
		
		void IngestCloudData(PlayFabData localData, Dictionary<string, PlayFabClientModels.UserDataRecord> cloudData, uint dataVersion)
		{
			localData.IngestUserData(cloudData);
			
			// Save Cloud PlayFabID to local
			// While this SHOULD match if this is valid logic, in an abuse case it might not
			localData.PlayFabId = _playFabManager.PlayFabId;
			localData.FacebookId = _playFabManager.FacebookId;
			
			// Storing the cloud version means the next fetch of the same data is not seen as
			// newer.
			localData.DataVersion = dataVersion;
			
			// Cloud data has been saved to disk, so it's synced
			localData.IsSynced = true;
			
			// Save and sync complete
			_dataManager.SaveData(saveDataSlot);

			OnInitializeOrSync();
		}
		
		void ResolveConflict(PlayFabData localData, Dictionary<string, PlayFabClientModels.UserDataRecord> cloudData, uint dataVersion)
		{
			if (_delegate != null)
			{
				// Instantiate generic cloudData that can still be removed (resolving the conflict by taking remote data)
				PlayFabData temporaryRemoteData = (PlayFabData)_dataManager.CreateSaveData(saveDataSlot);
				temporaryRemoteData.IngestUserData(cloudData);
				
				// Delegate the resolution to someone who is better positioned to solve it
				_delegate.ResolveConflict(localData, temporaryRemoteData,
					delegate(PlayFabSyncResolution resolution)
					{
						// The default resolution is always to use local data
						if (resolution == PlayFabSyncResolution.UseLocalData)
						{
							// reset cloud sync data if necessary
							localData.PlayFabId = _playFabManager.PlayFabId;
							localData.FacebookId = _playFabManager.FacebookId;
                            
                            SaveAndUploadLocalData(saveDataSlot);
						}
						else // User solved the exception by choosing to "UseCloudData"
						{
							IngestCloudData(localData, cloudData, dataVersion);
						}
					});
			}
			else // No delegate (default resolution to use cloud data)
			{
				IngestCloudData(localData, cloudData, dataVersion);
			}
		}
		
		/// <summary>
		/// The first completed pass raises Initialized and later passes raise Synced. Every path
		/// ends the sync here.
		/// </summary>
		void OnInitializeOrSync()
		{
			if (!_isInitialized)
			{
				_isInitialized = true;
				if (_initialized != null)
					_initialized(this);
			}
			else
			{
				if (_synced != null)
					_synced(this);
			}
			
			if (_playFabManager.IsLoggedIn)
			{
				_isLoggingIn = false;
			}

			FinalizeSync();
		}
		
		/// <summary>
		/// A failed login still counts as initialized, so the game can run on local data.
		/// </summary>
		void OnPlayFabFailedToLogIn(PlayFabManager m, string error)
		{
			_isLoggingIn = false;

			// Still initialize if not logged in
			if (!_isInitialized)
			{
				_isInitialized = true;
				if (_initialized != null)
					_initialized(this);
			}

			// If this was a sync, finilalize it
			FinalizeSync();
		}

		#endregion

		public bool IsOnline()
		{
			// Only a verified connection counts as online. Every other status is treated as
			// offline.
			return _reachability.status == InternetReachabilityVerifier.Status.NetVerified;
		}
	}
}
