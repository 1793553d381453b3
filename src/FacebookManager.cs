using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Signs the player in and out of Facebook, keeps the account's name and picture, and posts for the player:
/// screenshots, the wishlist and gifts to friends.
/// </summary>
public class FacebookManager
{
    const string StoreUrl = "https://play.google.com/store/apps/details?id=com.example.homedesigner";

    public event Action<string> LoggedIn;
    public event Action LoggedOut;
    public event Action<Sprite> PictureUpdated;
    public event Action<string> FacebookNameUpdated;
    /// <summary>A post of this kind went up ("ho_play", "level", "achievement", "screenshot").</summary>
    public event Action<string> Shared;

    public string FbName;
    public Sprite displayPicSprite;

    public FacebookManager()
    {
        FB.Init(() =>
        {
            if (FB.IsLoggedIn) FetchProfile();
        });
    }

    public bool IsLoggedIn
    {
        get { return FB.IsLoggedIn; }
    }

    public void Login()
    {
        Login(null, null);
    }

    void Login(Action onLoggedIn, Action onFailed)
    {
        FB.LogInWithReadPermissions(new List<string> { "public_profile", "email", "user_friends" }, result =>
        {
            if (!string.IsNullOrEmpty(result.Error) || result.Cancelled || result.AccessToken == null)
            {
                if (onFailed != null) onFailed();
                return;
            }

            SaveManager.playerData.facebookID = result.AccessToken.UserId;
            SaveManager.SaveGame(true, false);
            if (LoggedIn != null) LoggedIn(result.AccessToken.UserId);
            FetchProfile();
            if (onLoggedIn != null) onLoggedIn();
        });
    }

    public void Logout()
    {
        FB.LogOut();
        PlayfabManager.IsLoggedIn = false;
        FbName = null;
        displayPicSprite = null;
        if (LoggedOut != null) LoggedOut();
    }

    /// <summary>Runs onLoggedIn when signed in; otherwise signs in first when login is true, else runs onFailed.</summary>
    public void EnsureLoggedIn(Action onLoggedIn, Action onFailed = null, bool login = true)
    {
        if (IsLoggedIn) onLoggedIn();
        else if (login) Login(onLoggedIn, onFailed);
        else if (onFailed != null) onFailed();
    }

    /// <summary>Runs onGranted once the player has let the game see their friends, asking for it when needed.</summary>
    public void CheckFriendsPermission(Action onGranted)
    {
        Func<AccessToken, bool> granted = token => token != null && token.Permissions.Contains("user_friends");
        if (granted(AccessToken.CurrentAccessToken))
        {
            onGranted();
            return;
        }
        FB.LogInWithReadPermissions(new List<string> { "user_friends" }, result =>
        {
            if (granted(result.AccessToken)) onGranted();
        });
    }

    /// <summary>Reads the account's name and picture, then tells the listeners.</summary>
    void FetchProfile()
    {
        FB.API("/me?fields=name", HttpMethod.GET, result =>
        {
            if (!string.IsNullOrEmpty(result.Error)) return;
            FbName = result.ResultDictionary["name"] as string;
            if (FacebookNameUpdated != null) FacebookNameUpdated(FbName);
        });
        FB.API("/me/picture?type=square&width=128&height=128", HttpMethod.GET, result =>
        {
            if (result.Texture == null) return;
            displayPicSprite = Sprite.Create(result.Texture, new Rect(0, 0, result.Texture.width, result.Texture.height), new Vector2(0.5f, 0.5f));
            if (PictureUpdated != null) PictureUpdated(displayPicSprite);
        });
    }

    /// <summary>Posts a screenshot (PNG data) to the player's photos; onPosted runs once it is up.</summary>
    public void PostScreenshot(byte[] pngData, string fileName, Action onPosted)
    {
        WWWForm form = new WWWForm();
        form.AddBinaryData("image", pngData, fileName);
        FB.API("/me/photos", HttpMethod.POST, result =>
        {
            if (string.IsNullOrEmpty(result.Error) && !result.Cancelled) { onPosted(); TriggerShared("screenshot"); }
            else Debug.LogWarning("FacebookManager.PostScreenshot() : " + result.Error);
        }, form);
    }

    public void TriggerShared(string kind) { if (Shared != null) Shared(kind); }

    /// <summary>Sends a friend an item as an app request whose data is "amount name".</summary>
    public void SendItem(string fbId, string itemName, int amount, Action<IAppRequestResult> onSent, Action<string> onError)
    {
        FB.AppRequest("A gift for you: " + itemName, new List<string> { fbId }, null, null, null, amount + " " + itemName, "Gift", result =>
        {
            if (string.IsNullOrEmpty(result.Error) && !result.Cancelled) onSent(result);
            else onError(result.Error);
        });
    }

    /// <summary>Shares a link to the game with the wishlist (comma list, "_" for spaces) as its text.</summary>
    public void ShareWishlist(string wishlist)
    {
        string items = string.Join(", ", wishlist.Split(',').Where(item => item != string.Empty).Select(item => item.Replace('_', ' ')));
        FB.ShareLink(new Uri(StoreUrl), "My wishlist", "I am looking for: " + items, null, result =>
        {
            if (!string.IsNullOrEmpty(result.Error)) Debug.LogWarning("FacebookManager.ShareWishlist() : " + result.Error);
        });
    }
}
