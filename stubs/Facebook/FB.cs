// Stand-in for the Facebook SDK for Unity (Facebook.Unity): signs in one local account on a later frame.
using System;
using System.Collections.Generic;
using StubsCommon;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; internal set; }
        public string UserId { get; internal set; }
        public IEnumerable<string> Permissions { get; internal set; }
    }

    class Result : ILoginResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; } = "";
        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
        public AccessToken AccessToken { get; set; }
    }

    public static class FB
    {
        /// <summary>The one local account the stand-in signs in.</summary>
        public const string LocalUserId = "1000000000000001";
        public const string LocalUserName = "Local Player";

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null) NextFrame.Post(() => onInitComplete());
        }

        public static void ActivateApp() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            NextFrame.Post(() =>
            {
                var token = new AccessToken { TokenString = "local-token", UserId = LocalUserId, Permissions = permissions ?? new string[0] };
                AccessToken.CurrentAccessToken = token;
                callback?.Invoke(new Result { AccessToken = token });
            });
        }

        public static void LogOut() => AccessToken.CurrentAccessToken = null;
    }
}
