// Stand-in for the PlayFab client SDK (PlayFab, PlayFab.ClientModels), the game's server: a plain in-process server.
// Every call answers through its callbacks on a later frame, from data kept for the run (accounts, user data and
// statistics, and no friends; a run is one save folder: the host's, or one test's). It has no server scripts (CloudScript) and no
// coupons: those calls answer with PlayFab's error for that case.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using StubsCommon;

namespace PlayFab
{
    public enum PlayFabErrorCode
    {
        Unknown = 1,
        Success = 0,
        NotAuthenticated = 1074,
        AccountNotFound = 1001,
        CouponCodeNotFound = 1141,
        CouponCodeAlreadyExists = 1142,
        CloudScriptNotFound = 1125,
    }

    public class PlayFabError
    {
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        public int HttpCode = 400;
        public string GenerateErrorReport() => $"{Error}: {ErrorMessage}";
    }

    /// <summary>The server's data for the run.</summary>
    static class Server
    {
        internal class Account
        {
            public string playFabId;
            public Dictionary<string, UserDataRecord> data = new Dictionary<string, UserDataRecord>();
            public Dictionary<string, int> statistics = new Dictionary<string, int>();
        }
        static Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        static string runFolder;
        internal static Account current;

        /// <summary>The accounts by login key; a new run (save folder) starts with none.</summary>
        internal static Dictionary<string, Account> accountsByLogin
        {
            get
            {
                if (runFolder != UnityEngine.Application.persistentDataPath)
                {
                    runFolder = UnityEngine.Application.persistentDataPath;
                    accounts = new Dictionary<string, Account>();
                    current = null;
                }
                return accounts;
            }
        }

        internal static bool LoggedIn(Action<PlayFabError> onError)
        {
            if (accountsByLogin.ContainsValue(current)) return true;
            Fail(onError, PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
            return false;
        }

        internal static void Answer<T>(Action<T> onSuccess, Func<T> result) => NextFrame.Post(() => onSuccess?.Invoke(result()));
        internal static void Fail(Action<PlayFabError> onError, PlayFabErrorCode code, string message) =>
            NextFrame.Post(() => onError?.Invoke(new PlayFabError { Error = code, ErrorMessage = message }));

        internal static void Login(string loginKey, bool create, Action<LoginResult> onSuccess, Action<PlayFabError> onError)
        {
            if (!accountsByLogin.TryGetValue(loginKey, out var account))
            {
                if (!create) { Fail(onError, PlayFabErrorCode.AccountNotFound, "User not found"); return; }
                account = new Account { playFabId = (0x1000_0000 + accountsByLogin.Count + 1).ToString("X") };
                accountsByLogin[loginKey] = account;
            }
            current = account;
            Answer(onSuccess, () => new LoginResult { PlayFabId = account.playFabId });
        }
    }

    public static class PlayFabClientAPI
    {
        public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => Server.Login("fb:" + request.AccessToken, request.CreateAccount ?? false, resultCallback, errorCallback);

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (!Server.LoggedIn(errorCallback)) return;
            var account = request.PlayFabId == null ? Server.current : Server.accountsByLogin.Values.FirstOrDefault(a => a.playFabId == request.PlayFabId);
            if (account == null) { Server.Fail(errorCallback, PlayFabErrorCode.AccountNotFound, "No such player"); return; }
            var keys = request.Keys ?? account.data.Keys.ToList();
            Server.Answer(resultCallback, () => new GetUserDataResult { Data = keys.Where(account.data.ContainsKey).ToDictionary(k => k, k => account.data[k]) });
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (!Server.LoggedIn(errorCallback)) return;
            foreach (var kv in request.Data ?? new Dictionary<string, string>())
                Server.current.data[kv.Key] = new UserDataRecord { Value = kv.Value, LastUpdated = DateTime.UtcNow };
            Server.Answer(resultCallback, () => new UpdateUserDataResult());
        }

