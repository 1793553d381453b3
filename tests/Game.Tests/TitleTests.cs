/*
 * Tests of the title screen, run end to end. Each test writes a save or none, boots the game and
 * drives the UI with command strings passed to Run. It then checks the active scene, the greeting,
 * which windows are open and the saved player data. Restart checks that a value survives a reload
 * from the save, and GAME_NEWEST_VERSION, set before Boot, steers the version check.
 */
using System.Linq;
using Elvevan.HM4.QuestSystem;
using UnityEngine;
using Xunit;

public class TitleTests : GameTest
{
    /// <summary>
    /// Reads the title's welcome label, which the tests expect as "Hello, " plus the player name
    /// and "!", or Guest when no name is saved.
    /// </summary>
    string Greeting() => Text("TitleScene/welcomeText");

    [Fact]
    public void NewPlayerSeesGuestGreetingAndTheTitleAnimationRunsWithoutErrors()
    {
        Boot();
        // Five frames let the title animation play, so any error it logs shows up in errors.
        PlayerLoop.Run(5);

        Assert.Equal("Hello, Guest!", Greeting());
        // Unity's bool conversion of a found GameObject is false when none exists, so without a
        // save neither name button is present.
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

        // The second command presses ok with no name typed, and the checks below show that this
        // keeps the window open and leaves the name unset.
        Run("send WAskConnectFB OnButtonClick play_offline",
            "send WChangeName OnButtonClick ok");
        Assert.NotNull(Window<WChangeName>());
        Assert.Null(SaveManager.playerData.playerName);

        Run("set WChangeName/inputText Bob", "send WChangeName OnTextChanged", "send WChangeName OnButtonClick ok");
        // One more frame runs before Scene is read.
        PlayerLoop.Frame();

        Assert.Equal("HiddenObjectScene", Scene);
        // After a reload the name must come from the save, which proves it was written.
        Restart();
        Assert.Equal("Bob", SaveManager.playerData.playerName);
        Assert.Equal("Hello, Bob!", Greeting());
    }

    /// <summary>
    /// Writes a save for "Ann" whose shownDialogues holds the given dialogue IDs as ints; with no
    /// arguments none are marked shown.
    /// </summary>
    void SaveNamedPlayer(params DialogueID[] shown)
    {
        var data = new PlayerData { playerName = "Ann" };
        data.shownDialogues.AddRange(shown.Select(d => (int)d));
        WriteSave(data);
    }

    [Fact]
    public void PlayWithANameLoadsTheSceneTheTutorialFlagsPick()
    {
        // With these two dialogues shown, play leads to LevelSelectScene; adding Decor_Tutorial_1
        // below makes play lead to HomeScene instead.
        SaveNamedPlayer(DialogueID.HOG_Tutorial_1, DialogueID.Game_Opening);
        Boot();
        Run("send TitleScene OnButtonClicked play");
        Assert.Equal("LevelSelectScene", Scene);

        SaveNamedPlayer(DialogueID.HOG_Tutorial_1, DialogueID.Game_Opening, DialogueID.Decor_Tutorial_1);
        Boot();
        Assert.Equal("Hello, Ann!", Greeting());
        Run("send TitleScene OnButtonClicked play");
        Assert.Equal("HomeScene", Scene);
    }

    [Fact]
    public void ChangeNameIsSavedShownAndKeptAfterRestart()
    {
        SaveNamedPlayer();
        Boot();
        // Return confirms the new name here instead of the ok button, and the scene stays on the
        // title.
        Run("send TitleScene OnButtonClicked changeName",
            "set WChangeName/inputText Zoe", "send WChangeName OnTextChanged", "key Return");
        Assert.Equal("Hello, Zoe!", Greeting());
        Assert.Equal("TitleScene", Scene);

        Restart();
        Assert.Equal("Hello, Zoe!", Greeting());
    }

    [Fact]
    public void ChangePlayerWarnsThenVerifiesAndStartsOverAsGuestFromTheFirstQuest()
    {
        var data = new PlayerData { playerName = "Ann" };
        // Quest 1 is CLAIMED while quests 2 and 3 are ACTIVE, so the old player has open quests to
        // compare against.
        foreach (int no in new[] { 1, 2, 3 }) data.questStates[no] = no == 1 ? Quest.QuestState.CLAIMED : Quest.QuestState.ACTIVE;
        WriteSave(data);
        Boot();
        // Answering no closes the warning without opening verification.
        Run("send TitleScene OnButtonClicked changePlayer", "send WNewPlayerWarning OnButtonClick no");
        Assert.Null(Window<WNewPlayerWarning>());
        Assert.Null(Window<WVerification>());

        Run("send TitleScene OnButtonClicked changePlayer", "send WNewPlayerWarning OnButtonClick yes");
        // The code the window shows is read so it can be typed back; the wrong input "0" leaves
        // Ann as the player.
        var code = Text("WVerification/codeText");
        Run("set WVerification/inputText 0", "send WVerification OnButtonClick ok");
        Assert.Equal("Ann", SaveManager.playerData.playerName);

        Run("set WVerification/inputText " + code, "send WVerification OnButtonClick ok");
        Assert.Null(SaveManager.playerData.playerName);
        Assert.Equal("Hello, Guest!", Greeting());

        // The new player starts at the first quest; the old player's quest 2 (a level-up task) no longer writes.
        Run("open AllScene/WQuestListView");
        Assert.Equal(new[] { 1 }, Window<WQuestListView>().questListItemsDict.Keys);
        // 1000 experience is added and quest 2 must gain no entry in questProgress.
        core.expManager.Add(1000);
        Assert.False(save.questProgress.ContainsKey(2));
    }

