using System;
using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// Signs the player in and out of Facebook.
/// </summary>
public class FacebookManager
{
    public event Action<string> LoggedIn;
    public event Action LoggedOut;

    public FacebookManager()
    {
        FB.Init();
    }

    public bool IsLoggedIn
    {
        get { return FB.IsLoggedIn; }
    }

    public void Login()
    {
        FB.LogInWithReadPermissions(new List<string> { "public_profile", "email", "user_friends" }, result =>
        {
            if (!string.IsNullOrEmpty(result.Error) || result.Cancelled || result.AccessToken == null) return;

            SaveManager.playerData.facebookID = result.AccessToken.UserId;
            SaveManager.SaveGame(true, false);
            if (LoggedIn != null) LoggedIn(result.AccessToken.UserId);
        });
    }

    public void Logout()
    {
        FB.LogOut();
        PlayfabManager.IsLoggedIn = false;
        if (LoggedOut != null) LoggedOut();
    }

    /// <summary>Posts the wishlist (comma-separated item names) for friends to see.</summary>
    public void ShareWishlist(string wishlist)
    {
        UnityEngine.Application.OpenURL("https://www.facebook.com/sharer/sharer.php?u=" + Uri.EscapeDataString(Elvevan.HM4.Settings.HM4_FACEBOOK_PAGE_URL) + "&quote=" + Uri.EscapeDataString("My wishlist: " + wishlist));
    }
}