        public static void GetPlayerStatistics(GetPlayerStatisticsRequest request, Action<GetPlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (!Server.LoggedIn(errorCallback)) return;
            var stats = Server.current.statistics;
            var names = request.StatisticNames ?? stats.Keys.ToList();
            Server.Answer(resultCallback, () => new GetPlayerStatisticsResult
            {
                Statistics = names.Where(stats.ContainsKey).Select(n => new StatisticValue { StatisticName = n, Value = stats[n] }).ToList()
            });
        }

        /// <summary>Sets each statistic to the value given (PlayFab's default aggregation, "Last").</summary>
        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (!Server.LoggedIn(errorCallback)) return;
            foreach (var update in request.Statistics) Server.current.statistics[update.StatisticName] = update.Value;
            Server.Answer(resultCallback, () => new UpdatePlayerStatisticsResult());
        }

        /// <summary>The player's friends: accounts here make no friends, so the list is empty.</summary>
        public static void GetFriendsList(GetFriendsListRequest request, Action<GetFriendsListResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (Server.LoggedIn(errorCallback)) Server.Answer(resultCallback, () => new GetFriendsListResult { Friends = new List<FriendInfo>() });
        }

        /// <summary>No CloudScript is published on this server.</summary>
        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (Server.LoggedIn(errorCallback)) Server.Fail(errorCallback, PlayFabErrorCode.CloudScriptNotFound, "No CloudScript revision found for this title");
        }

        /// <summary>This server has no coupons.</summary>
        public static void RedeemCoupon(RedeemCouponRequest request, Action<RedeemCouponResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (Server.LoggedIn(errorCallback)) Server.Fail(errorCallback, PlayFabErrorCode.CouponCodeNotFound, "Coupon code not found");
        }
    }
}

namespace PlayFab.ClientModels
{
    public class LoginResult
    {
        public string PlayFabId;
    }

    public class LoginWithFacebookRequest
    {
        public string AccessToken;
        public bool? CreateAccount;
        public string TitleId;
    }

    public class UserDataRecord
    {
        public string Value;
        public DateTime LastUpdated;
    }

    public class GetUserDataRequest
    {
        public List<string> Keys;
        public string PlayFabId;
    }

    public class GetUserDataResult
    {
        public Dictionary<string, UserDataRecord> Data;
    }

    public class UpdateUserDataRequest
    {
        public Dictionary<string, string> Data;
    }

    public class UpdateUserDataResult { }

    public class StatisticValue
    {
        public string StatisticName;
        public int Value;
        public uint Version;
    }

    public class GetPlayerStatisticsRequest
    {
        public List<string> StatisticNames;
    }

    public class GetPlayerStatisticsResult
    {
        public List<StatisticValue> Statistics;
    }

    public class StatisticUpdate
    {
        public string StatisticName;
        public int Value;
        public uint? Version;
    }

    public class UpdatePlayerStatisticsRequest
    {
        public List<StatisticUpdate> Statistics;
    }

    public class UpdatePlayerStatisticsResult { }

    public class ExecuteCloudScriptRequest
    {
        public string FunctionName;
        public object FunctionParameter;
        public bool? GeneratePlayStreamEvent;
    }

    public class ScriptExecutionError
    {
        public string Error;
        public string Message;
        public string StackTrace;
    }

    public class ExecuteCloudScriptResult
    {
        public string FunctionName;
        public object FunctionResult;
        public ScriptExecutionError Error;
    }

    public class RedeemCouponRequest
    {
        public string CouponCode;
        public string CatalogVersion;
    }

    public class ItemInstance
    {
        public string ItemId;
        public string ItemInstanceId;
        public List<string> BundleContents;
        public int? UsesIncrementedBy;
    }

    public class GetFriendsListRequest
    {
        public bool? IncludeFacebookFriends;
    }

    public class UserFacebookInfo
    {
        public string FacebookId;
        public string FullName;
    }

    public class FriendInfo
    {
        public string FriendPlayFabId;
        public string TitleDisplayName;
        public UserFacebookInfo FacebookInfo;
    }

    public class GetFriendsListResult
    {
        public List<FriendInfo> Friends;
    }

    public class RedeemCouponResult
    {
        public List<ItemInstance> GrantedItems;
    }
}
