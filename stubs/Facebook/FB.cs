// Stand-in for the Facebook Unity SDK's FB class (plain sign-in service, in-process): Init succeeds; a login logs
// in the local user that env NORRIZO_FACEBOOK_USER names, "id:Name;friendId:Friend Name,friendId2:Friend2"
// (unset: the login is cancelled); the login is kept in a file under the data folder and restored by Init, as the
// SDK keeps its token; Graph calls are answered from that user and friends (a picture is a blank texture); app
// events and purchases are recorded in lists. Answers come on the next frame of the engine loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using StandIns;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET
    }

    public static class FB
    {
        /// <summary>App events logged through FB.LogAppEvent, oldest first.</summary>
        public static readonly List<RecordedAppEvent> RecordedAppEvents = new List<RecordedAppEvent>();

        /// <summary>Purchases logged through FB.LogPurchase, oldest first.</summary>
        public static readonly List<RecordedPurchase> RecordedPurchases = new List<RecordedPurchase>();

        private static readonly JsonSerializerOptions Relaxed = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        private static readonly Dictionary<string, LocalFacebookUser> _tokens = new Dictionary<string, LocalFacebookUser>();
        private static LocalFacebookUser _user;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        private static string SessionFile
        {
            get { return Path.Combine(ServiceQueue.DataFolder, "facebook-session.txt"); }
        }

        internal static void NewStart()
        {
            IsInitialized = false;
            AccessToken.CurrentAccessToken = null;
            _user = null;
        }

        /// <summary>
        /// onHideUnity is never called here; the SDK calls it when it hides or shows the Unity
        /// player around its own dialogs. Init also posts to the service queue and restores a saved
        /// login instead of starting the SDK.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            ServiceQueue.Post(() =>
            {
                IsInitialized = true;
                RestoreSession();

                if (onInitComplete != null) { onInitComplete(); }
            });
        }

        /// <summary>
        /// Empty here, so nothing is sent. The SDK's ActivateApp logs an app activation event to
        /// Facebook.
        /// </summary>
        public static void ActivateApp()
        {
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(permissions, callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(permissions, callback);
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            _user = null;
            File.Delete(SessionFile);
        }

        /// <summary>
        /// The method argument is ignored, and Graph answers every query locally as a read. The SDK
        /// sends the request to the Graph API with that HTTP method and formData as its form
        /// fields. Here formData is read only for the picture width and height.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            ServiceQueue.Post(() =>
            {
                FacebookResult result = Graph(query, formData);

                if (callback != null) { callback(result); }
            });
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            RecordedAppEvents.Add(new RecordedAppEvent { Name = logEvent, ValueToSum = valueToSum, Parameters = parameters });
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            RecordedPurchases.Add(new RecordedPurchase { Amount = logPurchase, Currency = currency, Parameters = parameters });
        }

        // For the PlayFab stand-in, which reads the user behind a token as the game server would.
        internal static LocalFacebookUser UserForToken(string token)
        {
            LocalFacebookUser user;
            return token != null && _tokens.TryGetValue(token, out user) ? user : null;
        }

        private static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            List<string> granted = permissions == null ? new List<string>() : permissions.ToList();

            ServiceQueue.Post(() =>
            {
                LocalFacebookUser user = LocalFacebookUser.FromSetting();
                FacebookResult result = new FacebookResult();

                if (user == null)
                {
                    result.Cancelled = true;
                    result.ResultDictionary = new Dictionary<string, object> { { "cancelled", true } };
                }
                else
                {
                    // A second login of the same user adds the new permissions to those already granted.
                    if (IsLoggedIn && _user.Id == user.Id)
                    {
                        granted = AccessToken.CurrentAccessToken.Permissions.Union(granted).ToList();
                    }

                    StartSession(user, granted);
                    File.WriteAllText(SessionFile, user.Id + "\n" + string.Join(",", granted));
                    result.ResultDictionary = new Dictionary<string, object>
                    {
                        { "access_token", AccessToken.CurrentAccessToken.TokenString },
                        { "user_id", user.Id },
                        { "permissions", string.Join(",", granted) }
                    };
                }

                result.RawResult = JsonSerializer.Serialize(result.ResultDictionary, Relaxed);

                if (callback != null) { callback(result); }
            });
        }

        private static void StartSession(LocalFacebookUser user, List<string> permissions)
        {
            AccessToken token = new AccessToken();
            token.TokenString = "FB-" + Guid.NewGuid().ToString("N");
            token.UserId = user.Id;
            token.Permissions = permissions;
            token.ExpirationTime = DateTime.UtcNow.AddDays(60);
            _tokens[token.TokenString] = user;
            _user = user;
            AccessToken.CurrentAccessToken = token;
        }

        // The SDK keeps the login between starts, as long as the setting still names that user.
        private static void RestoreSession()
        {
            LocalFacebookUser user = LocalFacebookUser.FromSetting();

            if (user == null || !File.Exists(SessionFile))
            {
                return;
            }

            string[] lines = File.ReadAllLines(SessionFile);

            if (lines.Length > 0 && lines[0] == user.Id)
            {
                List<string> permissions = lines.Length > 1 ? lines[1].Split(',', StringSplitOptions.RemoveEmptyEntries).ToList() : new List<string>();
                StartSession(user, permissions);
            }
        }

        private static FacebookResult Graph(string query, IDictionary<string, string> formData)
        {
            FacebookResult result = new FacebookResult();
            string[] parts = query.Split('?');
            string[] path = parts[0].Split('/', StringSplitOptions.RemoveEmptyEntries);
            List<string> fields = parts.Length > 1 && parts[1].StartsWith("fields=") ? parts[1].Substring(7).Split(',').ToList() : null;

            LocalFacebookUser node = !IsLoggedIn || path.Length == 0 ? null : path[0] == "me" || path[0] == _user.Id ? _user : _user.Friends.FirstOrDefault(f => f.Id == path[0]);
            string edge = path.Length > 1 ? path[1] : null;

            if (!IsLoggedIn)
            {
                result.Error = "An active access token must be used to query information about the current user.";
            }
            else if (node == null)
            {
                result.Error = "Unsupported get request.";
            }
            else if (edge == null)
            {
                result.ResultDictionary = new Dictionary<string, object> { { "id", node.Id } };

                // Of the requested fields only name is honoured. The id is always returned, as the
                // Graph API also does, but any other field named after fields= is dropped and
                // reported neither as data nor as an error.
                if (fields == null || fields.Contains("name"))
                {
                    result.ResultDictionary["name"] = node.Name;
                }
            }
            else if (edge == "friends" && node == _user)
            {
                List<object> data = _user.Friends.Select(f => (object)new Dictionary<string, object> { { "id", f.Id }, { "name", f.Name } }).ToList();
                result.ResultDictionary = new Dictionary<string, object>
                {
                    { "data", data },
                    { "summary", new Dictionary<string, object> { { "total_count", data.Count } } }
                };
            }
            else if (edge == "invitable_friends" && node == _user)
            {
                result.ResultDictionary = new Dictionary<string, object> { { "data", new List<object>() } };
            }
            else if (edge == "picture")
            {
                string width, height;
                int w = formData != null && formData.TryGetValue("width", out width) ? int.Parse(width) : 50;
                int h = formData != null && formData.TryGetValue("height", out height) ? int.Parse(height) : 50;
                result.Texture = new Texture2D(w, h);
                result.ResultDictionary = new Dictionary<string, object>();
            }
            else
            {
                result.Error = "Unsupported get request.";
            }

            if (result.Error != null)
            {
                result.ResultDictionary = new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "message", result.Error } } } };
            }

            if (result.ResultDictionary != null)
            {
                result.RawResult = JsonSerializer.Serialize(result.ResultDictionary, Relaxed);
            }

            return result;
        }
    }

    public class RecordedAppEvent
    {
        public string Name;
        public float? ValueToSum;
        public Dictionary<string, object> Parameters;
    }

    public class RecordedPurchase
    {
        public float Amount;
        public string Currency;
        public Dictionary<string, object> Parameters;
    }

    // A user of the setting NORRIZO_FACEBOOK_USER, with the friends it lists.
    internal class LocalFacebookUser
    {
        public string Id;
        public string Name;
        public List<LocalFacebookUser> Friends = new List<LocalFacebookUser>();

        public static LocalFacebookUser FromSetting()
        {
            string setting = Environment.GetEnvironmentVariable("NORRIZO_FACEBOOK_USER");

            if (string.IsNullOrWhiteSpace(setting))
            {
                return null;
            }

            string[] parts = setting.Split(';', 2);
            LocalFacebookUser user = Parse(parts[0]);

            if (parts.Length > 1)
            {
                foreach (string friend in parts[1].Split(',', StringSplitOptions.RemoveEmptyEntries))
                {
                    user.Friends.Add(Parse(friend));
                }
            }

            return user;
        }

        private static LocalFacebookUser Parse(string entry)
        {
            string[] idAndName = entry.Trim().Split(':', 2);
            return new LocalFacebookUser { Id = idAndName[0].Trim(), Name = idAndName.Length > 1 ? idAndName[1].Trim() : idAndName[0].Trim() };
        }
    }
}