    [Fact]
    public void ChangePlayerWhileSignedInToFacebookOnlyShowsInfo()
    {
        SaveNamedPlayer();
        Boot();
        // A Facebook sign-in is simulated, then a frame passes so it takes effect.
        Facebook.Unity.FB.LogInWithReadPermissions();
        PlayerLoop.Frame();
        Run("send TitleScene OnButtonClicked changePlayer");
        Assert.Null(Window<WNewPlayerWarning>());
        // Change player opens an info window instead of the new-player warning.
        Assert.Contains("Info", Text("WInfo/titleText"));
    }

    [Fact]
    public void ExitAsksFirstThenSchedulesNotificationsAndQuits()
    {
        Boot();
        Run("key Escape");
        Assert.NotNull(Window<WConfirmExit>());
        Run("send WConfirmExit OnButtonClick no");
        Assert.Null(Window<WConfirmExit>());

        // With credits open, Escape does not ask to exit, and the canvas's first child ends up
        // inactive.
        Run("send TitleScene OnButtonClicked credits", "key Escape");
        Assert.Null(Window<WConfirmExit>());
        Assert.False(Find("TitleScene/uiCanvas").transform.GetChild(0).gameObject.activeSelf);

        Run("send TitleScene OnButtonClicked exit");
        var notifications = Core.Instance.localNotificationManager;
        Run("send WConfirmExit OnButtonClick yes");
        // Confirming exit both quits the loop and leaves notifications scheduled.
        Assert.True(PlayerLoop.hasQuit);
        Assert.NotEmpty(notifications.scheduled);
    }

    [Fact]
    public void NewerVersionOpensTheUpdateWindowAndAnOlderSaveRaisesTheRewardOnce()
    {
        // A newest version of 1.1 makes boot open WNewerVersionAvailable, and its update button
        // logs an OpenURL with the market scheme.
        System.Environment.SetEnvironmentVariable("GAME_NEWEST_VERSION", "1.1");
        Boot();
        Run("send WNewerVersionAvailable OnButtonClick update");
        Assert.Contains(log, l => l.Contains("OpenURL: market://"));

        // A newest version of 1.0 with a 0.9 save opens no update window but sets
        // giveUpdateReward.
        System.Environment.SetEnvironmentVariable("GAME_NEWEST_VERSION", "1.0");
        var data = new PlayerData { gameVersion = "0.9" };
        WriteSave(data);
        Boot();
        Assert.Null(Window<WNewerVersionAvailable>());
        Assert.True(VersionManager.giveUpdateReward);
        // The flag is cleared by hand; reloading TitleScene must not set it again, so it is raised
        // once per boot.
        VersionManager.giveUpdateReward = false;
        Run("scene TitleScene");
        Assert.False(VersionManager.giveUpdateReward);
    }

    [Fact]
    public void APlayerChangedFromAnOlderSaveGetsNoUpdateRewardAtHome()
    {
        System.Environment.SetEnvironmentVariable("GAME_NEWEST_VERSION", "1.0");
        WriteSave(new PlayerData { playerName = "Ann", gameVersion = "0.9" });
        Boot();
        Run("send TitleScene OnButtonClicked changePlayer", "send WNewPlayerWarning OnButtonClick yes");
        Run("set WVerification/inputText " + Text("WVerification/codeText"), "send WVerification OnButtonClick ok");
        // The new player is named Emma, then HomeScene loads with waits so any reward would have
        // time to appear.
        Run("send TitleScene OnButtonClicked play", "send WAskConnectFB OnButtonClick play_offline", "set WChangeName/inputText Emma",
            "send WChangeName OnTextChanged", "send WChangeName OnButtonClick ok", "wait 1", "scene HomeScene", "wait 2");
        // Zero gems and no WInfo window show that the old save's update reward did not carry over.
        Assert.Equal(("Emma", 0d), (save.playerName, save.totalGems));
        Assert.Null(Window<WInfo>());
    }

    [Fact]
    public void TitleButtonsOpenTheirAddressesAndWindows()
    {
        Boot();
        Run("send TitleScene OnButtonClicked help", "send TitleScene OnButtonClicked fb", "send TitleScene OnButtonClicked settings");
        // Help and fb each log an OpenURL, and settings opens WSettings.
        Assert.Contains(log, l => l.StartsWith("OpenURL: http://www.studio.example"));
        Assert.Contains(log, l => l.StartsWith("OpenURL: http://bit.ly"));
        Assert.NotNull(GameObject.Find("WSettings"));
    }

    [Fact]
    public void PressingTheToggleInOutPanelTweensItInThenOutThenInAgain()
    {
        Boot();
        Run("open Title/ClickToToggleInOut");
        var panel = Find("ClickToToggleInOut").GetComponent<PanelController>();
        // Fixed in and out heights of 100 and -100 give known targets for the tween.
        panel.inPositionY = 100;
        panel.outPositionY = -100;

        float YAfterPress()
        {
            // Each press is followed by a one-second wait before the height is read; the checks
            // compare it to one decimal place.
            Run("send ClickToToggleInOut Press", "wait 1");
            return panel.transform.localPosition.y;
        }
        Assert.Equal(100f, YAfterPress(), 1);
        Assert.Equal(-100f, YAfterPress(), 1);
        Assert.Equal(100f, YAfterPress(), 1);
        Assert.Empty(errors);
    }
}
