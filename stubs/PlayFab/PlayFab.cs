// Stand-in for the PlayFab client SDK (PlayFab, PlayFab.ClientModels), the game's server: a plain in-process server.
// Every call answers through its callbacks on a later frame, from data kept for the run (accounts and user data).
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
        internal class Account { public string playFabId; public Dictionary<string, UserDataRecord> data = new Dictionary<string, UserDataRecord>(); }
        internal static readonly Dictionary<string, Account> accountsByLogin = new Dictionary<string, Account>();
        internal static Account current;

        internal static void Answer<T>(Action<T> onSuccess, Func<T> result) => NextFrame.Post(() => onSuccess?.Invoke(result()));
        internal static void Fail(Action<PlayFabError> onError, PlayFabErrorCode code, string message) =>
            NextFrame.Post(() => onError?.Invoke(new PlayFabError { Error = code, ErrorMessage = message }));

        internal static void Login(string loginKey, bool create, Action<LoginResult> onSuccess, Action<PlayFabError> onError)
        {
            bool created = false;
            if (!accountsByLogin.TryGetValue(loginKey, out var account))
            {
                if (!create) { Fail(onError, PlayFabErrorCode.AccountNotFound, "User not found"); return; }
                account = new Account { playFabId = (0x1000_0000 + accountsByLogin.Count + 1).ToString("X") };
                accountsByLogin[loginKey] = account;
                created = true;
            }
            current = account;
            Answer(onSuccess, () => new LoginResult { PlayFabId = account.playFabId, NewlyCreated = created, SessionTicket = "session-" + account.playFabId });
        }
    }

    public static class PlayFabClientAPI
    {
        public static bool IsClientLoggedIn() => Server.current != null;

        public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => Server.Login("fb:" + request.AccessToken, request.CreateAccount ?? false, resultCallback, errorCallback);

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            var account = request.PlayFabId == null ? Server.current : Server.accountsByLogin.Values.FirstOrDefault(a => a.playFabId == request.PlayFabId);
            if (account == null) { Server.Fail(errorCallback, Server.current == null ? PlayFabErrorCode.NotAuthenticated : PlayFabErrorCode.AccountNotFound, "No such player"); return; }
            var keys = request.Keys ?? account.data.Keys.ToList();
            Server.Answer(resultCallback, () => new GetUserDataResult { Data = keys.Where(account.data.ContainsKey).ToDictionary(k => k, k => account.data[k]) });
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (Server.current == null) { Server.Fail(errorCallback, PlayFabErrorCode.NotAuthenticated, "Must be logged in"); return; }
            foreach (var kv in request.Data ?? new Dictionary<string, string>())
                Server.current.data[kv.Key] = new UserDataRecord { Value = kv.Value, LastUpdated = DateTime.UtcNow };
            Server.Answer(resultCallback, () => new UpdateUserDataResult());
        }
    }
}

namespace PlayFab.ClientModels
{
    public class LoginResult
    {
        public string PlayFabId;
        public bool NewlyCreated;
        public string SessionTicket;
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
}
