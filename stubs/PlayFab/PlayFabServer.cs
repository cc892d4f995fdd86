// Stand-in for the PlayFab game server's side (plain, in-process): the accounts, their user data, statistics and
// check-ins, kept in a JSON file under the data folder so that a second start meets the same server; title data
// and news read from a file that the host names. Not a PlayFab type: the host's hook into the stand-in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using PlayFab.ClientModels;
using StandIns;

namespace PlayFab
{
    public static class PlayFabServer
    {
        /// <summary>
        /// The title's data file, set by the host; empty: no title data and no news. Its shape:
        /// {"titleData": {"Key": "text" or any JSON value (given to the game as its JSON text)},
        ///  "news": [{"title": "...", "body": "...", "timestamp": "2020-01-31T12:00:00Z"}]}.
        /// Content for GetContentDownloadUrl lies in a folder "content" beside it (a file URL is answered).
        /// </summary>
        public static string TitleDataPath = string.Empty;

        /// <summary>The file that holds the server's state (accounts, user data, statistics).</summary>
        public static string StateFilePath
        {
            get { return Path.Combine(ServiceQueue.DataFolder, "playfab-server.json"); }
        }

        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
        private static ServerState _state;
        private static string _statePath;

        internal static ServerState State
        {
            get
            {
                string path = StateFilePath;

                if (_state == null || _statePath != path)
                {
                    _statePath = path;
                    _state = File.Exists(path) ? JsonSerializer.Deserialize<ServerState>(File.ReadAllText(path), Options) : new ServerState();
                }

                return _state;
            }
        }

        internal static void Save()
        {
            if (_state == null)
            {
                return;
            }

            File.WriteAllText(_statePath, JsonSerializer.Serialize(_state, Options));
        }

        // The next start reads the file again.
        internal static void Forget()
        {
            _state = null;
        }

        internal static ServerAccount Find(Func<ServerAccount, bool> match)
        {
            return State.Accounts.FirstOrDefault(match);
        }

        internal static ServerAccount CreateAccount()
        {
            ServerAccount account = new ServerAccount();
            account.PlayFabId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant();
            State.Accounts.Add(account);
            return account;
        }

        internal static Dictionary<string, string> ReadTitleData()
        {
            Dictionary<string, string> data = new Dictionary<string, string>();

            using (JsonDocument file = ReadTitleFile())
            {
                JsonElement titleData;

                if (file != null && file.RootElement.TryGetProperty("titleData", out titleData))
                {
                    foreach (JsonProperty entry in titleData.EnumerateObject())
                    {
                        data[entry.Name] = entry.Value.ValueKind == JsonValueKind.String ? entry.Value.GetString() : entry.Value.GetRawText();
                    }
                }
            }

            return data;
        }

        internal static List<TitleNewsItem> ReadNews()
        {
            List<TitleNewsItem> news = new List<TitleNewsItem>();

            using (JsonDocument file = ReadTitleFile())
            {
                JsonElement items;

                if (file != null && file.RootElement.TryGetProperty("news", out items))
                {
                    foreach (JsonElement item in items.EnumerateArray())
                    {
                        TitleNewsItem newsItem = new TitleNewsItem();
                        newsItem.Title = Text(item, "title");
                        newsItem.Body = Text(item, "body");
                        string timestamp = Text(item, "timestamp");
                        newsItem.Timestamp = timestamp == null ? DateTime.MinValue : DateTime.Parse(timestamp, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
                        news.Add(newsItem);
                    }
                }
            }

            return news;
        }

        internal static string ContentUrl(string key)
        {
            string folder = string.IsNullOrEmpty(TitleDataPath) ? Path.Combine(ServiceQueue.DataFolder, "playfab-content") : Path.Combine(Path.GetDirectoryName(Path.GetFullPath(TitleDataPath)), "content");
            return new Uri(Path.GetFullPath(Path.Combine(folder, key))).AbsoluteUri;
        }

        private static JsonDocument ReadTitleFile()
        {
            if (string.IsNullOrEmpty(TitleDataPath) || !File.Exists(TitleDataPath))
            {
                return null;
            }

            return JsonDocument.Parse(File.ReadAllText(TitleDataPath));
        }

        private static string Text(JsonElement item, string name)
        {
            JsonElement value;
            return item.TryGetProperty(name, out value) ? value.GetString() : null;
        }
    }

    internal class ServerState
    {
        public List<ServerAccount> Accounts = new List<ServerAccount>();
        public List<string> UsedReceipts = new List<string>();
        public long StatisticUpdates;
    }

    internal class ServerAccount
    {
        public string PlayFabId;
        public List<string> AndroidDeviceIds = new List<string>();
        public List<string> GenericIds = new List<string>();
        public string FacebookId;
        public string FacebookName;
        public List<string> FacebookFriendIds = new List<string>();
        public Dictionary<string, string> Data = new Dictionary<string, string>();
        public uint DataVersion;
        public Dictionary<string, ServerStatistic> Statistics = new Dictionary<string, ServerStatistic>();
        public DateTime? FirstCheckIn;
    }

    internal class ServerStatistic
    {
        public int Value;
        // Order of the update: of two equal values the earlier ranks higher.
        public long Sequence;
    }
}
