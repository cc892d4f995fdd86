// Stand-in for PlayFab's client API (plain, in-process game server): each call is answered on the next frame of
// the engine loop, from the state that PlayFabServer keeps. Accounts by Android device id, Facebook token and
// generic id; user data with its DataVersion; statistics and leaderboards; the "CheckIn" cloud script; receipts
// are accepted only when the Unity IAP stand-in issued them for a paid purchase.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using PlayFab.Json;
using StandIns;

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        private static string _sessionTicket;
        private static string _playFabId;

        private class Refusal : Exception
        {
            public PlayFabError Error;

            public Refusal(PlayFabErrorCode code, string message)
            {
                Error = new PlayFabError(code, message);
            }
        }

        public static bool IsClientLoggedIn()
        {
            return !string.IsNullOrEmpty(_sessionTicket);
        }

        internal static void NewStart()
        {
            _sessionTicket = null;
            _playFabId = null;
            PlayFabServer.Forget();
        }

        // The server handles the request now; the answer reaches the caller on the next frame.
        private static void Send<T>(Func<T> handle, Action<T> resultCallback, Action<PlayFabError> errorCallback) where T : class
        {
            T result = null;
            PlayFabError error = null;

            try
            {
                result = handle();
                PlayFabServer.Save();
            }
            catch (Refusal refusal)
            {
                error = refusal.Error;
            }

            ServiceQueue.Post(() =>
            {
                if (error != null)
                {
                    if (errorCallback != null) { errorCallback(error); }
                    return;
                }

                LoginResult login = result as LoginResult;

                if (login != null)
                {
                    _sessionTicket = login.SessionTicket;
                    _playFabId = login.PlayFabId;
                }

                if (resultCallback != null) { resultCallback(result); }
            });
        }

        private static ServerAccount Player()
        {
            ServerAccount account = IsClientLoggedIn() ? PlayFabServer.Find(a => a.PlayFabId == _playFabId) : null;

            if (account == null)
            {
                throw new Refusal(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
            }

            return account;
        }

        private static ServerAccount Account(string playFabId)
        {
            if (string.IsNullOrEmpty(playFabId))
            {
                return Player();
            }

            ServerAccount account = PlayFabServer.Find(a => a.PlayFabId == playFabId);

            if (account == null)
            {
                throw new Refusal(PlayFabErrorCode.AccountNotFound, "User not found");
            }

            return account;
        }

        private static Facebook.Unity.LocalFacebookUser FacebookUser(string accessToken)
        {
            Facebook.Unity.LocalFacebookUser user = Facebook.Unity.FB.UserForToken(accessToken);

            if (user == null)
            {
                throw new Refusal(PlayFabErrorCode.InvalidFacebookToken, "Invalid Facebook access token");
            }

            return user;
        }

        // The server reads the name and friends through the token, as it would from Facebook.
        private static void KeepFacebookUser(ServerAccount account, Facebook.Unity.LocalFacebookUser user)
        {
            account.FacebookId = user.Id;
            account.FacebookName = user.Name;
            account.FacebookFriendIds = user.Friends.Select(f => f.Id).ToList();
        }

        private static LoginResult Login(ServerAccount account, bool created, GetPlayerCombinedInfoRequestParams info)
        {
            LoginResult result = new LoginResult();
            result.SessionTicket = Guid.NewGuid().ToString("N");
            result.PlayFabId = account.PlayFabId;
            result.NewlyCreated = created;

            if (info != null)
            {
                result.InfoResultPayload = new GetPlayerCombinedInfoResultPayload();
                result.InfoResultPayload.UserDataVersion = account.DataVersion;

                if (info.GetUserData)
                {
                    result.InfoResultPayload.UserData = Records(account);
                }
            }

            return result;
        }

        private static Dictionary<string, UserDataRecord> Records(ServerAccount account)
        {
            return account.Data.ToDictionary(pair => pair.Key, pair => new UserDataRecord { Value = pair.Value });
        }

        private static UserFacebookInfo FacebookInfo(ServerAccount account)
        {
            return account.FacebookId == null ? null : new UserFacebookInfo { FacebookId = account.FacebookId, FullName = account.FacebookName };
        }

        private static List<ServerAccount> Friends(ServerAccount account)
        {
            return PlayFabServer.State.Accounts.Where(a => a != account && a.FacebookId != null && account.FacebookFriendIds.Contains(a.FacebookId)).ToList();
        }

        #region Login and account

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(() =>
            {
                ServerAccount account = PlayFabServer.Find(a => a.AndroidDeviceIds.Contains(request.AndroidDeviceId));
                bool created = false;

                if (account == null)
                {
                    if (request.CreateAccount != true)
                    {
                        throw new Refusal(PlayFabErrorCode.AccountNotFound, "User not found");
                    }

                    account = PlayFabServer.CreateAccount();
                    account.AndroidDeviceIds.Add(request.AndroidDeviceId);
                    created = true;
                }

                return Login(account, created, request.InfoRequestParameters);
            }, resultCallback, errorCallback);
        }

        public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(() =>
            {
                Facebook.Unity.LocalFacebookUser user = FacebookUser(request.AccessToken);
                ServerAccount account = PlayFabServer.Find(a => a.FacebookId == user.Id);
                bool created = false;

                if (account == null)
                {
                    if (request.CreateAccount != true)
                    {
                        throw new Refusal(PlayFabErrorCode.AccountNotFound, "User not found");
                    }

                    account = PlayFabServer.CreateAccount();
                    created = true;
                }

                KeepFacebookUser(account, user);
                return Login(account, created, request.InfoRequestParameters);
            }, resultCallback, errorCallback);
        }

        public static void LinkFacebookAccount(LinkFacebookAccountRequest request, Action<LinkFacebookAccountResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(() =>
            {
                ServerAccount account = Player();
                Facebook.Unity.LocalFacebookUser user = FacebookUser(request.AccessToken);

                if (PlayFabServer.Find(a => a != account && a.FacebookId == user.Id) != null)
                {
                    throw new Refusal(PlayFabErrorCode.LinkedAccountAlreadyClaimed, "Linked account already claimed");
                }

                if (account.FacebookId != null && account.FacebookId != user.Id)
                {
                    throw new Refusal(PlayFabErrorCode.AccountAlreadyLinked, "Account already linked");
                }

                KeepFacebookUser(account, user);
                return new LinkFacebookAccountResult();
            }, resultCallback, errorCallback);
        }

        public static void UnlinkAndroidDeviceID(UnlinkAndroidDeviceIDRequest request, Action<UnlinkAndroidDeviceIDResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(() =>
            {
                ServerAccount account = Player();
                // With no device id given, this unlinks the first id in the account's list,
                // whereas the real service uses the device that signed in most recently.
                string deviceId = request.AndroidDeviceId ?? account.AndroidDeviceIds.FirstOrDefault();

                if (deviceId == null || !account.AndroidDeviceIds.Remove(deviceId))
                {
                    throw new Refusal(PlayFabErrorCode.AccountNotFound, "Device not linked to this account");
                }

                return new UnlinkAndroidDeviceIDResult();
            }, resultCallback, errorCallback);
        }

        public static void AddGenericID(AddGenericIDRequest request, Action<AddGenericIDResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(() =>
            {
                ServerAccount account = Player();
                string genericId = request.GenericId.ServiceName + "/" + request.GenericId.UserId;

                if (PlayFabServer.Find(a => a != account && a.GenericIds.Contains(genericId)) != null)
                {
                    throw new Refusal(PlayFabErrorCode.LinkedAccountAlreadyClaimed, "Generic id already claimed");
                }

                if (!account.GenericIds.Contains(genericId))
                {
                    account.GenericIds.Add(genericId);
                }

                return new AddGenericIDResult();
            }, resultCallback, errorCallback);
        }

        public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(() =>
            {
                Player();
                ServerAccount account = Account(request.PlayFabId);
                UserAccountInfo info = new UserAccountInfo { PlayFabId = account.PlayFabId, FacebookInfo = FacebookInfo(account) };
                return new GetAccountInfoResult { AccountInfo = info };
            }, resultCallback, errorCallback);
        }

        #endregion
        #region Data and scripts

        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(() =>
            {
                ServerAccount account = Player();
                // GeneratePlayStreamEvent and FunctionParameter are ignored here; the real service
                // passes FunctionParameter to the script as its arguments and, when asked, writes
                // a PlayStream event.
                ExecuteCloudScriptResult result = new ExecuteCloudScriptResult { FunctionName = request.FunctionName };

                // "CheckIn" is the only function that exists here, while the real service runs
                // whichever handlers the title has uploaded.
                if (request.FunctionName == "CheckIn")
                {
                    // The title's script: is this the account's first check-in, and how many whole days since it.
                    DateTime now = DateTime.UtcNow;
                    bool isFirstTime = account.FirstCheckIn == null;

                    if (isFirstTime)
                    {
                        account.FirstCheckIn = now;
                    }

                    JsonObject answer = new JsonObject();
                    answer["isFirstTime"] = isFirstTime;
                    answer["daysSinceFirstCheckIn"] = (int)(now - account.FirstCheckIn.Value).TotalDays;
                    result.FunctionResult = answer;
                }
                else
                {
                    result.Error = new ScriptExecutionError { Error = "CloudScriptNotFound", Message = "No function named " + request.FunctionName + " was found to execute" };
                }

                return result;
            }, resultCallback, errorCallback);
        }

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(() =>
            {
                Player();
                ServerAccount account = Account(request.PlayFabId);
                GetUserDataResult result = new GetUserDataResult { DataVersion = account.DataVersion };
                bool unchanged = request.IfChangedFromDataVersion.HasValue && account.DataVersion <= request.IfChangedFromDataVersion.Value;
                result.Data = unchanged ? new Dictionary<string, UserDataRecord>() : Records(account);
                return result;
            }, resultCallback, errorCallback);
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(() =>
            {
                ServerAccount account = Player();

                if (request.Data != null && request.Data.Count > 0)
                {
                    foreach (KeyValuePair<string, string> pair in request.Data)
                    {
                        if (pair.Value == null)
                        {
                            account.Data.Remove(pair.Key);
                        }
                        else
                        {
                            account.Data[pair.Key] = pair.Value;
                        }
                    }

                    account.DataVersion++;
                }

                return new UpdateUserDataResult { DataVersion = account.DataVersion };
            }, resultCallback, errorCallback);
        }

        public static void GetTitleNews(GetTitleNewsRequest request, Action<GetTitleNewsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(() =>
            {
                Player();
                return new GetTitleNewsResult { News = PlayFabServer.ReadNews().Take(request.Count ?? 10).ToList() };
            }, resultCallback, errorCallback);
        }

        public static void GetTime(GetTimeRequest request, Action<GetTimeResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(() =>
            {
                Player();
                return new GetTimeResult { Time = DateTime.UtcNow };
            }, resultCallback, errorCallback);
        }

        public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(() =>
            {
                Player();
                Dictionary<string, string> data = PlayFabServer.ReadTitleData();

                if (request.Keys != null && request.Keys.Count > 0)
                {
                    data = data.Where(pair => request.Keys.Contains(pair.Key)).ToDictionary(pair => pair.Key, pair => pair.Value);
                }

                return new GetTitleDataResult { Data = data };
            }, resultCallback, errorCallback);
        }

        public static void GetContentDownloadUrl(GetContentDownloadUrlRequest request, Action<GetContentDownloadUrlResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(() =>
            {
                Player();
                return new GetContentDownloadUrlResult { URL = PlayFabServer.ContentUrl(request.Key) };
            }, resultCallback, errorCallback);
        }

        #endregion
        #region Social and leaderboards

        public static void GetFriendsList(GetFriendsListRequest request, Action<GetFriendsListResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(() =>
            {
                // Only Facebook friends who also have accounts here are listed, while the real
                // service also returns friends added through PlayFab itself.
                List<FriendInfo> friends = Friends(Player()).Select(a => new FriendInfo { FriendPlayFabId = a.PlayFabId, FacebookInfo = FacebookInfo(a) }).ToList();
                return new GetFriendsListResult { Friends = friends };
            }, resultCallback, errorCallback);
        }

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(() =>
            {
                ServerAccount account = Player();

                // A statistic created by the client keeps the last value sent.
                foreach (StatisticUpdate update in request.Statistics)
                {
                    account.Statistics[update.StatisticName] = new ServerStatistic { Value = update.Value, Sequence = ++PlayFabServer.State.StatisticUpdates };
                }

                return new UpdatePlayerStatisticsResult();
            }, resultCallback, errorCallback);
        }

        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(() =>
            {
                Player();
                List<PlayerLeaderboardEntry> ranking = Ranking(request.StatisticName, PlayFabServer.State.Accounts);
                return new GetLeaderboardResult { Leaderboard = ranking.Skip(request.StartPosition).Take(request.MaxResultsCount ?? 10).ToList() };
            }, resultCallback, errorCallback);
        }

        public static void GetFriendLeaderboard(GetFriendLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(() =>
            {
                List<PlayerLeaderboardEntry> ranking = Ranking(request.StatisticName, FriendsAndPlayer(request.IncludeFacebookFriends != false));
                return new GetLeaderboardResult { Leaderboard = ranking.Skip(request.StartPosition).Take(request.MaxResultsCount ?? 10).ToList() };
            }, resultCallback, errorCallback);
        }

        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(() =>
            {
                Player();
                ServerAccount account = Account(request.PlayFabId);
                List<PlayerLeaderboardEntry> ranking = Ranking(request.StatisticName, PlayFabServer.State.Accounts);
                return new GetLeaderboardAroundPlayerResult { Leaderboard = Around(ranking, account, request.MaxResultsCount ?? 10) };
            }, resultCallback, errorCallback);
        }

        public static void GetFriendLeaderboardAroundPlayer(GetFriendLeaderboardAroundPlayerRequest request, Action<GetFriendLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(() =>
            {
                ServerAccount account = Account(request.PlayFabId);
                List<PlayerLeaderboardEntry> ranking = Ranking(request.StatisticName, FriendsAndPlayer(true));
                return new GetFriendLeaderboardAroundPlayerResult { Leaderboard = Around(ranking, account, request.MaxResultsCount ?? 10) };
            }, resultCallback, errorCallback);
        }

        private static List<ServerAccount> FriendsAndPlayer(bool includeFacebookFriends)
        {
            ServerAccount account = Player();
            List<ServerAccount> accounts = includeFacebookFriends ? Friends(account) : new List<ServerAccount>();
            accounts.Add(account);
            return accounts;
        }

        // Highest value first; of equal values the earlier one ranks higher. Positions count from 0.
        private static List<PlayerLeaderboardEntry> Ranking(string statistic, IEnumerable<ServerAccount> accounts)
        {
            List<ServerAccount> ranked = accounts.Where(a => a.Statistics.ContainsKey(statistic))
                .OrderByDescending(a => a.Statistics[statistic].Value)
                .ThenBy(a => a.Statistics[statistic].Sequence)
                .ToList();

            return ranked.Select((a, i) => new PlayerLeaderboardEntry { PlayFabId = a.PlayFabId, StatValue = a.Statistics[statistic].Value, Position = i }).ToList();
        }

        // A window of entries with the player in its middle; a player without the statistic is listed last with 0.
        private static List<PlayerLeaderboardEntry> Around(List<PlayerLeaderboardEntry> ranking, ServerAccount account, int count)
        {
            int index = ranking.FindIndex(e => e.PlayFabId == account.PlayFabId);

            if (index < 0)
            {
                ranking.Add(new PlayerLeaderboardEntry { PlayFabId = account.PlayFabId, StatValue = 0, Position = ranking.Count });
                index = ranking.Count - 1;
            }

            int start = Math.Max(0, Math.Min(index - count / 2, ranking.Count - count));
            return ranking.Skip(start).Take(count).ToList();
        }

        #endregion
        #region Receipts

        public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request, Action<ValidateGooglePlayPurchaseResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(() =>
            {
                Player();
                // CurrencyCode and PurchasePrice are ignored here, while the real service records
                // them as the amount paid.
                bool issued = UnityEngine.Purchasing.StandardPurchasingModule.IssuedPaidReceipt(request.ReceiptJson, request.Signature);
                UseReceipt(issued, "GooglePlay:" + request.ReceiptJson);
                return new ValidateGooglePlayPurchaseResult();
            }, resultCallback, errorCallback);
        }

        public static void ValidateAmazonIAPReceipt(ValidateAmazonReceiptRequest request, Action<ValidateAmazonReceiptResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Send(() =>
            {
                Player();
                // UserId, CurrencyCode and PurchasePrice are ignored here, while the real service
                // sends UserId along with the receipt id to Amazon to verify it.
                bool issued = UnityEngine.Purchasing.StandardPurchasingModule.IssuedPaidTransaction(request.ReceiptId);
                UseReceipt(issued, "AmazonAppStore:" + request.ReceiptId);
                return new ValidateAmazonReceiptResult();
            }, resultCallback, errorCallback);
        }

        private static void UseReceipt(bool issued, string receipt)
        {
            if (!issued)
            {
                throw new Refusal(PlayFabErrorCode.InvalidReceipt, "Receipt is invalid");
            }

            if (PlayFabServer.State.UsedReceipts.Contains(receipt))
            {
                throw new Refusal(PlayFabErrorCode.ReceiptAlreadyUsed, "Receipt already used");
            }

            PlayFabServer.State.UsedReceipts.Add(receipt);
        }

        #endregion
    }
}
