// Stand-in for the PlayFab client SDK (PlayFab, PlayFab.ClientModels), the game's server: a plain in-process server.
// Every call answers through its callbacks on a later frame, from the server's data, kept in one file of the run's save
// folder (server.json, read when the run starts and written when it changes): the accounts by Facebook account (the
// Facebook stand-in's local account signs in), with their user data, statistics and friends; the codes and coupons with
// their items, uses, end date and who claimed them; the items a referral gives. Of the server's scripts (CloudScript) it
// has those the game calls; any other answers PlayFab's error for that case.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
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
        CouponAlreadyRedeemed = 1214,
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
            public string playFabId, facebookId, name;
            public Dictionary<string, UserDataRecord> data = new Dictionary<string, UserDataRecord>();
            public Dictionary<string, int> statistics = new Dictionary<string, int>();
            public List<string> friends = new List<string>();
            /// <summary>When this player last sent to another, by "kind:playFabId" (kind "item" or the help type).</summary>
            public Dictionary<string, DateTime> sent = new Dictionary<string, DateTime>();
            public string referredBy;
        }

        /// <summary>A code or coupon: its items (amount by item id), how many players may claim it, until when.</summary>
        internal class Code
        {
            public Dictionary<string, int> items = new Dictionary<string, int>();
            public int? uses;
            public DateTime? ends;
            public List<string> claimedBy = new List<string>();
        }

        internal class Data
        {
            public List<Account> accounts = new List<Account>();
            public Dictionary<string, Code> codes = new Dictionary<string, Code>();
            public Dictionary<string, Code> coupons = new Dictionary<string, Code>();
            public List<string> referralRewards = new List<string>();
        }

        static Data loaded;
        static string runFolder;
        internal static Account current;
        static string FilePath => Path.Combine(runFolder, "server.json");

        /// <summary>The data of the run (save folder), read from its file when the run starts.</summary>
        internal static Data data
        {
            get
            {
                if (runFolder != UnityEngine.Application.persistentDataPath)
                {
                    runFolder = UnityEngine.Application.persistentDataPath;
                    loaded = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Data>(File.ReadAllText(FilePath)) : new Data();
                    current = null;
                }
                return loaded;
            }
        }

        internal static void Save() =>
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(data, Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));

        internal static Account Find(Func<Account, bool> match) => data.accounts.FirstOrDefault(match);

        internal static bool LoggedIn(Action<PlayFabError> onError)
        {
            if (data.accounts.Contains(current)) return true;
            Fail(onError, PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
            return false;
        }

        internal static void Answer<T>(Action<T> onSuccess, Func<T> result) => NextFrame.Post(() => onSuccess?.Invoke(result()));
        internal static void Fail(Action<PlayFabError> onError, PlayFabErrorCode code, string message) =>
            NextFrame.Post(() => onError?.Invoke(new PlayFabError { Error = code, ErrorMessage = message }));

        /// <summary>
        /// Signs in only by the Facebook id it is given; the request's AccessToken and TitleId
        /// never reach it, while PlayFab checks the token with Facebook before it signs anyone in.
        /// </summary>
        internal static void Login(string facebookId, string name, bool create, Action<LoginResult> onSuccess, Action<PlayFabError> onError)
        {
            var account = Find(a => a.facebookId == facebookId);
            if (account == null)
            {
                if (!create) { Fail(onError, PlayFabErrorCode.AccountNotFound, "User not found"); return; }
                int n = data.accounts.Count;
                string id;
                do id = (0x1000_0000 + ++n).ToString("X"); while (Find(a => a.playFabId == id) != null);
                account = new Account { playFabId = id, facebookId = facebookId, name = name };
                data.accounts.Add(account);
                Save();
            }
            current = account;
            Answer(onSuccess, () => new LoginResult { PlayFabId = account.playFabId });
        }

        /// <summary>Why the player cannot claim the code ("claimed", "expired", "exceeded"), or null.</summary>
        internal static string Refusal(Code code) =>
            code.claimedBy.Contains(current.playFabId) ? "claimed" : code.ends < DateTime.UtcNow ? "expired" : code.claimedBy.Count >= code.uses ? "exceeded" : null;

        static bool SentToday(string key) => current.sent.TryGetValue(key, out var when) && when.Date == DateTime.UtcNow.Date;

        /// <summary>Runs a server script for the current player: its result, or null for a script the server does not have.</summary>
        internal static object RunScript(string name, JObject args)
        {
            string targetId = (string)args["targetId"], helpKey = args["helpType"] + ":" + targetId;
            Account target = Find(a => a.playFabId == targetId);
            switch (name)
            {
                case "canSendItemTo":
                    return new { can_send = !SentToday("item:" + targetId) };
                case "setAlreadySendItemTo":
                    current.sent["item:" + targetId] = DateTime.UtcNow;
                    Save();
                    return new { success = true };
                case "sendSocialHelp":
                    if (target == null || SentToday(helpKey)) return new { success = false };
                    current.sent[helpKey] = DateTime.UtcNow;
                    var mails = target.data.TryGetValue("mails", out var record) ? JArray.Parse(record.Value) : new JArray();
                    string help = (string)args["helpType"];
                    mails.Add(JObject.FromObject(new { title = char.ToUpper(help[0]) + help.Substring(1), senderName = current.name, senderId = current.facebookId, time = DateTime.Now, read = false, type = 1, items = new[] { "1 " + help } }));
                    target.data["mails"] = new UserDataRecord { Value = mails.ToString(Formatting.None), LastUpdated = DateTime.UtcNow };
                    Save();
                    return new { success = true };
                case "redeemCode":
                    if (!data.codes.TryGetValue((string)args["code"], out var code)) return new { result = "try_redeem" };
                    string refusal = Refusal(code);
                    if (refusal != null) return new { result = refusal };
                    code.claimedBy.Add(current.playFabId);
                    Save();
                    return new { result = "granted", data = new { ItemGrantResults = code.items.Select(item => new { ItemId = item.Key, UsesIncrementedBy = item.Value }) } };
                case "setReferral":
                    string fbId = (string)args["referrerFacebookId"];
                    Account referrer = Find(a => a.facebookId == fbId);
                    string reply = fbId == current.facebookId ? "referring_to_own" : referrer == null ? "target_id_not_found" : current.referredBy != null ? "already_referred" : "referral_success";
                    if (reply != "referral_success") return new { success = false, reply };
                    current.referredBy = referrer.playFabId;
                    Save();
                    return new { success = true, reply, rewards = string.Join("|", data.referralRewards) };
                case "sendFriendRequest":
                    Account friend = Find(a => a.facebookId == (string)args["facebookId"]);
                    if (friend == null || friend == current) return new { success = false };
                    if (!current.friends.Contains(friend.playFabId)) current.friends.Add(friend.playFabId);
                    if (!friend.friends.Contains(current.playFabId)) friend.friends.Add(current.playFabId);
                    Save();
                    return new { success = true };
            }
            return null;
        }
    }

    public static class PlayFabClientAPI
    {
        /// <summary>Signs in the Facebook stand-in's local account, the one whose token the game hands over.</summary>
        public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => Server.Login(Facebook.Unity.FB.UserId, Facebook.Unity.FB.UserName, request.CreateAccount ?? false, resultCallback, errorCallback);

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (!Server.LoggedIn(errorCallback)) return;
            // Another player's records are all returned here, since records carry no permission in
            // this stub, unlike PlayFab, which gives a client only the public data of other
            // players.
            var account = request.PlayFabId == null ? Server.current : Server.Find(a => a.playFabId == request.PlayFabId);
            if (account == null) { Server.Fail(errorCallback, PlayFabErrorCode.AccountNotFound, "No such player"); return; }
            var keys = request.Keys ?? account.data.Keys.ToList();
            Server.Answer(resultCallback, () => new GetUserDataResult { Data = keys.Where(account.data.ContainsKey).ToDictionary(k => k, k => account.data[k]) });
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (!Server.LoggedIn(errorCallback)) return;
            foreach (var kv in request.Data ?? new Dictionary<string, string>())
                Server.current.data[kv.Key] = new UserDataRecord { Value = kv.Value, LastUpdated = DateTime.UtcNow };
            Server.Save();
            Server.Answer(resultCallback, () => new UpdateUserDataResult());
        }

        public static void GetPlayerStatistics(GetPlayerStatisticsRequest request, Action<GetPlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (!Server.LoggedIn(errorCallback)) return;
            var stats = Server.current.statistics;
            var names = request.StatisticNames ?? stats.Keys.ToList();
            // Version is never set, so every statistic reads as version 0 here, while PlayFab
            // reports the version the statistic is at.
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
            Server.Save();
            Server.Answer(resultCallback, () => new UpdatePlayerStatisticsResult());
        }

        /// <summary>The player's friends with their display names (the account's name) and Facebook accounts.</summary>
        public static void GetFriendsList(GetFriendsListRequest request, Action<GetFriendsListResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (!Server.LoggedIn(errorCallback)) return;
            // IncludeFacebookFriends is ignored: only friends added through the sendFriendRequest
            // script are listed, unlike PlayFab, which with that flag also lists the player's
            // Facebook friends who play the title.
            var friends = Server.current.friends.Select(id => Server.Find(a => a.playFabId == id)).Where(a => a != null)
                .Select(a => new FriendInfo { FriendPlayFabId = a.playFabId, TitleDisplayName = a.name, FacebookInfo = new UserFacebookInfo { FacebookId = a.facebookId, FullName = a.name } }).ToList();
            Server.Answer(resultCallback, () => new GetFriendsListResult { Friends = friends });
        }

        /// <summary>Runs one of the server's scripts; its result is what the script returns, as JSON.</summary>
        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (!Server.LoggedIn(errorCallback)) return;
            // FunctionResult reaches the game as a Newtonsoft JObject, while the PlayFab SDK
            // deserializes it into its own JsonObject type.
            object result = Server.RunScript(request.FunctionName, JObject.FromObject(request.FunctionParameter ?? new object()));
            if (result == null) Server.Fail(errorCallback, PlayFabErrorCode.CloudScriptNotFound, "No CloudScript function " + request.FunctionName);
            else Server.Answer(resultCallback, () => new ExecuteCloudScriptResult { FunctionName = request.FunctionName, FunctionResult = JObject.FromObject(result) });
        }

        /// <summary>Grants a coupon the data holds once to each player; a spent or expired one is not found.</summary>
        public static void RedeemCoupon(RedeemCouponRequest request, Action<RedeemCouponResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (!Server.LoggedIn(errorCallback)) return;
            Server.data.coupons.TryGetValue(request.CouponCode, out var coupon);
            string refusal = coupon == null ? "not found" : Server.Refusal(coupon);
            if (refusal == "claimed") { Server.Fail(errorCallback, PlayFabErrorCode.CouponAlreadyRedeemed, "Coupon already redeemed"); return; }
            if (refusal != null) { Server.Fail(errorCallback, PlayFabErrorCode.CouponCodeNotFound, "Coupon code not found"); return; }
            coupon.claimedBy.Add(Server.current.playFabId);
            Server.Save();
            var items = coupon.items.Select(item => new ItemInstance { ItemId = item.Key, UsesIncrementedBy = item.Value }).ToList();
            Server.Answer(resultCallback, () => new RedeemCouponResult { GrantedItems = items });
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
