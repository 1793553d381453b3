using System;
using System.Collections.Generic;
using Facebook.Unity;
using Newtonsoft.Json;
using PlayFab;
using PlayFab.ClientModels;

/// <summary>
/// The game's server account (PlayFab): sign-in with Facebook and the cloud copy of the save.
/// </summary>
public class PlayfabManager
{
    const string SaveKey = "save";

    public static bool IsLoggedIn;

    public event Action<LoginResult> LoggedIn;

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
                else if (cloud.Value == local)
                {
                    onSameSave(loginResult);
                }
                else if (SaveManager.playerData.playerName == null)
                {
                    SaveManager.playerData = JsonConvert.DeserializeObject<PlayerData>(cloud.Value);
                    SaveManager.SaveGame(true, false);
                    onCloudSaveLoaded(loginResult);
                }
                else
                {
                    onDifferentSave(loginResult);
                }
            }, onError);
        }, onError);
    }

    public void SaveToCloud(string json)
    {
        PlayFabClientAPI.UpdateUserData(new UpdateUserDataRequest { Data = new Dictionary<string, string> { { SaveKey, json } } }, null, null);
    }

    // Wishlist: five comma-separated slots in the user data "wishlist".
    public event Action<string> UpdatedWishlist;

    /// <summary>Runs onLoggedIn when signed in to the game's server; else onFail, or asks to sign in when there is none.</summary>
    public void EnsureLoggedIn(Action onLoggedIn, Action onFail = null, bool askToLogin = true)
    {
        if (IsLoggedIn) onLoggedIn();
        else if (onFail != null) onFail();
        else if (askToLogin) Singleton<Core>.Instance.windowManager.ShowInfo(Lean.Localization.LeanLocalization.GetTranslationText("facebook_login_required"));
    }

    public void GetWishlist(Action<GetUserDataResult> onSuccess, Action<PlayFabError> onError)
    {
        PlayFabClientAPI.GetUserData(new GetUserDataRequest { Keys = new List<string> { "wishlist" } }, onSuccess, onError);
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
            string[] slots = (result.Data.TryGetValue("wishlist", out record) ? record.Value : ",,,,").Split(',');
            if (!change(slots))
            {
                onError(new PlayFabError { Error = PlayFabErrorCode.Unknown, ErrorMessage = "Wishlist is full" });
                return;
            }
            string wishlist = string.Join(",", slots);
            PlayFabClientAPI.UpdateUserData(new UpdateUserDataRequest { Data = new Dictionary<string, string> { { "wishlist", wishlist } } }, updated =>
            {
                if (UpdatedWishlist != null) UpdatedWishlist(wishlist);
                onSuccess(updated);
            }, onError);
        }, onError);
    }
}
