using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class TitleTests : GameTest
{
    string Greeting() => Find("TitleScene/welcomeText").GetComponent<TextMeshProUGUI>().text;

    [Fact]
    public void NewPlayerSeesGuestGreetingAndTheTitleAnimationRunsWithoutErrors()
    {
        Boot();
        PlayerLoop.Run(5);

        Assert.Equal("Hello, Guest!", Greeting());
        Assert.False(GameObject.Find("TitleScene/changeNameButton"));
        Assert.False(GameObject.Find("TitleScene/changePlayerButton"));
        Assert.Empty(errors);
    }

    [Fact]
    public void PlayingOfflineAsksForANameSavesItAndPressesPlayAgain()
    {
        Boot();
        Run("send TitleScene OnButtonClicked play");
        Assert.NotNull(Window<WAskConnectFB>());

        Run("send WAskConnectFB OnButtonClick play_offline",
            "send WChangeName OnButtonClick ok");
        Assert.NotNull(Window<WChangeName>());
        Assert.Null(SaveManager.playerData.playerName);

        Run("set WChangeName/inputText Bob", "send WChangeName OnTextChanged", "send WChangeName OnButtonClick ok");
        PlayerLoop.Frame();

        Assert.Equal("HiddenObjectScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Restart();
        Assert.Equal("Bob", SaveManager.playerData.playerName);
        Assert.Equal("Hello, Bob!", Greeting());
    }
}
