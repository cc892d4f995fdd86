/*
 * Wraps the PlayFab client API for a Unity game as a singleton component. It logs the player in by
 * Android device id or by Facebook, links the two, and then runs a CheckIn cloud script. Login
 * results pass through private handlers that store the session ticket and ids, validate any store
 * purchases queued while logged out, and then raise LoggedIn followed by CheckIn. Every user data
 * save goes through one overload chain that stamps a Metadata entry and lets only one request run
 * at a time, with the latest extra call queued behind it. Leaderboard, profile name and picture
 * lookups chain several requests and cache names and PNGs under the temporary cache path.
 */
using Lanretor.Config;
using Lanretor.Monetization;
using Lanretor.Network;
using Lanretor.Social;
using Lanretor.Util;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Lanretor.PlayFab
{
	[AddComponentMenu("Lanretor/Managers/PlayFab Manager")]
	public class PlayFabManager : SingletonBehaviour<PlayFabManager>, IPurchaseValidator
	{
		/// <summary>
		/// When true, Start logs in automatically unless the SDK already reports a logged-in
		/// client.
		/// </summary>
		public bool logInOnStart = true;

		private string _titleId;
		private IPlayFabDataSource _dataSource;
		/// <summary>
		/// Set from each successful login result. _facebookId is emptied on device-id login and on
		/// Facebook logout, and is set from the current Facebook access token after a Facebook
		/// login or link.
		/// </summary>
		private string _sessionTicket;
		private string _playFabId;
		private string _facebookId;
		/// <summary>
		/// Backing delegates for the custom events below. Handlers reach them only through the add
		/// accessors, which keep each handler at most once.
		/// </summary>
		private Action<bool, Dictionary<string, UserDataRecord>, uint> _loggedIn;
		private Action<PlayFabManager, string> _failedToLogIn;
		private Action<bool, int> _checkedIn;
		private Action<string> _failedToCheckIn;
		private Action<PlayFabManager, UserAccountInfo> _fetchedAccountInfo;
		private Action<PlayFabManager, Dictionary<string, UserDataRecord>, uint> _fetchedUserData;
		private Action<PlayFabManager, uint> _updatedUserData;
		private Action<PlayFabManager, List<PlayerLeaderboardEntry>> _fetchedLeaderboardScores;
		/// <summary>
		/// Assigned in the inspector or, if left empty, looked up on the same GameObject in
		/// SingleAwake. LogIn and the picture fetches dereference it, so a Facebook manager is
		/// expected to be present.
		/// </summary>
		public FacebookManager facebookManager;
		public PurchaseManager purchaseManager;
		private SharedConfiguration _sharedConfiguration;
		/// <summary>
		/// Purchases that arrived while no PlayFab client was logged in. ValidatePendingPurchases
		/// drains them after a successful login or link.
		/// </summary>
		private List<PendingPurchase> _pendingPurchases;
		/// <summary>
		/// True while one UpdateUserData request is in flight. Further saves go to the single
		/// queued slot instead of being sent.
		/// </summary>
		private bool _isUpdatingUserData;
		private bool _hasQueuedUpdateUserData;
		/// <summary>
		/// Holds only the most recent save requested during an in-flight update; a newer one
		/// overwrites it.
		/// </summary>
		private UpdateUserDataOperation _queuedUpdateUserDataOperation;

		/// <summary>
		/// Optional provider of the save payload and its metadata. When it is null, the Get helpers
		/// fall back to the current UTC time, Application.version, "0", 0 and null.
		/// </summary>
		public IPlayFabDataSource DataSource { get { return _dataSource; } set { _dataSource = value; } }
		public string SessionTicket { get { return _sessionTicket; } }
		public string PlayFabId { get { return _playFabId; } }
		public string FacebookId { get { return _facebookId; } }
		public string DeviceId { get { return SystemInfo.deviceUniqueIdentifier; } }
		public string OperatingSystem { get { return SystemInfo.operatingSystem; } }
		public string DeviceModel { get { return SystemInfo.deviceModel; } }
		/// <summary>
		/// Asks the SDK directly, so it reflects the SDK's session state rather than the stored
		/// _sessionTicket.
		/// </summary>
		public bool IsLoggedIn { get { return PlayFabClientAPI.IsClientLoggedIn(); } }

		/// <summary>
		/// Removing before adding makes a repeated subscription a no-op, so a handler added twice
		/// is still invoked once per raise. Every event below uses the same pattern.
		/// </summary>
		public event Action<bool, Dictionary<string, UserDataRecord>, uint> LoggedIn
		{
			add
			{
				_loggedIn -= value;
				_loggedIn += value;
			}

			remove
			{
				_loggedIn -= value;
			}
		}

		public event Action<PlayFabManager, string> FailedToLogIn
		{
			add
			{
				_failedToLogIn -= value;
				_failedToLogIn += value;
			}

			remove
			{
				_failedToLogIn -= value;
			}
		}

		public event Action<bool, int> CheckedIn
		{
			add
			{
				_checkedIn -= value;
				_checkedIn += value;
			}

			remove
			{
				_checkedIn -= value;
			}
		}

		public event Action<string> FailedToCheckIn
		{
			add
			{
				_failedToCheckIn -= value;
				_failedToCheckIn += value;
			}

			remove
			{
				_failedToCheckIn -= value;
			}
		}

		public event Action<PlayFabManager, UserAccountInfo> FetchedAccountInfo
		{
			add
			{
				_fetchedAccountInfo -= value;
				_fetchedAccountInfo += value;
			}

			remove
			{
				_fetchedAccountInfo -= value;
			}
		}

		public event Action<PlayFabManager, Dictionary<string, UserDataRecord>, uint> FetchedUserData
		{
			add
			{
				_fetchedUserData -= value;
				_fetchedUserData += value;
			}

			remove
			{
				_fetchedUserData -= value;
			}
		}

		public event Action<PlayFabManager, uint> UpdatedUserData
		{
			add
			{
				_updatedUserData -= value;
				_updatedUserData += value;
			}

			remove
			{
				_updatedUserData -= value;
			}
		}

		public event Action<PlayFabManager, List<PlayerLeaderboardEntry>> FetchedLeaderboardScores
		{
			add
			{
				_fetchedLeaderboardScores -= value;
				_fetchedLeaderboardScores += value;
			}

			remove
			{
				_fetchedLeaderboardScores -= value;
			}
		}

		private event Action<Product, ValidationResult> _validatedPurchase;

		public bool IsUpdatingUserData { get { return _isUpdatingUserData; } }

		/// <summary>
		/// Caches the title id from PlayFabSettings, creates the pending purchase list, and
		/// resolves the Facebook and purchase managers, falling back to components on the same
		/// GameObject. Subscribing to Facebook login and logout here is what later links a Facebook
		/// login to the current PlayFab account.
		/// </summary>
		protected override void SingleAwake()
		{
			base.SingleAwake();

			_titleId = PlayFabSettings.TitleId;
			_pendingPurchases = new List<PendingPurchase>();

			if (this.facebookManager == null)
			{
				facebookManager = GetComponent<FacebookManager>();
			}

			if (facebookManager != null)
			{
				facebookManager.LoggedInWithReadPermissions += OnFacebookLogIn;
				facebookManager.LoggedOut += OnFacebookLogOut;
			}

			if (this.purchaseManager == null)
			{
				purchaseManager = GetComponent<PurchaseManager>();
			}

			if (_sharedConfiguration == null)
			{
				_sharedConfiguration = SharedConfiguration.Instance;
			}
		}
		
		private void Start()
		{
			if (!IsLoggedIn && logInOnStart)
			{
				LogIn();
			}
		}

		/// <summary>
		/// Re-enters LogIn once Facebook finishes initializing. By then FB.IsInitialized is true,
		/// so the call takes the Facebook or device-id branch, with getUserData left at its default
		/// of true.
		/// </summary>
		private void OnFacebookInitialize(FacebookManager manager)
		{
			if (!IsLoggedIn)
			{
				LogIn();
			}
		}

		/// <summary>
		/// Picks a login route from Facebook's state. If Facebook is not initialized, login waits
		/// until it is. A Facebook session logs in with Facebook, and anything else logs in with
		/// the device id.
		/// </summary>
		public void LogIn(bool getUserData = true)
		{
			if (!Facebook.Unity.FB.IsInitialized)
			{
				// The handler is attached before Init is called so that the Initialized raise from
				// this initialization is not missed.
				facebookManager.Initialized += OnFacebookInitialize;

				// When the Facebook manager initializes on its own, this waits for that
				// initialization instead of starting a second one.
				if (!facebookManager.initOnAwake)
				{
					facebookManager.Init();
				}
			}
			else if (Facebook.Unity.FB.IsLoggedIn)
			{
				LogInWithFacebookAccount(getUserData);
			}
			else
			{
				LogInWithDeviceId(getUserData);
			}
		}

		/// <summary>
		/// Logs in with the Android device identifier and CreateAccount set, so the first run on a
		/// device creates a new PlayFab account instead of failing.
		/// </summary>
		public void LogInWithDeviceId(bool getUserData = true)
		{
			LoginWithAndroidDeviceIDRequest request = new LoginWithAndroidDeviceIDRequest();
			request.TitleId = _titleId;
			request.AndroidDeviceId = DeviceId;
			request.OS = OperatingSystem;
			request.AndroidDevice = DeviceModel;
			request.CreateAccount = true;

			// Only when requested does the login response carry the player's user data, which
			// OnLogInWithDeviceId forwards to LoggedIn.
			if (getUserData)
			{
				request.InfoRequestParameters = new GetPlayerCombinedInfoRequestParams();
				request.InfoRequestParameters.GetUserData = getUserData;
			}

			PlayFabClientAPI.LoginWithAndroidDeviceID(request, OnLogInWithDeviceId, OnLogInWithDeviceIdFailed);
		}

		/// <summary>
		/// Runs after the player grants read permissions through the Facebook manager. The Facebook
		/// account is linked to the current PlayFab player, or logged into if it already belongs to
		/// a PlayFab account.
		/// </summary>
		private void OnFacebookLogIn(FacebookManager facebookManager, Facebook.Unity.IResult result)
		{
			if (Facebook.Unity.FB.IsLoggedIn)
			{
				LinkOrLogInWithFacebookAccount();
			}
		}

		/// <summary>
		/// Drops the stored Facebook id and logs in again by device id once Facebook reports no
		/// session.
		/// </summary>
		private void OnFacebookLogOut(FacebookManager fFacebookManager)
		{
			if (!Facebook.Unity.FB.IsLoggedIn)
			{
				_facebookId = string.Empty;
				LogInWithDeviceId();
			}
		}

		/// <summary>
		/// Sends the current Facebook access token to link it to the logged-in PlayFab account. A
		/// conflict is resolved in OnLinkFacebookAccountFailed by logging in with Facebook instead.
		/// </summary>
		public void LinkOrLogInWithFacebookAccount()
		{
			LinkFacebookAccountRequest request = new LinkFacebookAccountRequest();
			request.AccessToken = Facebook.Unity.AccessToken.CurrentAccessToken.TokenString;
			PlayFabClientAPI.LinkFacebookAccount(request, OnLinkFacebookAccount, OnLinkFacebookAccountFailed);
		}

		/// <summary>
		/// After a successful link, the Android device id is unlinked, so this device no longer
		/// signs in to this account by device id alone; both results of that unlink are ignored.
		/// LoggedIn is then raised with no user data and a version of 0, and CheckIn follows from
		/// OnLoggedIn.
		/// </summary>
		private void OnLinkFacebookAccount(LinkFacebookAccountResult result)
		{
			UnlinkAndroidDeviceIDRequest request = new UnlinkAndroidDeviceIDRequest();
			request.AndroidDeviceId = DeviceId;
			PlayFabClientAPI.UnlinkAndroidDeviceID(request, OnUnlinkDeviceId, OnUnlinkDeviceIdFailed);
			_facebookId = Facebook.Unity.AccessToken.CurrentAccessToken.UserId;
			ValidatePendingPurchases();
			OnLoggedIn(false, null, 0);
		}

		private void OnUnlinkDeviceId(global::PlayFab.SharedModels.PlayFabResultCommon result)
		{
		}

		private void OnUnlinkDeviceIdFailed(PlayFabError error)
		{
		}

		/// <summary>
		/// Both codes mean the Facebook account is already tied to a PlayFab account, so the player
		/// logs in to that account directly. Any other error is reported through FailedToLogIn.
		/// </summary>
		private void OnLinkFacebookAccountFailed(PlayFabError error)
		{
			if (error.Error == PlayFabErrorCode.LinkedAccountAlreadyClaimed)
			{
				LogInWithFacebookAccount();
			}
			else if (error.Error == PlayFabErrorCode.AccountAlreadyLinked)
			{
				LogInWithFacebookAccount();
			}
			else if (_failedToLogIn != null)
			{
				_failedToLogIn(this, error.ErrorMessage);
			}
		}

		/// <summary>
		/// CreateAccount is false, so an unknown Facebook account fails with AccountNotFound, which
		/// OnLogInWithFacebookAccountFailed turns into a device-id login.
		/// </summary>
		private void LogInWithFacebookAccount(bool getUserData = true)
		{
			LoginWithFacebookRequest request = new LoginWithFacebookRequest();
			request.TitleId = _titleId;
			request.AccessToken = Facebook.Unity.AccessToken.CurrentAccessToken.TokenString;
			request.CreateAccount = false;

			if (getUserData)
			{
				request.InfoRequestParameters = new GetPlayerCombinedInfoRequestParams();
				request.InfoRequestParameters.GetUserData = getUserData;
			}

			PlayFabClientAPI.LoginWithFacebook(request, OnLogInWithFacebookAccount, OnLogInWithFacebookAccountFailed);
		}

		/// <summary>
		/// When a Facebook session already exists, the device login is only a first step. Linking
		/// or Facebook login follows, and that path validates purchases and raises LoggedIn, so
		/// neither happens here.
		/// </summary>
		private void OnLogInWithDeviceId(LoginResult result)
		{
			_sessionTicket = result.SessionTicket;
			_playFabId = result.PlayFabId;
			_facebookId = string.Empty;

			if (Facebook.Unity.FB.IsLoggedIn)
			{
				LinkOrLogInWithFacebookAccount();
			}
			else
			{
				// Purchases queued while logged out are validated before LoggedIn fires.
				// IsLoggedIn is now true, so they are sent instead of being queued again.
				ValidatePendingPurchases();

				// Without user data in the payload, for example when getUserData was false,
				// listeners get false, null and 0. They must handle a null dictionary, and the
				// NewlyCreated flag is not reported.
				if (result.InfoResultPayload != null && result.InfoResultPayload.UserData != null)
				{
					OnLoggedIn(result.NewlyCreated, result.InfoResultPayload.UserData, result.InfoResultPayload.UserDataVersion);
				}
				else
				{
					OnLoggedIn(false, null, 0);
				}
			}
		}

		private void OnLogInWithDeviceIdFailed(PlayFabError error)
		{
			if (_failedToLogIn != null) { _failedToLogIn(this, error.ErrorMessage); }
		}

		private void OnLogInWithFacebookAccount(LoginResult result)
		{
			_sessionTicket = result.SessionTicket;
			_playFabId = result.PlayFabId;
			_facebookId = Facebook.Unity.AccessToken.CurrentAccessToken.UserId;

			ValidatePendingPurchases();

			if (result.InfoResultPayload != null && result.InfoResultPayload.UserData != null)
			{
				OnLoggedIn(result.NewlyCreated, result.InfoResultPayload.UserData, result.InfoResultPayload.UserDataVersion);
			}
			else
			{
				OnLoggedIn(false, null, 0);
			}
		}

		/// <summary>
		/// Only AccountNotFound has a follow-up: a device-id login, which creates the device
		/// account if none exists.
		/// </summary>
		private void OnLogInWithFacebookAccountFailed(PlayFabError error)
		{
			if (error.Error == PlayFabErrorCode.AccountNotFound)
			{
				LogInWithDeviceId();
			}
		}

		/// <summary>
		/// Every successful login path ends here. Listeners hear LoggedIn first, then CheckIn runs
		/// with no callbacks, so its outcome reaches only the CheckedIn and FailedToCheckIn events.
		/// </summary>
		private void OnLoggedIn(bool isNewAccount, Dictionary<string, UserDataRecord> data, uint dataVersion)
		{
			if (_loggedIn != null) { _loggedIn(isNewAccount, data, dataVersion); }

			CheckIn(null, null);
		}

		/// <summary>
		/// Attaches a service name and user id pair to the logged-in account; the success and
		/// failure handlers do nothing.
		/// </summary>
		private void AddGenericID(string serviceName, string userId)
		{
			GenericServiceId genericServiceID = new GenericServiceId();
			genericServiceID.ServiceName = serviceName;
			genericServiceID.UserId = userId;

			AddGenericIDRequest request = new AddGenericIDRequest();
			request.GenericId = genericServiceID;
			PlayFabClientAPI.AddGenericID(request, OnAddGenericId, OnAddGenericIdError);
		}

		private void OnAddGenericId(AddGenericIDResult result)
		{
		}

		private void OnAddGenericIdError(PlayFabError error)
		{
		}

		/// <summary>
		/// The FetchedAccountInfo event fires before the per-call callback. Errors go only to the
		/// callback, never to an event.
		/// </summary>
		public void FetchAccountInfo(string playFabId, Action<PlayFabManager, UserAccountInfo> resultCallback = null, Action<PlayFabManager, string> errorCallback = null)
		{
			GetAccountInfoRequest request = new GetAccountInfoRequest();
			request.PlayFabId = playFabId;

			PlayFabClientAPI.GetAccountInfo(request,
				(result) => {
					if (_fetchedAccountInfo != null) { _fetchedAccountInfo(this, result.AccountInfo); }
					if (resultCallback != null) { resultCallback(this, result.AccountInfo); }
				},
				(error) => {
					if (errorCallback != null) { errorCallback(this, error.ErrorMessage); }
				}
			);
		}

		/// <summary>
		/// Runs the cloud script function named CheckIn with the app version as its only parameter
		/// and PlayStream event generation on.
		/// </summary>
		public void CheckIn(Action<bool> resultCallback, Action<string> errorCallback)
		{
			ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest();
			request.FunctionName = "CheckIn";
			request.GeneratePlayStreamEvent = true;

			Dictionary<string, string> requestParameter = new Dictionary<string, string>();
			requestParameter.Add("version", Application.version);
			request.FunctionParameter = requestParameter;

			PlayFabClientAPI.ExecuteCloudScript(request,
				(result) =>
				{
					// A script-side failure arrives as a successful API call with result.Error
					// set, so it is handled apart from the transport error lambda below. Both
					// paths report through the callback first, then the event.
					if (result.Error != null)
					{
						string error = "Failed to check in: [" + result.Error + "] " + result.Error.Message;

						if (errorCallback != null)
						{
							errorCallback(error);
						}

						if (_failedToCheckIn != null)
						{
							_failedToCheckIn(error);
						}
					}
					else
					{
						// The function result is cast to the SDK's JsonObject, and isFirstTime
						// must be readable from it for the check-in to count as a success.
						JsonObject jsonObject = (JsonObject)result.FunctionResult;
						bool firstTime;
						int daysSinceFirstCheckIn = 0;

						// If isFirstTime is readable but daysSinceFirstCheckIn is absent, the
						// event still fires with 0 days. int.Parse turns a value such as "3" into
						// 3 and throws on a value that is not an integer string.
						if (Facebook.Unity.Utilities.TryGetValue(jsonObject, "isFirstTime", out firstTime))
						{
							if (jsonObject.ContainsKey("daysSinceFirstCheckIn"))
							{
								daysSinceFirstCheckIn = int.Parse(jsonObject["daysSinceFirstCheckIn"].ToString());
							}

							// The per-call callback gets only the first-time flag; the day count
							// reaches listeners through CheckedIn alone.
							if (resultCallback != null)
							{
								resultCallback(firstTime);
							}

							if (_checkedIn != null)
							{
								_checkedIn(firstTime, daysSinceFirstCheckIn);
							}
						}
						else
						{
							string error = "Failed to determine if first time check in or not";

							if (errorCallback != null)
							{
								errorCallback(error);
							}

							if (_failedToCheckIn != null)
							{
								_failedToCheckIn(error);
							}
						}
					}
				},
				(error) =>
				{
					string errorStr = "Failed to check in: [" + error.Error + "] " + error.ErrorMessage;

					if (errorCallback != null)
					{
						errorCallback(errorStr);
					}

					if (_failedToCheckIn != null)
					{
						_failedToCheckIn(errorStr);
					}
				}
			);
		}

		/// <summary>
		/// Uses the data source's version as the baseline, or 0 when there is no data source, which
		/// sends no version condition.
		/// </summary>
		public void FetchUserData(Action<PlayFabManager, Dictionary<string, UserDataRecord>, uint> resultCallback = null, Action<PlayFabManager, string> errorCallback = null)
		{
			FetchUserData(GetDataVersion(), resultCallback, errorCallback);
		}

		/// <summary>
		/// With a version above 0, the request asks only for data changed since that version; at 0,
		/// no condition is set. As in FetchAccountInfo, the event fires before the callback.
		/// </summary>
		public void FetchUserData(uint dataVersion = 0, Action<PlayFabManager, Dictionary<string, UserDataRecord>, uint> resultCallback = null, Action<PlayFabManager, string> errorCallback = null)
		{
			GetUserDataRequest request = new GetUserDataRequest();
			request.PlayFabId = PlayFabId;

			if (dataVersion > 0)
			{
				request.IfChangedFromDataVersion = dataVersion;
			}

			PlayFabClientAPI.GetUserData(request,
				(result) =>
				{
					if (_fetchedUserData != null) { _fetchedUserData(this, result.Data, result.DataVersion); }
					if (resultCallback != null) { resultCallback(this, result.Data, result.DataVersion); }
				},
				(error) =>
				{
					if (errorCallback != null) { errorCallback(this, error.ErrorMessage); }
				}
			);
		}

		/// <summary>
		/// Without a data source nothing is sent, and only the error callback hears of it.
		/// </summary>
		public void UpdateUserData(Action<PlayFabManager, uint> resultCallback = null, Action<PlayFabManager, string> errorCallback = null)
		{
			if (_dataSource == null)
			{
				if (errorCallback != null) { errorCallback(this, "No data source found"); }

				return;
			}

			UpdateUserData(GetUserData(), resultCallback, errorCallback);
		}

		/// <summary>
		/// Metadata values come from the data source or from the fallbacks in the Get helpers
		/// below. Convert.ToString formats the timestamp with the current culture.
		/// </summary>
		public void UpdateUserData(Dictionary<string, string> userData, Action<PlayFabManager, uint> resultCallback = null, Action<PlayFabManager, string> errorCallback = null)
		{
			UpdateUserData(userData, Convert.ToString(GetSaveDataTimestamp()), GetApplicationVersion(), GetDataModelVersion(), resultCallback, errorCallback);
		}

		/// <summary>
		/// Replays a queued save. Its userData already holds Metadata, so the stamp from the
		/// original call is kept.
		/// </summary>
		public void UpdateUserData(UpdateUserDataOperation operation)
		{
			UpdateUserData(operation.userData, operation.resultCallback, operation.errorCallback);
		}

		/// <summary>
		/// The queued flag is cleared before resending. When this runs from a completion handler,
		/// _isUpdatingUserData is already false, so the replay is sent instead of being queued
		/// again.
		/// </summary>
		private void UpdateQueuedUserDataIfExists()
		{
			if (_hasQueuedUpdateUserData && _queuedUpdateUserDataOperation.isEmpty == false)
			{
				_hasQueuedUpdateUserData = false;
				UpdateUserData(_queuedUpdateUserDataOperation);
				_queuedUpdateUserDataOperation.Clear();
			}
		}

		/// <summary>
		/// A null dictionary from PlayFabData is replaced by an empty one, so a Metadata entry can
		/// still be added and sent.
		/// </summary>
		public void UpdateUserData(PlayFabData playFabData, Action<PlayFabManager, uint> resultCallback = null, Action<PlayFabManager, string> errorCallback = null)
		{
			Dictionary<string, string> userData = playFabData.GetUserData();

			if (userData == null)
			{
				userData = new Dictionary<string, string>();
			}

			UpdateUserData(userData, playFabData.GetSaveDataTimestamp().ToString(), playFabData.GetApplicationVersion(), playFabData.GetDataModelVersion(), resultCallback, errorCallback);
		}

		/// <summary>
		/// Every save funnels here, and the caller's dictionary is modified in place. Unless the
		/// key already exists, a Metadata entry is added holding Timestamp, AppVersion and
		/// DataModelVersion serialized as JSON; an existing Metadata value is sent unchanged.
		/// </summary>
		public void UpdateUserData(Dictionary<string, string> userData, string timeStamp, string appVersion, string dataModelVersion, Action<PlayFabManager, uint> resultCallback = null, Action<PlayFabManager, string> errorCallback = null)
		{
			if (userData.ContainsKey("Metadata") == false)
			{
				Dictionary<string, string> metaData = new Dictionary<string, string>();
				metaData.Add("Timestamp", timeStamp);
				metaData.Add("AppVersion", appVersion);
				metaData.Add("DataModelVersion", dataModelVersion);

				userData.Add("Metadata", MiniJSON.Json.Serialize(metaData));
			}

			// Only one request runs at a time, and a call made meanwhile is stored in the single
			// queue slot. If three saves arrive while one is in flight, only the third is sent
			// afterwards, and the callbacks passed with the first two are not invoked.
			if (_isUpdatingUserData)
			{
				_queuedUpdateUserDataOperation = new UpdateUserDataOperation(userData, resultCallback, errorCallback);
				_hasQueuedUpdateUserData = true;

				return;
			}

			_isUpdatingUserData = true;
			UpdateUserDataRequest request = new UpdateUserDataRequest();
			request.Data = userData;

			PlayFabClientAPI.UpdateUserData(request,
				(result) =>
				{
					// The flag is cleared before listeners run, so a save started from an
					// UpdatedUserData handler or callback is sent at once. The queued save is then
					// sent, or queued again behind that new request.
					_isUpdatingUserData = false;

					if (_updatedUserData != null) { _updatedUserData(this, result.DataVersion); }

					if (resultCallback != null) { resultCallback(this, result.DataVersion); }

					UpdateQueuedUserDataIfExists();
				},
				(error) =>
				{
					// A failure also releases the flag and sends any queued save. No event is
					// raised for a failed save.
					_isUpdatingUserData = false;

					if (errorCallback != null) { errorCallback(this, error.ErrorMessage); }

					UpdateQueuedUserDataIfExists();
				}
			);
		}

		/// <summary>
		/// Falls back to the current time in UTC when there is no data source.
		/// </summary>
		private DateTime GetSaveDataTimestamp()
		{
			return _dataSource != null ? _dataSource.GetSaveDataTimestamp() : DateTime.Now.ToUniversalTime();
		}

		private string GetApplicationVersion()
		{
			return _dataSource != null ? _dataSource.GetApplicationVersion() : Application.version;
		}

		private string GetDataModelVersion()
		{
			return _dataSource != null ? _dataSource.GetDataModelVersion() : "0";
		}

		private uint GetDataVersion()
		{
			return _dataSource != null ? _dataSource.GetDataVersion() : 0;
		}

		private Dictionary<string, string> GetUserData()
		{
			return _dataSource != null ? _dataSource.GetUserData() : null;
		}

		/// <summary>
		/// Returns the logged-in player's friends with no event raised. FetchProfileName, the
		/// picture fetches and the Facebook score fetch use this list to map a PlayFab id to
		/// Facebook info.
		/// </summary>
		public void FetchFriendsList(Action<PlayFabManager, List<FriendInfo>> resultCallback = null, Action<PlayFabManager, string> errorCallback = null)
		{
			GetFriendsListRequest request = new GetFriendsListRequest();

			PlayFabClientAPI.GetFriendsList(request,
				(result) =>
				{
					if (resultCallback != null) { resultCallback(this, result.Friends); }
				},
				(error) =>
				{
					if (errorCallback != null) { errorCallback(this, error.ErrorMessage); }
				}
			);
		}

		/// <summary>
		/// Friends-only boards include Facebook friends. Results and errors go only to the
		/// callbacks.
		/// </summary>
		public void FetchLeaderboardScores(string name, bool friendsOnly = false, int startPosition = 0, int maxResults = 10, Action<PlayFabManager, List<PlayerLeaderboardEntry>> resultCallback = null, Action<PlayFabManager, string> errorCallback = null)
		{
			if (friendsOnly)
			{
				GetFriendLeaderboardRequest request = new GetFriendLeaderboardRequest()
				{
					StatisticName = name,
					StartPosition = startPosition,
					MaxResultsCount = maxResults,
					IncludeFacebookFriends = true
				};

				PlayFabClientAPI.GetFriendLeaderboard(request,
					(result) =>
					{
						if (resultCallback != null)
						{
							resultCallback(this, result.Leaderboard);
						}
					},
					(error) =>
					{
						if (errorCallback != null)
						{
							errorCallback(this, error.ErrorMessage);
						}
					}
				);
			}
			else
			{
				GetLeaderboardRequest request = new GetLeaderboardRequest()
				{
					StatisticName = name,
					StartPosition = startPosition,
					MaxResultsCount = maxResults
				};

				PlayFabClientAPI.GetLeaderboard(request,
					(result) =>
					{
						if (resultCallback != null)
						{
							resultCallback(this, result.Leaderboard);
						}
					},
					(error) =>
					{
						if (errorCallback != null)
						{
							errorCallback(this, error.ErrorMessage);
						}
					}
				);
			}
		}

		/// <summary>
		/// Both variants center on the stored PlayFabId, so they need a completed login.
		/// </summary>
		public void FetchLeaderboardScoresAroundPlayer(string name, bool friendsOnly = false, int maxResults = 2, Action<PlayFabManager, List<PlayerLeaderboardEntry>> resultCallback = null, Action<PlayFabManager, string> errorCallback = null)
		{
			if (friendsOnly)
			{
				GetFriendLeaderboardAroundPlayerRequest request = new GetFriendLeaderboardAroundPlayerRequest()
				{
					StatisticName = name,
					PlayFabId = PlayFabId,
					MaxResultsCount = maxResults
				};

				PlayFabClientAPI.GetFriendLeaderboardAroundPlayer(request,
					(result) =>
					{
						if (resultCallback != null)
						{
							resultCallback(this, result.Leaderboard);
						}
					},
					(error) =>
					{
						if (errorCallback != null)
						{
							errorCallback(this, error.ErrorMessage);
						}
					}
				);
			}
			else
			{
				GetLeaderboardAroundPlayerRequest request = new GetLeaderboardAroundPlayerRequest()
				{
					StatisticName = name,
					PlayFabId = PlayFabId,
					MaxResultsCount = maxResults
				};

				PlayFabClientAPI.GetLeaderboardAroundPlayer(request,
					(result) =>
					{
						if (resultCallback != null)
						{
							resultCallback(this, result.Leaderboard);
						}
					},
					(error) =>
					{
						if (errorCallback != null)
						{
							errorCallback(this, error.ErrorMessage);
						}
					}
				);
			}
		}

		/// <summary>
		/// Sends one statistic update carrying score.Value for the named statistic.
		/// </summary>
		public void SubmitLeaderboardScore(string name, EncryptedInt score, Action<PlayFabManager> resultCallback = null, Action<PlayFabManager, string> errorCallback = null)
		{
			StatisticUpdate statisticUpdate = new StatisticUpdate();
			statisticUpdate.StatisticName = name;
			statisticUpdate.Value = score.Value;

			UpdatePlayerStatisticsRequest request = new UpdatePlayerStatisticsRequest()
			{
				Statistics = new List<StatisticUpdate>() { statisticUpdate }
			};

			PlayFabClientAPI.UpdatePlayerStatistics(request,
				(result) => {
					if (resultCallback != null) { resultCallback(this); }
				},
				(error) => {
					if (errorCallback != null) { errorCallback(this, error.ErrorMessage); }
				});
		}

		/// <summary>
		/// Builds a top-100 view that also shows the player. The top 100 is fetched first, and if
		/// the player is in it, that list is returned as is. Otherwise 5 entries around the player
		/// are fetched and appended, but only when the player's own entry there has a position and
		/// value above 0. Example: a player ranked outside the top 100 gets 100 plus 5 entries,
		/// while a player with no score gets only the top list.
		/// </summary>
		public void FetchLeaderboardFeaturedScores100(string name, bool friendsOnly = false, Action<PlayFabManager, List<PlayerLeaderboardEntry>> resultCallback = null, Action<PlayFabManager, string> errorCallback = null)
		{
			FetchLeaderboardScores(name, friendsOnly, 0, 100,
			(p1, topLeaderboard) =>
			{
				int currentPosition = -1;

				foreach (PlayerLeaderboardEntry entry in topLeaderboard)
				{
					if (entry.PlayFabId == PlayFabId)
					{
						currentPosition = entry.Position;
						break;
					}
				}

				if (currentPosition < 0)
				{
					FetchLeaderboardScoresAroundPlayer(name, friendsOnly, 5,
					(p2, aroundLeaderboard) =>
					{
						bool foundScore = false;

						foreach (PlayerLeaderboardEntry entry in aroundLeaderboard)
						{
							if (entry.PlayFabId == PlayFabId && entry.Position > 0 && entry.StatValue > 0)
							{
								foundScore = true;
								break;
							}
						}

						if (foundScore)
						{
							List<PlayerLeaderboardEntry> mergedLeaderboard = new List<PlayerLeaderboardEntry>();

							int count = 0;

							foreach (PlayerLeaderboardEntry entry in topLeaderboard)
							{
								mergedLeaderboard.Add(entry);
								count++;

								// Caps the copied top part at 100 entries before the around-player
								// block is appended.
								if (count >= 100)
								{
									break;
								}
							}

							mergedLeaderboard.AddRange(aroundLeaderboard);

							if (resultCallback != null) { resultCallback(this, mergedLeaderboard); }
						}
						else
						{
							if (resultCallback != null) { resultCallback(this, topLeaderboard); }
						}
					}, errorCallback);
				}
				else
				{
					if (resultCallback != null) { resultCallback(this, topLeaderboard); }
				}
			}, errorCallback);
		}

		/// <summary>
		/// Same flow as FetchLeaderboardFeaturedScores100 at a smaller size: top 6, then 3 around
		/// the player. When the player is outside the top 6 and has a score, only the first 3 top
		/// entries are kept, so 3 top plus 3 around gives 6 entries, the size of the plain top
		/// list.
		/// </summary>
		public void FetchLeaderboardFeaturedScores(string name, bool friendsOnly = false, Action<PlayFabManager, List<PlayerLeaderboardEntry>> resultCallback = null, Action<PlayFabManager, string> errorCallback = null)
		{
			FetchLeaderboardScores(name, friendsOnly, 0, 6,
			(p1, topLeaderboard) =>
			{
				int currentPosition = -1;

				foreach (PlayerLeaderboardEntry entry in topLeaderboard)
				{
					if (entry.PlayFabId == PlayFabId)
					{
						currentPosition = entry.Position;
						break;
					}
				}

				if (currentPosition < 0)
				{
					FetchLeaderboardScoresAroundPlayer(name, friendsOnly, 3,
					(p2, aroundLeaderboard) =>
					{
						bool foundScore = false;

						foreach (PlayerLeaderboardEntry entry in aroundLeaderboard)
						{
							if (entry.PlayFabId == PlayFabId && entry.Position > 0 && entry.StatValue > 0)
							{
								foundScore = true;
								break;
							}
						}

						if (foundScore)
						{
							List<PlayerLeaderboardEntry> mergedLeaderboard = new List<PlayerLeaderboardEntry>();

							int count = 0;

							foreach (PlayerLeaderboardEntry entry in topLeaderboard)
							{
								mergedLeaderboard.Add(entry);
								count++;

								if (count >= 3)
								{
									break;
								}
							}

							mergedLeaderboard.AddRange(aroundLeaderboard);

							if (resultCallback != null) { resultCallback(this, mergedLeaderboard); }
						}
						else
						{
							if (resultCallback != null) { resultCallback(this, topLeaderboard); }
						}
					}, errorCallback);
				}
				else
				{
					if (resultCallback != null) { resultCallback(this, topLeaderboard); }
				}
			}, errorCallback);
		}

		/// <summary>
		/// Chains three requests: featured friend scores, then the player's own profile name, then
		/// the friends list, and builds one PlayFabFacebookScore per entry. The result callback is
		/// reached only if FetchProfileName reports a name, and an error from any of the three goes
		/// to errorCallback.
		/// </summary>
		public void FetchLeaderboardFeaturedFacebookScores(string name, Action<PlayFabManager, List<PlayFabFacebookScore>> resultCallback, Action<PlayFabManager, string> errorCallback)
		{
			string nameDirectoryPath = Application.temporaryCachePath + "/ProfileNames";

			//Create file naming directory if it doesn't exist
			if (!Directory.Exists(nameDirectoryPath))
			{
				Directory.CreateDirectory(nameDirectoryPath);
			}

			FetchLeaderboardFeaturedScores(name, true,
				(m1, entries) =>
				{
					FetchProfileName(PlayFabId,
					(m2, playerName) =>
					{
						FetchFriendsList(
							(m3, friends) =>
							{
								List<PlayFabFacebookScore> socialScores = new List<PlayFabFacebookScore>();

								foreach (PlayerLeaderboardEntry entry in entries)
								{
									string entryFilePath = nameDirectoryPath + "/" + entry.PlayFabId + ".txt";

									PlayFabFacebookScore newSocialScore = new PlayFabFacebookScore(entry);
									socialScores.Add(newSocialScore);

									// The player's own entry takes the name from FetchProfileName
									// and the stored Facebook id. Other entries are matched
									// against the friends list by PlayFab id, and those with no
									// match or no Facebook info keep only what the constructor
									// set.
									if (entry.PlayFabId == PlayFabId)
									{
										newSocialScore.fullName = playerName;
										newSocialScore.facebookId = FacebookId;
									}
									else
									{
										foreach (FriendInfo friend in friends)
										{
											if (entry.PlayFabId == friend.FriendPlayFabId)
											{
												if (friend.FacebookInfo != null)
												{
													newSocialScore.facebookId = friend.FacebookInfo.FacebookId;
													newSocialScore.fullName = friend.FacebookInfo.FullName;

													//Save a file for the friend's profile name so it doesn't have to be fetched again
													File.WriteAllText(entryFilePath, newSocialScore.fullName);
												}

												break;
											}
										}
									}
								}

								if (resultCallback != null) { resultCallback(this, socialScores); }
							},
							errorCallback
						);
					}, errorCallback);
				}, errorCallback
			);
		}

		/// <summary>
		/// Resolves a display name from a per-id text file under the temporary cache path, or else
		/// from PlayFab account or friend Facebook info, writing the cache file on success.
		/// </summary>
		public void FetchProfileName(string playFabId, Action<PlayFabManager, string> resultCallback = null, Action<PlayFabManager, string> errorCallback = null)
		{
			string nameDirectoryPath = Application.temporaryCachePath + "/ProfileNames";

			//Create file naming directory if it doesn't exist
			if (!Directory.Exists(nameDirectoryPath))
			{
				Directory.CreateDirectory(nameDirectoryPath);
			}

			string filePath = nameDirectoryPath + "/" + playFabId + ".txt";

			//If the profile name file exists, check its creation date to see if it needs refreshing
			if (File.Exists(filePath))
			{
				// Age is measured from the file's creation time in local time, so a file 30 days
				// old is used and one 31 days old is fetched again and rewritten.
				DateTime dateTime = File.GetCreationTime(filePath);

				//Cached names should expire after a month
				if ((DateTime.Now - dateTime).TotalDays < 31)
				{
					string profileName = File.ReadAllText(filePath);

					if (resultCallback != null) { resultCallback(this, profileName); }

					return;
				}
			}

			// The player's own name comes from its account info. If the account has no Facebook
			// info, neither callback runs.
			if (playFabId == PlayFabId)
			{
				FetchAccountInfo(playFabId,
					(m, accountInfo) =>
					{
						if (accountInfo.FacebookInfo != null)
						{
							string profileName = accountInfo.FacebookInfo.FullName;

							File.WriteAllText(filePath, profileName);

							if (resultCallback != null)
							{
								resultCallback(this, profileName);
							}
						}
					},
					errorCallback
				);
			}
			else
			{
				// Other ids must be in the friends list. A listed friend without Facebook info
				// gets no callback at all, while an id not in the list reports an error.
				FetchFriendsList(
					(m, friends) =>
					{
						bool foundFriend = false;

						foreach (FriendInfo friend in friends)
						{
							if (friend.FriendPlayFabId == playFabId)
							{
								foundFriend = true;

								if (friend.FacebookInfo != null)
								{
									string profileName = friend.FacebookInfo.FullName;

									File.WriteAllText(filePath, profileName);

									if (resultCallback != null)
									{
										resultCallback(this, profileName);
									}
								}

								break;
							}
						}

						if (!foundFriend)
						{
							if (errorCallback != null)
							{
								errorCallback(this, "Could not find friend account info");
							}
						}
					},
					errorCallback
				);
			}
		}

		/// <summary>
		/// Caches pictures per PlayFab id and requested size; for example, 128 by 128 gives a file
		/// name ending in _128x128.png, so each size is fetched and stored separately. On a fresh
		/// cache hit or a download, the texture is also stored on socialScore.picture.
		/// </summary>
		public void FetchProfilePicture(PlayFabFacebookScore socialScore, int width, int height, Action<PlayFabManager, Texture2D> resultCallback = null, Action<PlayFabManager, string> errorCallback = null)
		{
			string pictureDirectoryPath = Application.temporaryCachePath + "/ProfilePictures";
			
			//Create file image directory if it doesn't exist
			if (!Directory.Exists(pictureDirectoryPath))
			{
				Directory.CreateDirectory(pictureDirectoryPath);
			}
			
			string filePath = pictureDirectoryPath + "/" + socialScore.playFabId + "_" + width + "x" + height + ".png";
			
			//If the profile picture file exists, check its creation date to see if it needs refreshing
			if (File.Exists(filePath))
			{
				DateTime dateTime = File.GetCreationTime(filePath);
				
				//Cached pictures should expire after 8 days
				if ((DateTime.Now - dateTime).TotalDays < 8)
				{
					byte[] imageBytes = File.ReadAllBytes(filePath);
					// The width and height here only size the initial texture; LoadImage replaces
					// them with the decoded PNG's own dimensions.
					Texture2D friendTexture = new Texture2D(width, height, TextureFormat.ARGB32, false);
					friendTexture.LoadImage(imageBytes);
					socialScore.picture = friendTexture;

					if (resultCallback != null) { resultCallback(this, friendTexture); }
					
					return;
				}
			}
			
			// On a cache miss, the picture is requested with the Facebook id already set on the
			// score, so that id must have been filled, as FetchLeaderboardFeaturedFacebookScores
			// does for matched entries.
			facebookManager.FetchPicture(socialScore.facebookId, width, height, FacebookPictureType.Normal,
				(fbManager, newTexture) =>
				{
					socialScore.picture = newTexture;

					File.WriteAllBytes(filePath, newTexture.EncodeToPNG());

					if (resultCallback != null) { resultCallback(this, newTexture); }
				},
				(fbManager, error) =>
				{
					if (errorCallback != null) { errorCallback(this, error); }
				});
		}

		/// <summary>
		/// Uses the same cache as the score overload, but the Facebook id is looked up first: from
		/// account info for the player, or from the friends list for others. This overload keeps
		/// the texture only in the cache file and the callback.
		/// </summary>
		public void FetchProfilePicture(string playFabId, int width, int height, Action<PlayFabManager, Texture2D> resultCallback = null, Action<PlayFabManager, string> errorCallback = null)
		{
			string pictureDirectoryPath = Application.temporaryCachePath + "/ProfilePictures";

			//Create file image directory if it doesn't exist
			if (!Directory.Exists(pictureDirectoryPath))
			{
				Directory.CreateDirectory(pictureDirectoryPath);
			}

			string filePath = pictureDirectoryPath + "/" + playFabId + "_" + width + "x" + height + ".png";

			//If the profile picture file exists, check its creation date to see if it needs refreshing
			if (File.Exists(filePath))
			{
				DateTime dateTime = File.GetCreationTime(filePath);

				//Cached pictures should expire after 8 days
				if ((DateTime.Now - dateTime).TotalDays < 8)
				{
					byte[] imageBytes = File.ReadAllBytes(filePath);
					Texture2D friendTexture = new Texture2D(width, height, TextureFormat.ARGB32, false);
					friendTexture.LoadImage(imageBytes);

					if (resultCallback != null) { resultCallback(this, friendTexture); }

					return;
				}
			}

			if (playFabId == PlayFabId)
			{
				FetchAccountInfo(playFabId,
					(m, accountInfo) =>
					{
						// If the account has no Facebook info, no callback runs.
						if (accountInfo.FacebookInfo != null)
						{
							facebookManager.FetchPicture(accountInfo.FacebookInfo.FacebookId, width, height, FacebookPictureType.Normal,
								(fbManager, newTexture) =>
								{
									File.WriteAllBytes(filePath, newTexture.EncodeToPNG());

									if (resultCallback != null) { resultCallback(this, newTexture); }
								},
								(fbManager, error) =>
								{
									if (errorCallback != null) { errorCallback(this, error); }
								});
						}
					},
					errorCallback
				);
			}
			else
			{
				FetchFriendsList(
					(m, friends) =>
					{
						bool foundFriend = false;

						foreach(FriendInfo friend in friends)
						{
							if (friend.FriendPlayFabId == playFabId)
							{
								foundFriend = true;

								if (friend.FacebookInfo != null)
								{
									facebookManager.FetchPicture(friend.FacebookInfo.FacebookId, width, height, FacebookPictureType.Normal,
									(fbManager, newTexture) =>
									{
										File.WriteAllBytes(filePath, newTexture.EncodeToPNG());

										if (resultCallback != null) { resultCallback(this, newTexture); }
									},
									(fbManager, error) =>
									{
										if (errorCallback != null) { errorCallback(this, error); }
									});
								}

								break;
							}
						}

						if (!foundFriend)
						{
							if (errorCallback != null)
							{
								errorCallback(this, "Could not find friend info");
							}
						}
					},
					errorCallback
				);
			}
		}

		/// <summary>
		/// Requests at most maxEntries news items for the title.
		/// </summary>
		public void FetchNews(int maxEntries, Action<PlayFabManager, List<TitleNewsItem>> resultCallback, Action<PlayFabManager, string> errorCallback)
		{
			GetTitleNewsRequest request = new GetTitleNewsRequest();
			request.Count = maxEntries;

			PlayFabClientAPI.GetTitleNews(request,
				(titleNewsResult) =>
				{
					if (resultCallback != null) { resultCallback(this, titleNewsResult.News); }
				},
				(error) =>
				{
					if (errorCallback != null) { errorCallback(this, error.ErrorMessage); }
				}
			);
		}

		/// <summary>
		/// Returns the time as reported by the PlayFab server rather than the device clock.
		/// </summary>
		public void FetchTime(Action<PlayFabManager, DateTime> resultCallback, Action<PlayFabManager, string> errorCallback)
		{
			GetTimeRequest request = new GetTimeRequest();

			PlayFabClientAPI.GetTime(request,
				(result) =>
				{
					if (resultCallback != null) { resultCallback(this, result.Time); }
				},
				(error) =>
				{
					if (errorCallback != null) { errorCallback(this, error.ErrorMessage); }
				}
			);
		}

		/// <summary>
		/// A null list leaves Keys unset on the request instead of sending an empty list.
		/// </summary>
		public void FetchTitleData(List<string> keys, Action<PlayFabManager, Dictionary<string, string>> resultCallback, Action<PlayFabManager, string> errorCallback)
		{
			GetTitleDataRequest request = new GetTitleDataRequest();
			
			if (keys != null)
			{
				request.Keys = keys;
			}
			
			PlayFabClientAPI.GetTitleData(request,
				(result) =>
				{
					if (resultCallback != null) { resultCallback(this, result.Data); }
				},
				(error) =>
				{
					if (errorCallback != null) { errorCallback(this, error.ErrorMessage); }
				}
			);
		}

		/// <summary>
		/// Resolves a content key to a download URL.
		/// </summary>
		public void FetchContentURL(string key, Action<PlayFabManager, string> resultCallback, Action<PlayFabManager, string> errorCallback)
		{
			GetContentDownloadUrlRequest request = new GetContentDownloadUrlRequest();
			request.Key = key;

			PlayFabClientAPI.GetContentDownloadUrl(request,
				(result) =>
				{
					if (resultCallback != null)
					{
						resultCallback(this, result.URL);
					}
				},
				(error) =>
				{
					if (errorCallback != null)
					{
						errorCallback(this, error.ErrorMessage);
					}
				}
			);
		}

		/// <summary>
		/// Works in two steps: the key is resolved to a URL, then NetworkManager loads the texture.
		/// Only the URL step reports errors, because the texture load is given just a success
		/// callback.
		/// </summary>
		public void FetchImageContent(string key, Action<PlayFabManager, Texture2D> resultCallback, Action<PlayFabManager, string> errorCallback)
		{
			FetchContentURL(key,
				(m, url) =>
				{
					NetworkManager.Instance.LoadTexture(url,
						(texture) =>
						{
							if (resultCallback != null)
							{
								resultCallback(this, texture);
							}
						}
					);
				},
				errorCallback
			);
		}

		#region Validation

		/// <summary>
		/// A purchase and its result callback, held until a login lets the purchase be validated.
		/// </summary>
		private struct PendingPurchase
		{
			public Product purchasedProduct;
			public Action<Product, ValidationResult> callback;

			public PendingPurchase(Product purchasedProduct, Action<Product, ValidationResult> callback)
			{
				this.purchasedProduct = purchasedProduct;
				this.callback = callback;
			}
		}

		/// <summary>
		/// Called from the successful login paths. Each queued purchase is sent while logged in,
		/// and the list is emptied afterwards so none is sent twice.
		/// </summary>
		public void ValidatePendingPurchases()
		{
			foreach (PendingPurchase pendingPurchase in _pendingPurchases)
			{
				ValidatePurchase(pendingPurchase);
			}

			_pendingPurchases.Clear();
		}
		
		private void ValidatePurchase(PendingPurchase pendingPurchase)
		{
			ValidatePurchase(pendingPurchase.purchasedProduct, pendingPurchase.callback);
		}
		
		/// <summary>
		/// Validates a store receipt with PlayFab for the configured store. Before login, the
		/// purchase is queued and its callback waits until ValidatePendingPurchases runs.
		/// </summary>
		public void ValidatePurchase(Product purchasedProduct, Action<Product, ValidationResult> result)
		{
			if (IsLoggedIn == false)
			{
				PendingPurchase pendingPurchase = new PendingPurchase(purchasedProduct, result);
				_pendingPurchases.Add(pendingPurchase);
				return;
			}

			// The receipt is Unity IAP's JSON wrapper; only the Google Play branch reads its
			// Payload.
			Dictionary<string, object> receipt = MiniJSON.Json.Deserialize(purchasedProduct.receipt) as Dictionary<string, object>;

			// The store comes from the shared build configuration. Amazon Appstore builds use
			// Amazon validation, and every other store is treated as Google Play.
			if (_sharedConfiguration.buildConfiguration.storeConfiguration == StoreType.AmazonApps)
			{
				ValidateAmazonReceiptRequest request = new ValidateAmazonReceiptRequest();

				if (purchaseManager != null)
				{
					request.UserId = purchaseManager.AmazonUserId;
				}

				request.ReceiptId = purchasedProduct.transactionID;
				request.CurrencyCode = purchasedProduct.metadata.isoCurrencyCode;
				// The price is sent in hundredths, truncated toward zero: a localized price of
				// 0.99 becomes 99, and 1.999 becomes 199.
				request.PurchasePrice = (int)(purchasedProduct.metadata.localizedPrice * 100);
				
				PlayFabClientAPI.ValidateAmazonIAPReceipt(request,
					(validationResult) =>
					{
						if (result != null)
						{
							result(purchasedProduct, ValidationResult.Success);
						}
					},
					(error) =>
					{
						if (result != null)
						{
							result(purchasedProduct, GetValidationResultError(error));
						}
					}
				);
			}
			else
			{
				// The Payload string is itself JSON, and its json and signature fields carry the
				// purchase data and signature that Google Play returned.
				Dictionary<string, object> payload = MiniJSON.Json.Deserialize((string)receipt["Payload"]) as Dictionary<string, object>;
				
				PlayFabClientAPI.ValidateGooglePlayPurchase(new ValidateGooglePlayPurchaseRequest()
				{
					ReceiptJson = (string)payload["json"],
					Signature = (string)payload["signature"],
					CurrencyCode = purchasedProduct.metadata.isoCurrencyCode,
					PurchasePrice = (uint)(purchasedProduct.metadata.localizedPrice * 100)
				},
				(validationResult) =>
				{
					if (result != null)
					{
						result(purchasedProduct, ValidationResult.Success);
					}
				},
				(error) =>
				{
					if (result != null)
					{
						result(purchasedProduct, GetValidationResultError(error));
					}
				});
			}
		}

		/// <summary>
		/// Maps PlayFab receipt error codes onto the game's ValidationResult. A missing Amazon
		/// shared key becomes InvalidOrMissingKey, and any code not listed becomes Unknown.
		/// </summary>
		private ValidationResult GetValidationResultError(PlayFabError error)
		{
			switch (error.Error)
			{
				case PlayFabErrorCode.InvalidReceipt:
				{
					return ValidationResult.InvalidReceipt;
				}
				
				case PlayFabErrorCode.ReceiptAlreadyUsed:
				{
					return ValidationResult.ReceiptAlreadyUsed;
				}
				
				case PlayFabErrorCode.ReceiptDoesNotContainInAppItems:
				{
					return ValidationResult.ReceiptDoesNotContainInAppItems;
				}
				
				case PlayFabErrorCode.ReceiptContainsMultipleInAppItems:
				{
					return ValidationResult.ReceiptContainsMultipleInAppItems;
				}
				
				case PlayFabErrorCode.InvalidBundleID:
				{
					return ValidationResult.InvalidBundleID;
				}
				
				case PlayFabErrorCode.InvalidCurrencyCode:
				{
					return ValidationResult.InvalidCurrencyCode;
				}
				
				case PlayFabErrorCode.ReceiptCancelled:
				{
					return ValidationResult.ReceiptCancelled;
				}

				case PlayFabErrorCode.MissingAmazonSharedKey:
				{
					return ValidationResult.InvalidOrMissingKey;
				}
				
				default:
				{
					return ValidationResult.Unknown;
				}
			}
		}

		#endregion
	}
}
