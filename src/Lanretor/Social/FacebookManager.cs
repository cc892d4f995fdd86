/*
 * Wraps the Facebook Unity SDK as one component that initialises the SDK, logs in with configured
 * read or publish permission lists, logs out, queries the Graph API for profiles, pictures and
 * friend lists, and forwards analytics events. Results reach callers in two ways: through public
 * events, each of which holds a given handler at most once, and through per-call callback
 * arguments, with the event raised before the callback. Login, logout and Graph calls go straight
 * to FB and are not queued behind Init. Logout is detected by polling FB.IsLoggedIn in a
 * coroutine, and friends' profile pictures can be cached as PNG files on disk.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using UnityEngine.Events;
using Lanretor.Util;
using Lanretor.Network;
using System.IO;

namespace Lanretor.Social
{
    [AddComponentMenu("Lanretor/Managers/Facebook Manager")]
    public class FacebookManager : SingletonBehaviour<FacebookManager>
    {
        /// <summary>
        /// When true, SingleAwake calls Init with no callback, so only handlers on the Initialized
        /// event learn when it finishes.
        /// </summary>
        public bool initOnAwake = true;

        // Permissions
        public List<string> readPermissions = new List<string>(new string[] { "public_profile", "email", "user_friends" });
        /// <summary>
        /// Requested by LogInWithPublishPermissions and checked as a whole by
        /// HasPublishPermissions.
        /// </summary>
        public List<string> publishPermissions = new List<string>(new string[] { "publish_actions" });

        /// <summary>
        /// Handle of the newest logout polling coroutine; each poll replaces it, so LogOut can stop
        /// whichever one is pending before it starts a fresh one.
        /// </summary>
        private Coroutine _logOutListenerRoutine;

        #region Callbacks

        private System.Action<FacebookManager> _initialized;
        /// <summary>
        /// Removing before adding keeps a handler from being registered twice, so subscribing the
        /// same delegate repeatedly still gives one call per initialisation; the other events below
        /// follow the same rule.
        /// </summary>
        public event System.Action<FacebookManager> Initialized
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

        private System.Action<FacebookManager> _initializedCallback;
        /// <summary>
        /// Holds the callback passed to Init. The setter first unsubscribes that delegate from
        /// Initialized, so it cannot run twice when it was also added to the event. It is not
        /// cleared after OnInit and stays until another Init callback replaces it.
        /// </summary>
        private System.Action<FacebookManager> InitializedCallback
        {
            get
            {
                return _initializedCallback;
            }
            set
            {
                Initialized -= value;
                _initializedCallback = value;
            }
        }

        private System.Action<FacebookManager, IResult> _loggedInWithReadPermissions;
        /// <summary>
        /// Raised when a read-permission login returns with no error or cancellation and FB reports
        /// a logged-in user.
        /// </summary>
        public event System.Action<FacebookManager, IResult> LoggedInWithReadPermissions
        {
            add
            {
                _loggedInWithReadPermissions -= value;
                _loggedInWithReadPermissions += value;
            }
            remove
            {
                _loggedInWithReadPermissions -= value;
            }
        }

        private System.Action<FacebookManager, IResult> _failedToLogInWithReadPermissions;
        /// <summary>
        /// Raised when the read-permission login result is null, carries an error message or was
        /// cancelled.
        /// </summary>
        public event System.Action<FacebookManager, IResult> FailedToLogInWithReadPermissions
        {
            add
            {
                _failedToLogInWithReadPermissions -= value;
                _failedToLogInWithReadPermissions += value;
            }
            remove
            {
                _failedToLogInWithReadPermissions -= value;
            }
        }

        private System.Action<FacebookManager, IResult> _loggedInWithPublishPermissions;
        /// <summary>
        /// Raised on the same success rule as the read login, for publish permissions.
        /// </summary>
        public event System.Action<FacebookManager, IResult> LoggedInWithPublishPermissions
        {
            add
            {
                _loggedInWithPublishPermissions -= value;
                _loggedInWithPublishPermissions += value;
            }
            remove
            {
                _loggedInWithPublishPermissions -= value;
            }
        }

        private System.Action<FacebookManager, IResult> _failedToLogInWithPublishPermissions;
        /// <summary>
        /// Raised on a null, failed or cancelled publish-permission login.
        /// </summary>
        public event System.Action<FacebookManager, IResult> FailedToLogInWithPublishPermissions
        {
            add
            {
                _failedToLogInWithPublishPermissions -= value;
                _failedToLogInWithPublishPermissions += value;
            }
            remove
            {
                _failedToLogInWithPublishPermissions -= value;
            }
        }

        private System.Action<FacebookManager> _loggedOut;
        /// <summary>
        /// Raised once for each logout that LogOutListener detects.
        /// </summary>
        public event System.Action<FacebookManager> LoggedOut
        {
            add
            {
                _loggedOut -= value;
                _loggedOut += value;
            }
            remove
            {
                _loggedOut -= value;
            }
        }

        private System.Action<FacebookManager> _loggedOutCallback;
        /// <summary>
        /// One-shot callback passed to LogOut. The setter unsubscribes it from LoggedOut to avoid a
        /// double call, and OnLogOut sets it back to null after calling it.
        /// </summary>
        private System.Action<FacebookManager> LoggedOutCallback
        {
            get
            {
                return _loggedOutCallback;
            }
            set
            {
                LoggedOut -= value;
                _loggedOutCallback = value;
            }
        }

        #endregion
        #region Permissions

        /// <summary>
        /// True only if every name in readPermissions appears in the current token's permissions;
        /// an empty list gives true. Example: with the default three names and a token granting
        /// public_profile and email, user_friends fails the check and the result is false.
        /// </summary>
        public bool HasReadPermissions
        {
            get
            {
                foreach (var p in readPermissions)
                {
                    if (!HasPermission(p))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Same rule over publishPermissions; with the default list this is true only when the
        /// token grants publish_actions.
        /// </summary>
        public bool HasPublishPermissions
        {
            get
            {
                foreach (var p in publishPermissions)
                {
                    if (!HasPermission(p))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Uses an exact, case-sensitive string match against each permission on
        /// AccessToken.CurrentAccessToken, which is dereferenced directly, so a current token must
        /// exist when this runs.
        /// </summary>
        public bool HasPermission(string permission)
        {
            foreach (string p in AccessToken.CurrentAccessToken.Permissions)
            {
                if (permission == p) return true;
            }
            return false;
        }

        #endregion
        #region ILoginResult

        public bool IsLoggedIn
        {
            get
            {
                return FB.IsLoggedIn;
            }
        }

        #endregion
        #region Unity Overrides

        protected override void SingleAwake()
        {
            base.SingleAwake();
            // Initialisation starts here only when initOnAwake is set; otherwise Init has to be
            // called from elsewhere before the SDK is used.
            if (initOnAwake) Init();
        }

        /// <summary>
        /// pauseStatus is false when the app resumes, so each resume after initialisation reports
        /// an app activation; a resume before the SDK is initialised reports nothing.
        /// </summary>
        void OnApplicationPause(bool pauseStatus)
        {
            if (!pauseStatus && FB.IsInitialized)
            {
                FB.ActivateApp();
            }
        }

        #endregion
        #region Init

        /// <summary>
        /// The callback is stored before the initialised check so that OnInit can call it when the
        /// SDK finishes. In the already-initialised branch it is both stored and called at once.
        /// </summary>
        public void Init(System.Action<FacebookManager> callback = null)
        {

            if (callback != null) InitializedCallback = callback;

            if (!FB.IsInitialized)
            {
                // The SDK calls OnInit on completion and OnHideUnity when its UI changes whether
                // the game is shown.
                FB.Init(OnInit, OnHideUnity);
            }
            else
            {
                // Already initialised: reports activation and runs the supplied callback at once,
                // since OnInit will not run again.
                FB.ActivateApp();
                if (callback != null) callback(this);
            }
        }

        /// <summary>
        /// Because of the IsInitialized recheck, a failed initialisation raises nothing: neither
        /// the Initialized event nor the stored callback runs. On success, event handlers run first
        /// and the Init callback second.
        /// </summary>
        void OnInit()
        {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
                if (_initialized != null)
                {
                    _initialized(this);
                }
                if (_initializedCallback != null)
                {
                    _initializedCallback(this);
                }
            }
        }



        /// <summary>
        /// Receives whether the game is shown while Facebook UI covers or uncovers it; it takes no
        /// action.
        /// </summary>
        void OnHideUnity(bool isGameShown)
        {
        }

        #endregion
        #region Login

        /// <summary>
        /// Requests readPermissions and sorts the result into outcomes. A null result, an error or
        /// a cancellation raises FailedToLogInWithReadPermissions and then errorCallback. A clean
        /// result with FB.IsLoggedIn raises LoggedInWithReadPermissions and then resultCallback. A
        /// clean result while FB still reports no login matches no branch, so nothing is called.
        /// Either callback may be null.
        /// </summary>
        public void LogInWithReadPermissions(System.Action<FacebookManager, IResult> resultCallback, System.Action<FacebookManager, IResult> errorCallback)
        {
            FB.LogInWithReadPermissions(readPermissions, delegate (ILoginResult result)
            {
                // A null result still reaches the failure handlers, which then receive null as
                // their IResult argument.
                if (result == null)
                {
                    if (_failedToLogInWithReadPermissions != null)
                    {
                        _failedToLogInWithReadPermissions(this, result);
                    }
                    if (errorCallback != null)
                    {
                        errorCallback(this, result);
                    }
                }
                else if (!string.IsNullOrEmpty(result.Error) || result.Cancelled)
                {
                    if (_failedToLogInWithReadPermissions != null)
                    {
                        _failedToLogInWithReadPermissions(this, result);
                    }
                    if (errorCallback != null)
                    {
                        errorCallback(this, result);
                    }
                }
                else if (FB.IsLoggedIn)
                {
                    if (_loggedInWithReadPermissions != null)
                    {
                        _loggedInWithReadPermissions(this, result);
                    }
                    if (resultCallback != null)
                    {
                        resultCallback(this, result);
                    }
                }
            });
        }

        /// <summary>
        /// Reports the outcome only through the LoggedInWithReadPermissions and
        /// FailedToLogInWithReadPermissions events.
        /// </summary>
        public void LogInWithReadPermissions()
        {

            LogInWithReadPermissions(null, null);
        }

        /// <summary>
        /// Mirrors LogInWithReadPermissions with publishPermissions and the publish events,
        /// including the case where a clean result without a login reports nothing.
        /// </summary>
        public void LogInWithPublishPermissions(System.Action<FacebookManager, IResult> resultCallback, System.Action<FacebookManager, IResult> errorCallback)
        {
            FB.LogInWithPublishPermissions(publishPermissions, delegate (ILoginResult result)
            {
                if (result == null)
                {
                    if (_failedToLogInWithPublishPermissions != null)
                    {
                        _failedToLogInWithPublishPermissions(this, result);
                    }
                    if (errorCallback != null)
                    {
                        errorCallback(this, result);
                    }
                }
                else if (!string.IsNullOrEmpty(result.Error) || result.Cancelled)
                {
                    if (_failedToLogInWithPublishPermissions != null)
                    {
                        _failedToLogInWithPublishPermissions(this, result);
                    }
                    if (errorCallback != null)
                    {
                        errorCallback(this, result);
                    }
                }
                else if (FB.IsLoggedIn)
                {
                    if (_loggedInWithPublishPermissions != null)
                    {
                        _loggedInWithPublishPermissions(this, result);
                    }
                    if (resultCallback != null)
                    {
                        resultCallback(this, result);
                    }
                }
            });
        }

        /// <summary>
        /// Reports the outcome only through the publish login events.
        /// </summary>
        public void LogInWithPublishPermissions()
        {
            LogInWithPublishPermissions(null, null);
        }

        #endregion
        #region Logout

        /// <summary>
        /// Does nothing when no user is logged in, so a callback passed then is neither stored nor
        /// called. Otherwise the callback is kept for OnLogOut, any earlier polling coroutine is
        /// stopped, and polling starts before FB.LogOut is issued.
        /// </summary>
        public void LogOut(System.Action<FacebookManager> callback)
        {
            if (!FB.IsLoggedIn) return;
            if (callback != null) LoggedOutCallback = callback;
            if (_logOutListenerRoutine != null)
            {
                StopCoroutine(_logOutListenerRoutine);
            }
            // StartCoroutine runs LogOutListener up to its first yield at once. FB.LogOut has not
            // been called yet, so FB.IsLoggedIn is still true at that first check, and the
            // listener waits instead of reporting a logout too early.
            _logOutListenerRoutine = StartCoroutine(LogOutListener());
            FB.LogOut();
        }

        public void LogOut()
        {
            LogOut(null);
        }

        /// <summary>
        /// Polls every 0.1 seconds: while still logged in it waits, then starts a new instance of
        /// itself and records it in _logOutListenerRoutine; once FB.IsLoggedIn is false it calls
        /// OnLogOut. Example: if the SDK clears the login 0.25 s after LogOut, the checks at about
        /// 0.1 s and 0.2 s still see a login, and the check at about 0.3 s calls OnLogOut.
        /// </summary>
        IEnumerator LogOutListener()
        {
            if (FB.IsLoggedIn)
            {
                yield return new WaitForSeconds(0.1f);
                _logOutListenerRoutine = StartCoroutine(LogOutListener());
            }
            else
            {
                OnLogOut();
            }
        }

        /// <summary>
        /// Raises LoggedOut and then the one-shot LogOut callback. The callback is cleared so that
        /// a later logout without a callback does not call it again.
        /// </summary>
        void OnLogOut()
        {
            if (_loggedOut != null)
            {
                _loggedOut(this);
            }
            if (_loggedOutCallback != null)
            {
                _loggedOutCallback(this);
                LoggedOutCallback = null;
            }
        }

        #endregion
        #region Fetch Profile Data

        public void FetchCurrentUserProfile(string fields, FacebookDelegate<IGraphResult> callback = null)
        {
            // "me" is the Graph node for the logged-in user.
            FetchUserProfile("me", fields, callback);
        }

        /// <summary>
        /// Builds a Graph GET path from the id and an optional comma-separated field list, which is
        /// appended as given. Example: ("me", "id,name") requests "/me?fields=id,name", while a
        /// null or empty fields string requests "/me" and gets the node's default fields.
        /// </summary>
        public void FetchUserProfile(string facebookId, string fields, FacebookDelegate<IGraphResult> callback = null)
        {
            if (string.IsNullOrEmpty(fields))
            {
                FB.API("/" + facebookId, HttpMethod.GET, callback);
            }
            else
            {
                FB.API("/" + facebookId + "?fields=" + fields, HttpMethod.GET, callback);
            }
        }

        #endregion
        #region Fetch Picture Data

        public void FetchPictureForCurrentUser(int width, int height, bool getJSON, FacebookPictureType type, FacebookDelegate<IGraphResult> callback = null)
        {
            FetchPicture("me", width, height, getJSON, type, callback);
        }

        /// <summary>
        /// Sends width, height, redirect and type as query parameters on the picture edge. Example:
        /// width 100, height 100, getJSON true and type Normal give width=100, height=100,
        /// redirect=0, type=normal. redirect=0 asks Graph for JSON that describes the image, and
        /// redirect=1 asks for the image itself.
        /// </summary>
        public void FetchPicture(string facebookId, int width, int height, bool getJSON, FacebookPictureType type, FacebookDelegate<IGraphResult> callback = null)
        {
            Dictionary<string, string> queryDict = new Dictionary<string, string>();
            queryDict.Add("width", "" + width);
            queryDict.Add("height", "" + height);
            queryDict.Add("redirect", getJSON ? "0" : "1");
            queryDict.Add("type", "" + type.ToString().ToLower());
            FB.API("/" + facebookId + "/picture", HttpMethod.GET, callback, queryDict);
        }

        public void FetchPictureForCurrentUser(int width, int height, FacebookPictureType type, System.Action<FacebookManager, Texture2D> resultCallback = null, System.Action<FacebookManager, string> errorCallback = null)
        {
            FetchPicture("me", width, height, type, resultCallback, errorCallback);
        }

        /// <summary>
        /// Passes getJSON false, so redirect=1 and the response carries the image. It then delivers
        /// result.Texture when the error string is empty, or the error text otherwise.
        /// </summary>
        public void FetchPicture(string facebookId, int width, int height, FacebookPictureType type, System.Action<FacebookManager, Texture2D> resultCallback = null, System.Action<FacebookManager, string> errorCallback = null)
        {
            FetchPicture(facebookId, width, height, false, type,
                delegate (IGraphResult result) {
                    if (string.IsNullOrEmpty(result.Error))
                    {
                        if (resultCallback != null)
                        {
                            resultCallback(this, result.Texture);
                        }
                    }
                    else
                    {
                        if (errorCallback != null)
                        {
                            errorCallback(this, result.Error);
                        }
                    }
                });
        }

        #endregion
        #region Fetch Friends Data

        public void FetchFriendsForCurrentUser(System.Action<FacebookManager, List<FacebookFriend>> successCallback = null, System.Action<FacebookManager, IResult> errorCallback = null)
        {
            FetchFriends("me", successCallback, errorCallback);
        }

        /// <summary>
        /// Reads the "data" array of the friends edge and wraps each entry in a FacebookFriend. A
        /// Graph error, or a response without a "data" list, goes to errorCallback with the raw
        /// result; an empty "data" array gives successCallback an empty list. Only the entries in
        /// this one response are read.
        /// </summary>
        public void FetchFriends(string facebookId, System.Action<FacebookManager, List<FacebookFriend>> successCallback = null, System.Action<FacebookManager, IResult> errorCallback = null)
        {
            FB.API("/" + facebookId + "/friends", HttpMethod.GET,
               delegate (IGraphResult result) {
                   if (!string.IsNullOrEmpty(result.Error))
                   {
                       if (errorCallback != null)
                       {
                           errorCallback(this, result);
                       }
                       return;
                   }

                   List<object> friendsData = new List<object>();
                   if (Facebook.Unity.Utilities.TryGetValue(result.ResultDictionary, "data", out friendsData))
                   {
                       List<FacebookFriend> friends = new List<FacebookFriend>();
                       foreach (var f in friendsData)
                       {
                           friends.Add(new FacebookFriend(f));
                       }

                       if (successCallback != null)
                       {
                           successCallback(this, friends);
                       }
                   }
                   else
                   {
                       if (errorCallback != null)
                       {
                           errorCallback(this, result);
                       }
                   }
               });
        }

        #endregion
        #region Fetch Invitable Friends Data
        public void FetchInvitableFriendsForCurrentUser(System.Action<FacebookManager, List<FacebookInvitableFriend>> successCallback = null, System.Action<FacebookManager, IResult> errorCallback = null)
        {
            FetchInvitableFriends("me", successCallback, errorCallback);
        }

        /// <summary>
        /// Follows the same flow as FetchFriends over the invitable_friends edge, wrapping each
        /// entry in a FacebookInvitableFriend.
        /// </summary>
        public void FetchInvitableFriends(string facebookId, System.Action<FacebookManager, List<FacebookInvitableFriend>> successCallback = null, System.Action<FacebookManager, IResult> errorCallback = null)
        {
            FB.API("/" + facebookId + "/invitable_friends", HttpMethod.GET,
               delegate (IGraphResult result) {
                   if (!string.IsNullOrEmpty(result.Error))
                   {
                       if (errorCallback != null)
                       {
                           errorCallback(this, result);
                       }
                       return;
                   }

                   List<object> friendsData = new List<object>();
                   if (Facebook.Unity.Utilities.TryGetValue(result.ResultDictionary, "data", out friendsData))
                   {
                       List<FacebookInvitableFriend> friends = new List<FacebookInvitableFriend>();
                       foreach (var f in friendsData)
                       {
                           friends.Add(new FacebookInvitableFriend(f));
                       }

                       if (successCallback != null)
                       {
                           successCallback(this, friends);
                       }
                   }
                   else
                   {
                       if (errorCallback != null)
                       {
                           errorCallback(this, result);
                       }
                   }
               });
        }

        
        /// <summary>
        /// Loads the picture from the friend's pictureURL through NetworkManager instead of the
        /// Graph API. resultCallback runs only for a non-null texture, and a load that gives no
        /// texture calls nothing.
        /// </summary>
        public void FetchPicture(FacebookInvitableFriend user, System.Action<FacebookManager, Texture2D> resultCallback)
        {
            NetworkManager.Instance.LoadTexture(user.pictureURL, (Texture2D newTexture) => {
                if (newTexture != null)
                {
                    if (resultCallback != null)
                    {
                        resultCallback(this, newTexture);
                    }
                }
            });
        }

        #endregion
        #region Caching
        /// <summary>
        /// Looks for a PNG under temporaryCachePath/ProfilePictures named after the friend's id and
        /// reuses it while its creation time is under 8 days old. Otherwise it fetches the picture
        /// at the requested size with type Normal and writes it to that file before resultCallback
        /// runs. A cached file is returned whatever width and height are requested.
        /// </summary>
        public void FetchPicture(FacebookFriend user, int width, int height, System.Action<FacebookManager, Texture2D> resultCallback = null, System.Action<FacebookManager, string> errorCallback = null)
        {
            string cacheDirectory = Application.temporaryCachePath + "/ProfilePictures";
            if (!Directory.Exists(cacheDirectory))
            {
                Directory.CreateDirectory(cacheDirectory);
            }

            string filePath = cacheDirectory + "/" + user.id + ".png";
            if (File.Exists(filePath))
            {
                System.DateTime fileCreatedDate = File.GetCreationTime(filePath);
                // Example: a file created 7.9 days ago gives TotalDays 7.9 < 8 and is read from
                // disk; at 8.0 days or more the network path runs.
                if ((System.DateTime.Now - fileCreatedDate).TotalDays < 8)
                {
                    byte[] data = File.ReadAllBytes(filePath);
                    // The 128x128 size is only a starting size: LoadImage resizes the texture to
                    // the stored PNG's dimensions.
                    Texture2D tex = new Texture2D(128, 128, TextureFormat.ARGB32, false);
                    tex.LoadImage(data);
                    if (resultCallback != null)
                    {
                        resultCallback(this, tex);
                    }
                    return;
                }
            }

            FetchPicture(user.id, width, height, FacebookPictureType.Normal, (FacebookManager fbManager, Texture2D newTexture) =>
            {
                // Runs only on a successful fetch; errors go straight to errorCallback and leave
                // the cache file unchanged.
                File.WriteAllBytes(filePath, newTexture.EncodeToPNG());
                if (resultCallback != null)
                {
                    resultCallback(this, newTexture);
                }
            }, errorCallback);
        }
        #endregion
        #region Analytics

        /// <summary>
        /// Events are sent only outside debug builds, so editor and development runs log nothing to
        /// Facebook. A null parameters dictionary uses the overload without parameters.
        /// </summary>
        public void LogEvent(string eventName, Dictionary<string, object> parameters)
        {
            if (!Debug.isDebugBuild)
            {
                if (parameters != null)
                {
                    FB.LogAppEvent(eventName, null, parameters);
                }
                else
                {
                    FB.LogAppEvent(eventName);
                }
            }
        }

        /// <summary>
        /// Same debug-build rule, with a numeric value attached to the event.
        /// </summary>
        public void LogEvent(string eventName, float value, Dictionary<string, object> parameters)
        {
            if (!Debug.isDebugBuild)
            {
                if (parameters != null)
                {
                    FB.LogAppEvent(eventName, value, parameters);
                }
                else
                {
                    FB.LogAppEvent(eventName, value);
                }
            }
        }

        /// <summary>
        /// Same debug-build rule for purchase events, with amount paired with the given currency
        /// code.
        /// </summary>
        public void LogPurchase(float amount, string currency, Dictionary<string, object> parameters)
        {
            if (!Debug.isDebugBuild)
            {
                if (parameters != null)
                {
                    FB.LogPurchase(amount, currency, parameters);
                }
                else
                {
                    FB.LogPurchase(amount, currency);
                }
            }
        }

        #endregion

    }
}
