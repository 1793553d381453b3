using Facebook.Unity;
using UnityEngine;
using Xunit;

public class SocialTests : GameTest
{
    void PlayAndWait()
    {
        Run("send TitleScene OnButtonClicked play");
        PlayerLoop.Run(0.5f);
    }

    [Fact]
    public void ConnectingToFacebookThenPlayingLogsInToPlayFabTheSameCloudSaveLoadsAfterARestartAndADifferentOneHoldsThePlayForThePlayersChoice()
    {
        Boot();
        Run("send TitleScene OnButtonClicked play", "send WAskConnectFB OnButtonClick connect");
        PlayerLoop.Run(0.2f);
        Assert.True(Core.Instance.facebookManager.IsLoggedIn);
        Assert.Null(Window<WAskConnectFB>());
        Assert.Equal(FB.LocalUserId, SaveManager.playerData.facebookID);
        Assert.Equal(FB.LocalUserName, Core.Instance.facebookManager.FbName);

        // Signed in but nameless: the name window comes first, then play is pressed again and logs in to PlayFab.
        Run("send TitleScene OnButtonClicked play", "set WChangeName/inputText Emma", "send WChangeName OnTextChanged", "send WChangeName OnButtonClick ok");
        PlayerLoop.Run(0.5f);
        Assert.True(PlayfabManager.IsLoggedIn);
        Assert.Equal("HiddenObjectScene", Scene);
        SaveManager.SaveGame();

        // Facebook keeps the player signed in; the cloud save equals the local one, so the game loads.
        Restart();
        Assert.True(Core.Instance.facebookManager.IsLoggedIn);
        PlayAndWait();
        Assert.True(PlayfabManager.IsLoggedIn);
        Assert.Equal("HiddenObjectScene", Scene);

        // Same server, another device state: the local progress differs from the cloud's, which holds the play for the player's choice.
        Restart();
        SaveManager.playerData.totalCoins = 999;
        PlayAndWait();
        Assert.Equal("TitleScene", Scene);
        Assert.True(PlayfabManager.IsLoggedIn);
        Assert.Empty(errors);
    }
}
