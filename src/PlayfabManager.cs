using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

/// <summary>
/// The game's server account (PlayFab): sign-in with Facebook, the cloud copy of the save, the data visitors see
/// (user data "decorItemLevel", "wishlist", "catItem"), statistics, and the server's scripts for gifts, social help,
/// codes and referrals.
/// </summary>
public partial class PlayfabManager
{
    const string SaveKey = "save";
    const string WishlistKey = "wishlist";

    public static bool IsLoggedIn;

    public event Action<LoginResult> LoggedIn;
    public event Action<string> UpdatedWishlist;

    /// <summary>
    /// Signs in with the Facebook account and compares the cloud save with this device's: no cloud save yet (it is
    /// uploaded), the same save, a different save of a named player (the player chooses), or a cloud save taken
    /// because this device has no player yet.
    /// </summary>
    public void LoginWithCloudChecking(Action<LoginResult> onNoCloudSave, Action<LoginResult> onSameSave, Action<LoginResult> onDifferentSave, Action<LoginResult> onCloudSaveLoaded, Action<PlayFabError> onError)
    {
        var request = new LoginWithFacebookRequest { AccessToken = AccessToken.CurrentAccessToken.TokenString, CreateAccount = true };
        PlayFabClientAPI.LoginWithFacebook(request, loginResult =>
        {
            IsLoggedIn = true;
            if (LoggedIn != null) LoggedIn(loginResult);

            PlayFabClientAPI.GetUserData(new GetUserDataRequest { Keys = new List<string> { SaveKey } }, dataResult =>
            {
                UserDataRecord cloud;
                string local = JsonConvert.SerializeObject(SaveManager.playerData);
                if (!dataResult.Data.TryGetValue(SaveKey, out cloud))
                {
                    SaveToCloud(local);
                    onNoCloudSave(loginResult);
                }
                else if (JToken.DeepEquals(JToken.Parse(cloud.Value), JToken.Parse(local)))
                {
                    onSameSave(loginResult);
                }
                else if (SaveManager.playerData.playerName == null)
                {
                    SaveManager.playerData = JsonConvert.DeserializeObject<PlayerData>(cloud.Value, SaveManager.settings);
                    SaveManager.SaveGame(true, false);
                    onCloudSaveLoaded(loginResult);
                }
                else
                {
                    onDifferentSave(loginResult);
                    OfferSaveChoice(cloud, loginResult, onSameSave, onCloudSaveLoaded);
                }
            }, onError);
        }, onError);
    }

    /// <summary>
    /// Shows this device's save and the cloud save side by side; keeping the local one uploads it (then
    /// onLocalKept), taking the cloud one replaces the local save (then onCloudLoaded). Written in
    /// PlayfabManagerSaveChoice.cs, which joins the build with PlayerDataView.
    /// </summary>
    partial void OfferSaveChoice(UserDataRecord cloud, LoginResult loginResult, Action<LoginResult> onLocalKept, Action<LoginResult> onCloudLoaded);

    public void SaveToCloud(string json)
    {
        UpdateUserData(SaveKey, json);
    }

    /// <summary>Writes one key of the player's user data on the server.</summary>
    public void UpdateUserData(string key, string value, Action<UpdateUserDataResult> onSuccess = null, Action<PlayFabError> onError = null)
    {
        PlayFabClientAPI.UpdateUserData(new UpdateUserDataRequest { Data = new Dictionary<string, string> { { key, value } } }, onSuccess, onError);
    }

    /// <summary>
    /// Runs onLoggedIn once signed in to the server. When not signed in: with login, signs in through Facebook
    /// (with cloud checking) first; without, or when that fails, runs onFailed.
    /// </summary>
    public void EnsureLoggedIn(Action onLoggedIn, Action onFailed = null, bool login = true)
    {
        Action failed = () =>
        {
            if (onFailed != null) onFailed();
        };
        if (IsLoggedIn) onLoggedIn();
        else if (!login) failed();
        else Singleton<Core>.Instance.facebookManager.EnsureLoggedIn(() =>
            LoginWithCloudChecking(r => onLoggedIn(), r => onLoggedIn(), r => { }, r => onLoggedIn(), e => failed()), failed, true);
    }

    /// <summary>Reads what a visitor sees of another player: decor, wishlist and cat outfit.</summary>
    public void GetVisitingData(string playfabId, Action<GetUserDataResult> onSuccess, Action<PlayFabError> onError)
    {
        var keys = new List<string> { "decorItemLevel", WishlistKey, "catItem" };
        PlayFabClientAPI.GetUserData(new GetUserDataRequest { PlayFabId = playfabId, Keys = keys }, onSuccess, onError);
    }

    public void GetWishlist(Action<GetUserDataResult> onSuccess, Action<PlayFabError> onError)
    {
        PlayFabClientAPI.GetUserData(new GetUserDataRequest { Keys = new List<string> { WishlistKey } }, onSuccess, onError);
    }

    public void AddToWishlist(string itemName, Action<UpdateUserDataResult> onSuccess, Action<PlayFabError> onError)
    {
        ChangeWishlist(slots => { int free = Array.IndexOf(slots, string.Empty); if (free >= 0) slots[free] = itemName; return free >= 0; }, onSuccess, onError);
    }

