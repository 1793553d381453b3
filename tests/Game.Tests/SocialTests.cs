using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SocialTests : GameTest
{
    void PlayAndWait()
    {
        Run("send TitleScene OnButtonClicked play");
        PlayerLoop.Run(0.5f);
    }

    [Fact]
    public void ConnectingToFacebookThenPlayingLogsInToPlayFabAndTheCloudSaveIsKnownAgainAfterARestart()
    {
        Boot();
        Run("send TitleScene OnButtonClicked play", "send WAskConnectFB OnButtonClick connect");
        PlayerLoop.Run(0.2f);
        Assert.True(Core.Instance.facebookManager.IsLoggedIn);
        Assert.Equal(FB.LocalUserId, SaveManager.playerData.facebookID);
        Assert.Equal(FB.LocalUserName, Core.Instance.facebookManager.FbName);

        // Signed in but nameless: the name window comes first, then play is pressed again and logs in to PlayFab.
        Run("send TitleScene OnButtonClicked play", "set WChangeName/inputText Emma", "send WChangeName OnTextChanged", "send WChangeName OnButtonClick ok");
        PlayerLoop.Run(0.5f);
        Assert.True(PlayfabManager.IsLoggedIn);
        Assert.Equal("HiddenObjectScene", SceneManager.GetActiveScene().name);
        SaveManager.SaveGame();

        // Facebook keeps the player signed in; the cloud save equals the local one, so the game loads.
        Restart();
        Assert.True(Core.Instance.facebookManager.IsLoggedIn);
        PlayAndWait();
        Assert.True(PlayfabManager.IsLoggedIn);
        Assert.Equal("HiddenObjectScene", SceneManager.GetActiveScene().name);
        Assert.Empty(errors);
    }

    [Fact]
    public void ADifferentCloudSaveHoldsThePlayForThePlayersChoice()
    {
        Boot();
        Run("send TitleScene OnButtonClicked play", "send WAskConnectFB OnButtonClick connect");
        PlayerLoop.Run(0.2f);
        Run("send TitleScene OnButtonClicked play", "set WChangeName/inputText Emma", "send WChangeName OnTextChanged", "send WChangeName OnButtonClick ok");
        PlayerLoop.Run(0.5f);

        // Same server, another device state: the local progress differs from the cloud's.
        Restart();
        SaveManager.playerData.totalCoins = 999;
        PlayAndWait();
        Assert.Equal("TitleScene", SceneManager.GetActiveScene().name);
        Assert.True(PlayfabManager.IsLoggedIn);
        Assert.Empty(errors);
    }
}
