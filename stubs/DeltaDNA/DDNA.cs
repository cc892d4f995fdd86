// Stand-in for the DeltaDNA SDK's DDNA singleton (plain analytics service, in-process): StartSDK starts a session
// (OnNewSession fires), recorded events are kept in DDNA.RecordedEvents for the host or a test to read and print,
// an engagement is answered on the next frame with no parameters, and SmartAds registers after the first session.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIns;

namespace DeltaDNA
{
    public class Singleton<T> where T : class
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = (T)Activator.CreateInstance(typeof(T), true);
                }

                return _instance;
            }
        }

        internal static void Forget()
        {
            _instance = null;
        }
    }

    public static class Logger
    {
        public enum Level
        {
            DEBUG,
            INFO,
            WARNING,
            ERROR
        }
    }

    public class Settings
    {
        public bool OnFirstRunSendNewPlayerEvent = true;
        public bool OnInitSendClientDeviceEvent = true;
        public bool OnInitSendGameStartedEvent = true;
        public bool DebugMode;
    }

    /// <summary>An event as the analytics service received it.</summary>
    public class RecordedEvent
    {
        public string UserID;
        public string Name;
        public Dictionary<string, object> Parameters;

        public override string ToString()
        {
            return Name + " " + Format(Parameters);
        }

        private static string Format(object value)
        {
            Dictionary<string, object> table = value as Dictionary<string, object>;

            if (table != null)
            {
                return "{" + string.Join(", ", table.Select(pair => pair.Key + "=" + Format(pair.Value))) + "}";
            }

            List<object> list = value as List<object>;
            return list != null ? "[" + string.Join(", ", list.Select(Format)) + "]" : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class DDNA : Singleton<DDNA>
    {
        /// <summary>Every event that reached the service, oldest first (kept across NewStart).</summary>
        public static readonly List<RecordedEvent> RecordedEvents = new List<RecordedEvent>();

        public event Action OnNewSession;

        public Settings Settings { get; private set; }
        public string HashSecret { get; set; }
        public string ClientVersion { get; set; }
        public string PushNotificationToken { get; set; }
        public string AndroidRegistrationID { get; set; }
        public string UserID { get; private set; }
        public bool HasStarted { get; private set; }

        private DDNA()
        {
            Settings = new Settings();
        }

        internal static void NewStart()
        {
            Singleton<DDNA>.Forget();
            Singleton<SmartAds>.Forget();
        }

        public void SetLoggingLevel(Logger.Level level)
        {
        }

        public void StartSDK(string envKey, string collectURL, string engageURL)
        {
            StartSDK(envKey, collectURL, engageURL, UserID ?? Guid.NewGuid().ToString());
        }

        // Each start begins a new session for the user; SmartAds registers after the first one.
        public void StartSDK(string envKey, string collectURL, string engageURL, string userID)
        {
            bool first = !HasStarted;
            UserID = userID;
            HasStarted = true;

            if (OnNewSession != null) { OnNewSession(); }

            if (first)
            {
                SmartAds ads = Singleton<SmartAds>.Instance;
                ServiceQueue.Post(ads.Register);
            }
        }

        // Before the SDK starts an event is dropped, as the SDK does.
        public void RecordEvent(GameEvent gameEvent)
        {
            if (!HasStarted)
            {
                UnityEngine.Debug.LogWarning("DDNA: event " + gameEvent.Name + " dropped, the SDK has not started");
                return;
            }

            RecordedEvents.Add(new RecordedEvent { UserID = UserID, Name = gameEvent.Name, Parameters = gameEvent.Snapshot() });
        }

        public void RequestEngagement(Engagement engagement, Action<Engagement> onCompleted, Action<Exception> onError)
        {
            ServiceQueue.Post(() =>
            {
                if (onCompleted != null) { onCompleted(engagement); }
            });
        }

        // Events are kept in RecordedEvents; there is nothing to send.
        public void Upload()
        {
        }
    }

    // Plain device values of an Android phone.
    public static class ClientInfo
    {
        public static string Locale { get { return "en_US"; } }
        public static string LanguageCode { get { return "en"; } }
        public static string CountryCode { get { return "US"; } }
        public static string DeviceName { get { return "NorriZo Phone"; } }
        public static string DeviceType { get { return "MOBILE_PHONE"; } }
        public static string DeviceModel { get { return "NorriZo Phone"; } }
        public static string Manufacturer { get { return "NorriZo"; } }
        public static string OperatingSystem { get { return "ANDROID"; } }
        public static string OperatingSystemVersion { get { return "9"; } }
        public static string TimezoneOffset { get { return "+00"; } }
    }
}
