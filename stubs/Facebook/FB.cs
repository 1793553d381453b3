// Stand-in for the Facebook SDK for Unity (Facebook.Unity): signs in the device's local account on a later frame and
// keeps its token on the device (PlayerPrefs), as the SDK does. The local account is 1000000000000001, "Local Player",
// unless PlayerPrefs names another ("FB.UserId", "FB.UserName"). Graph calls answer from that account: its profile and
// picture, photo posts and link shares succeed; the graph has no friends, so app requests to anyone fail and other
// users are unknown.
using System;
using System.Collections.Generic;
using System.Linq;
using StubsCommon;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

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

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public interface IShareResult : IResult
    {
        string PostId { get; }
    }

    public interface IAppRequestResult : IResult
    {
        string RequestID { get; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; internal set; }
        public string UserId { get; internal set; }
        public IEnumerable<string> Permissions { get; internal set; }
    }

    class Result : ILoginResult, IGraphResult, IShareResult, IAppRequestResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; } = "";
        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
        public AccessToken AccessToken { get; set; }
        public Texture2D Texture { get; set; }
        public string PostId { get; set; }
        public string RequestID { get; set; }
    }

    public static class FB
    {
        /// <summary>The local account the stand-in signs in, unless PlayerPrefs names another.</summary>
        public const string LocalUserId = "1000000000000001";
        public const string LocalUserName = "Local Player";
        const string TokenKey = "FB.Permissions";
        internal static string UserId => PlayerPrefs.GetString("FB.UserId", LocalUserId);
        internal static string UserName => PlayerPrefs.GetString("FB.UserName", LocalUserName);
        static int lastId;

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        /// <summary>Restores the token kept on the device, if any.</summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            AccessToken.CurrentAccessToken = PlayerPrefs.HasKey(TokenKey) ? Token(PlayerPrefs.GetString(TokenKey).Split(',')) : null;
            if (onInitComplete != null) NextFrame.Post(() => onInitComplete());
        }

        static AccessToken Token(IEnumerable<string> permissions) =>
            new AccessToken { TokenString = "local-token", UserId = UserId, Permissions = permissions.ToList() };

        /// <summary>Grants the asked permissions on top of those already granted.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            NextFrame.Post(() =>
            {
                var granted = (AccessToken.CurrentAccessToken?.Permissions ?? new string[0]).Union(permissions ?? new string[0]);
                var token = Token(granted);
                AccessToken.CurrentAccessToken = token;
                PlayerPrefs.SetString(TokenKey, string.Join(",", token.Permissions));
                callback?.Invoke(new Result { AccessToken = token });
            });
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            PlayerPrefs.DeleteKey(TokenKey);
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
            => NextFrame.Post(() => callback?.Invoke(Graph(query, method)));

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
            => API(query, method, callback);

        /// <summary>The graph as the local account sees it: itself ("me" or its id), its picture and its photos.</summary>
        static Result Graph(string query, HttpMethod method)
        {
            if (!IsLoggedIn) return new Result { Error = "An active access token must be used to query information about the current user." };
            string[] path = query.Split('?')[0].Trim('/').Split('/');
            string edge = path.Length > 1 ? path[1] : "";
            if (path[0] != "me" && path[0] != UserId) return new Result { Error = "Unsupported request. Object with ID '" + path[0] + "' does not exist." };
            if (method == HttpMethod.GET && edge == "")
                return new Result { ResultDictionary = new Dictionary<string, object> { { "id", UserId }, { "name", UserName } } };
            if (method == HttpMethod.GET && edge == "picture") return new Result { Texture = new Texture2D(128, 128) { name = "picture" } };
            if (method == HttpMethod.POST && edge == "photos")
            {
                string id = (++lastId).ToString();
                return new Result { ResultDictionary = new Dictionary<string, object> { { "id", id }, { "post_id", UserId + "_" + id } } };
            }
            return new Result { Error = "Unknown path components: /" + edge };
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            NextFrame.Post(() => callback?.Invoke(IsLoggedIn ? new Result { PostId = UserId + "_" + ++lastId } : new Result { Error = "Not logged in" }));
        }

        /// <summary>The graph has no friends: a request to anyone fails.</summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            NextFrame.Post(() => callback?.Invoke(new Result { Error = "Recipients are not friends of the sender: " + string.Join(",", to ?? new string[0]) }));
        }
    }
}