    public void RemoveFromWishlist(int slotIdx, Action<UpdateUserDataResult> onSuccess, Action<PlayFabError> onError)
    {
        ChangeWishlist(slots => { slots[slotIdx] = string.Empty; return true; }, onSuccess, onError);
    }

    void ChangeWishlist(Func<string[], bool> change, Action<UpdateUserDataResult> onSuccess, Action<PlayFabError> onError)
    {
        GetWishlist(result =>
        {
            UserDataRecord record;
            string[] slots = (result.Data.TryGetValue(WishlistKey, out record) ? record.Value : ",,,,").Split(',');
            if (!change(slots))
            {
                onError(new PlayFabError { Error = PlayFabErrorCode.Unknown, ErrorMessage = "Wishlist is full" });
                return;
            }
            string wishlist = string.Join(",", slots);
            UpdateUserData(WishlistKey, wishlist, updated =>
            {
                if (UpdatedWishlist != null) UpdatedWishlist(wishlist);
                onSuccess(updated);
            }, onError);
        }, onError);
    }

    /// <summary>Stores the cat's outfit for visitors: "catItem" holds each category's level minus one (-1 is none).</summary>
    public void UpdateCatData(List<int> catCostumeLevel, Action<UpdateUserDataResult> onSuccess = null, Action<PlayFabError> onError = null)
    {
        string catItem = string.Join(",", catCostumeLevel.Select(level => level - 1));
        UpdateUserData("catItem", catItem, onSuccess, onError);
    }

    /// <summary>Stores the decor in use for visitors ("decorItemLevel", DecorManager.GetVariants()).</summary>
    public void UpdateDecorData(string variants)
    {
        UpdateUserData("decorItemLevel", variants);
    }

    /// <summary>The player's friends on the server, with their Facebook accounts.</summary>
    public void GetFriends(Action<List<FriendInfo>> onSuccess, Action<PlayFabError> onError)
    {
        PlayFabClientAPI.GetFriendsList(new GetFriendsListRequest { IncludeFacebookFriends = true }, result => onSuccess(result.Friends), onError);
    }

    /// <summary>Adds the amounts to the player's statistics of those names.</summary>
    public void AddToStatistic(List<string> names, List<int> amounts)
    {
        PlayFabClientAPI.GetPlayerStatistics(new GetPlayerStatisticsRequest { StatisticNames = names }, result =>
        {
            var updates = names.Select((name, i) => new StatisticUpdate
            {
                StatisticName = name,
                Value = amounts[i] + result.Statistics.Where(s => s.StatisticName == name).Sum(s => s.Value)
            }).ToList();
            PlayFabClientAPI.UpdatePlayerStatistics(new UpdatePlayerStatisticsRequest { Statistics = updates }, null, null);
        }, null);
    }

    void RunCloudScript(string functionName, object args, Action<ExecuteCloudScriptResult> onSuccess, Action<PlayFabError> onError)
    {
        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest { FunctionName = functionName, FunctionParameter = args }, onSuccess, onError);
    }

    /// <summary>Asks the server whether an item may be sent to that player today ({"can_send": bool}).</summary>
    public void GetCanSendItemTo(string playfabId, Action<ExecuteCloudScriptResult> onSuccess, Action<PlayFabError> onError)
    {
        RunCloudScript("canSendItemTo", new { targetId = playfabId }, onSuccess, onError);
    }

    public void SetAlreadySendItemTo(string playfabId, Action<ExecuteCloudScriptResult> onSuccess, Action<PlayFabError> onError)
    {
        RunCloudScript("setAlreadySendItemTo", new { targetId = playfabId }, onSuccess, onError);
    }

    /// <summary>Sends a friend help ("energy" or "magnifier"); {"success": false} when today's limit is reached.</summary>
    public void SendSocialHelp(string playfabId, string helpType, Action<ExecuteCloudScriptResult> onSuccess, Action<PlayFabError> onError)
    {
        RunCloudScript("sendSocialHelp", new { targetId = playfabId, helpType }, onSuccess, onError);
    }

    /// <summary>Redeems a code on the server ({"result": granted, exceeded, expired, claimed, try_redeem …}).</summary>
    public void RedeemCode(string code, Action<ExecuteCloudScriptResult> onSuccess, Action<PlayFabError> onError)
    {
        RunCloudScript("redeemCode", new { code }, onSuccess, onError);
    }

    public void RedeemCoupon(string code, Action<RedeemCouponResult> onSuccess, Action<PlayFabError> onError)
    {
        PlayFabClientAPI.RedeemCoupon(new RedeemCouponRequest { CouponCode = code }, onSuccess, onError);
    }

    /// <summary>Names the player who referred this one ({"success", "reply", "rewards": "a|b"}).</summary>
    public void SetReferral(string fbId, Action<ExecuteCloudScriptResult> onSuccess, Action<PlayFabError> onError)
    {
        RunCloudScript("setReferral", new { referrerFacebookId = fbId }, onSuccess, onError);
    }

    public void SendFriendRequestAfterReferral(string fbId)
    {
        RunCloudScript("sendFriendRequest", new { facebookId = fbId }, null, error =>
            Debug.LogWarning("PlayfabManager.SendFriendRequestAfterReferral() : " + error.ErrorMessage));
    }
}
