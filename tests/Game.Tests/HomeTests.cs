using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using PlayFab;
using PlayFab.ClientModels;
using TMPro;
using UnityEngine;
using Xunit;

public class HomeTests : GameTest
{
    HomeSceneController Home() => Find("HomeScene").GetComponent<HomeSceneController>();
    T Top<T>() => core.windowManager.currentActiveWindow.GetComponent<T>();
    string Info() => Top<WInfo>().messageText.text;

    /// <summary>A player whose tutorials are done, with some materials and one blueprint, goes home on "play".</summary>
    void GoHome(bool signIn = false, PlayerData data = null)
    {
        data = data ?? new PlayerData();
        data.playerName = "Ann";
        data.totalCoins = 5000;
        data.shownDialogues.AddRange(Enumerable.Range(0, 40));
        data.catOwned = true;
        data.storageItems.Add(new StorageItem { type = StorageItemType.Material, name = "Lumber", count = 6 });
        data.storageItems.Add(new StorageItem { type = StorageItemType.Material, name = "Nails", count = 3 });
        data.decorBlueprints.Add(new PairInt(0, 1));
        WriteSave(data);
        Boot();
        if (signIn)
        {
            core.facebookManager.Login();
            PlayerLoop.Run(0.2f);
        }
        Run("send TitleScene OnButtonClicked play");
        // The home's pop-ups (the season's announcement) come one after another.
        for (int i = 0; i < 5; i++)
        {
            PlayerLoop.Run(0.2f);
            while (core.windowManager.currentActiveWindow != null) core.windowManager.CloseActiveWindow();
        }
    }

    [Fact]
    public void HomeOpensWithItsCharactersAndPanelsItsButtonsOpenTheirWindowsAndEscapeGoesBack()
    {
        GoHome();
        HomeSceneController home = Home();
        Assert.NotNull(home.emmaController);
        Assert.NotNull(home.catController);
        Assert.Equal(new[] { "x6", "x3", "x0", "x0", "x0" }, home.materialTexts.Take(5).Select(t => t.text));
        Assert.Equal("Wooden Stairs", home.blueprintTexts[0].text);
        Assert.False(home.blueprintTexts[1].transform.parent.gameObject.activeSelf);
        foreach (var (button, window) in new[] { ("settings", "WSettings"), ("achievements", "WAchievements"), ("vip", "WVipReward"), ("costume", "WDressUp"), ("iap_treat", "WIAPTreat") })
        {
            Run("send HomeScene OnButtonClick " + button);
            Assert.Equal(window, core.windowManager.currentActiveWindow.name);
            core.windowManager.CloseActiveWindow();
        }
        Run("send HomeScene OnButtonClick decorate", "key Escape", "wait 0.5");
        Assert.False(home.decorateUIPanel.activeSelf);
        Assert.Equal("HomeScene", Scene);
        Run("key Escape", "wait 0.1");
        Assert.Equal("TitleScene", Scene);
        GoHome();
        Run("send HomeScene OnButtonClick map");
        Assert.Equal("LevelSelectScene", Scene);
        Assert.Empty(errors);
    }

    [Fact]
    public void DecorateSwitchesThePanelsAndABlueprintIsBoughtAndBuiltWithItsMaterials()
    {
        GoHome();
        HomeSceneController home = Home();
        Run("send HomeScene OnButtonClick decorate");
        Assert.True(home.decorateUIPanel.activeSelf);
        Run("send HomeScene OnButtonClick back", "wait 0.5");
        Assert.False(home.decorateUIPanel.activeSelf);

        // A blueprint is bought with money; without materials it is not built.
        Run("send decorShopManager OpenOptionsPanel 1", "send decorShopManager OnOptionClick 1");
        Assert.Equal(5000 - 400, SaveManager.playerData.totalCoins);
        Assert.Equal("Leather Sofa", home.blueprintTexts[1].text);
        Run("send HomeScene OnBlueprintButtonClick 1", "send WBuildDecor OnButtonClick build");
        Assert.Equal("You do not have enough materials to build this.", Info());
        core.windowManager.CloseActiveWindow();
        core.windowManager.CloseActiveWindow();

        Run("send HomeScene OnBlueprintButtonClick 0", "send WBuildDecor OnButtonClick build");
        Assert.Null(core.windowManager.currentActiveWindow);
        Assert.Equal(1, SaveManager.playerData.decorItemLevel[0]);
        Assert.Equal("x1", home.materialTexts[0].text);
        Assert.True(home.decorItemsController.decorItemContainers[0].transform.Find("1").gameObject.activeSelf);
        Assert.False(home.decorItemsController.decorItemContainers[0].transform.Find("0").gameObject.activeSelf);
        Assert.Equal("Leather Sofa", home.blueprintTexts[0].text);

        Run("send HomeScene OnButtonClick observe");
        Assert.True(home.observePanel.gameObject.activeSelf);
        Run("send HomeScene EndObserving", "wait 0.5");
        Assert.False(home.observePanel.gameObject.activeSelf);
        Assert.Empty(errors);
    }

    [Fact]
    public void AScreenshotIsSavedAndSharedThroughFacebook()
    {
        GoHome();
        Run("send HomeScene OnButtonClick screenshot", "wait 1.5");
        Assert.NotNull(core.screenshot.lastScreenshotTextureData);
        Assert.True(File.Exists(Path.Combine(saveDir, core.screenshot.lastScreenshotFileName)));
        Run("send WScreenshotSaved OnButtonClick share", "wait 0.3");
        Assert.Equal("Your screenshot has been shared!", Info());
        Assert.True(core.facebookManager.IsLoggedIn);
        Assert.Null(core.screenshot.lastScreenshotTextureData);
        Assert.Empty(errors);
    }

    [Fact]
    public void TheCatsOutfitIsCraftedWornAndTakenOffAndThePetIsRenamed()
    {
        var data = new PlayerData();
        data.storageItems.Add(new StorageItem { type = StorageItemType.PetItem, name = "Blue Bow", count = 5 });
        GoHome(false, data);
        Run("send HomeScene OnButtonClick costume", "send WDressUp OnButtonClick right");
        WDressUp dressUp = Window<WDressUp>();
        Assert.Equal("Blue Bow", dressUp.itemTitleText.text);
        Assert.Equal("Default", dressUp.catNameText.text);
        Run("send WDressUp OnButtonClick main_button");
        Assert.Equal(0, core.storageManager.GetItemCount(StorageItemType.PetItem, "Blue Bow"));
        Assert.Equal("use", dressUp.mainButtonLocalizedText.PhraseName);
        Run("send WDressUp OnButtonClick main_button");
        Assert.Equal(2, SaveManager.playerData.catCostumeLevel[0]);
        Assert.Equal("bow_2", Home().catController.skeletonGraphic.Skeleton.GetAttachment("bow"));
        Run("send WDressUp OnButtonClick main_button");
        Assert.Equal(0, SaveManager.playerData.catCostumeLevel[0]);
        Assert.Null(Home().catController.skeletonGraphic.Skeleton.GetAttachment("bow"));
        Run("send WDressUp OnButtonClick emma_tab");
        Assert.True(dressUp.emmaPanel.activeSelf);
        Assert.False(dressUp.catPanel.activeSelf);

        Run("send WDressUp OnButtonClick close", "open Home/WPetMenu");
        Assert.Equal("Default", Window<WPetMenu>().petText.text);
        Run("send WPetMenu OnButtonClick change_name");
        Run("set WChangePetName/inputText Mittens", "send WChangePetName OnTextChanged", "send WChangePetName OnButtonClick ok");
        Assert.Equal("Mittens", Window<WPetMenu>().petText.text);
        Run("send WPetMenu OnButtonClick dress_up");
        Assert.Equal("Mittens", Window<WDressUp>().catNameText.text);
        Restart();
        Assert.Equal("Mittens", SaveManager.playerData.petName);
        Assert.Empty(errors);
    }

    [Fact]
    public void SettingsMuteLogInAndOutCopyTheIdRedeemAndLeave()
    {
        GoHome();
        Run("send HomeScene OnButtonClick settings", "send WSettings OnButtonClick music", "send WSettings OnButtonClick sound");
        Run("send WSettings OnButtonClick facebook", "wait 0.2");
        WSettings settings = Window<WSettings>();
        Assert.Equal(Facebook.Unity.FB.LocalUserId, settings.txtUserId.text);
        Run("send WSettings OnButtonClick copy");
        Assert.Equal(Facebook.Unity.FB.LocalUserId, AndroidJavaObject.clipboardText);
        core.windowManager.CloseActiveWindow();
        Run("send WSettings OnButtonClick help");
        Assert.Contains(log, l => l.Contains("OpenURL: http://www.studio.example/hm4faq"));
        Run("send WSettings OnButtonClick facebook");
        Assert.Equal("Please log in with Facebook", settings.txtUserId.text);
        Assert.Equal("Log In with Facebook", settings.fbBtnText.text);
        Run("send WSettings OnButtonClick credits");
        Assert.NotNull(Object.FindObjectOfType<CreditsController>());
        Run("send WSettings OnButtonClick titlescene");
        Assert.Equal("TitleScene", Scene);
        Restart();
        Assert.True(SaveManager.playerData.muteMusic && SaveManager.playerData.muteSound);
        Assert.Empty(errors);
    }

    [Fact]
    public void ACodeIsRedeemedOnTheServerAndDigitsGoToTheReferral()
    {
        GoHome(signIn: true);
        Assert.True(PlayfabManager.IsLoggedIn);
        Run("send HomeScene OnButtonClick settings", "set WSettings/inputCode ABCDEF", "send WSettings OnButtonClick redeem");
        Assert.Equal("Could not connect to the server. Please try again later.", Info());
        Assert.Contains(log, l => l.StartsWith("WSettings : ClaimCode()"));
        core.windowManager.CloseActiveWindow();
        Run("set WSettings/inputCode 1234", "send WSettings OnButtonClick redeem", "wait 0.2");
        Assert.Contains(log, l => l.StartsWith("PlayfabManager.SendFriendRequestAfterReferral()"));
        core.windowManager.CloseActiveWindow();
        Run("set WSettings/inputCode  ", "send WSettings OnButtonClick redeem");
        Assert.Equal("Please enter a code first.", Info());

        // What the server grants is shown, and added once the window closes.
        Window<WSettings>().ShowRedeemWindow(new List<string> { "5 gem" });
        Assert.Equal("5", Text("WRedeemInfo/itemsContainer/RedeemItem(Clone)/TextAmount"));
        Run("send WRedeemInfo OnButtonClick claim");
        Assert.Equal(5, SaveManager.playerData.totalGems);
        Assert.Empty(errors);
    }

    [Fact]
    public void TheMailboxListsMailsOpensOneAndDeletesOnlyAfterConfirmation()
    {
        GoHome(signIn: true);
        var mails = new List<Mail>
        {
            new Mail { title = "News", senderName = "Town", type = MailType.TITLE_NEWS },
            new Mail { title = "Big Treat", senderName = "Bob", senderId = "2", type = MailType.IAP_TREAT, items = { "1 gem" } },
        };
        PlayFabClientAPI.UpdateUserData(new UpdateUserDataRequest { Data = new Dictionary<string, string> { { "mails", JsonConvert.SerializeObject(mails) } } }, null, null);
        Run("open Home/WMailbox", "wait 0.2");
        WMailbox mailbox = Window<WMailbox>();
        Assert.Equal(2, mailbox.mailItemsContainer.transform.childCount);
        Assert.False(mailbox.noMailsText.activeSelf);
        Assert.Same(mailbox.gameObject, core.windowManager.currentActiveWindow);

        MailItemController row = mailbox.mailItemsContainer.GetComponentsInChildren<MailItemController>()[1];
        GameHost.Send(row.gameObject, "OnButtonClick", "default");
        Assert.Equal("Big Treat", Window<WMailDetail>().txtTitle.text);
        Assert.False(Window<WMailDetail>().txtItems.gameObject.activeSelf);
        Assert.False(row.iconNew.gameObject.activeSelf);
        Run("send WMailDetail OnButtonClick close");

        GameHost.Send(row.gameObject, "OnButtonClick", "delete");
        Run("send WConfirmation OnButtonClick no", "wait 0.2");
        Assert.Equal(2, core.mailManager.mails.Count);
        GameHost.Send(row.gameObject, "OnButtonClick", "delete");
        Run("send WConfirmation OnButtonClick yes", "wait 0.2", "wait 0.1");
        Assert.Equal(new[] { "News" }, core.mailManager.mails.Select(m => m.title));
        Assert.Single(mailbox.mailItemsContainer.GetComponentsInChildren<MailItemController>());
        Assert.Same(mailbox.gameObject, core.windowManager.currentActiveWindow);
        Assert.Empty(errors);
    }

    [Fact]
    public void VisitingAPlayerShowsTheirHomeAndSendingHelpNeedsSocialEnergy()
    {
        GoHome(signIn: true);
        HomeSceneController home = Home();
        Run("send HomeScene OnBlueprintButtonClick 0", "send WBuildDecor OnButtonClick build");
        core.playfabManager.AddToWishlist("Red_Bow", r => { }, null);
        Run("wait 0.3");
        string playfabId = null;
        PlayFabClientAPI.LoginWithFacebook(new LoginWithFacebookRequest { AccessToken = Facebook.Unity.AccessToken.CurrentAccessToken.TokenString }, r => playfabId = r.PlayFabId, null);
        Run("wait 0.1");
        SaveManager.playerData.decorItemLevel[0] = 0;
        home.TryVisitPlayer(playfabId, "Bob (2)", string.Empty, null, null, true);
        Run("wait 1.5");
        Assert.Equal("Bob", home.txtPlayerName.text);
        Assert.True(home.decorItemsController.decorItemContainers[0].transform.Find("1").gameObject.activeSelf);
        Assert.True(home.panelWishlist.transform.Find("Wish 1/item").gameObject.activeSelf);
        Assert.False(home.panelWishlist.transform.Find("Wish 2/item").gameObject.activeSelf);
        Assert.False(home.emmaController.gameObject.activeSelf);

        // A magnifier costs 10 social energy: refused with 9; with enough, the server's answer (no script here) spends none.
        SaveManager.playerData.socialEnergy = 9;
        Run("send HomeScene OnButtonClick send_magnifier");
        Assert.Equal("WConfirmation", core.windowManager.currentActiveWindow.name);
        core.windowManager.CloseActiveWindow();
        Run("send HomeScene OnButtonClick send_energy", "wait 0.2");
        Assert.Equal("Could not connect to the server. Please try again later.", Info());
        Assert.Equal(9, SaveManager.playerData.socialEnergy);
        core.windowManager.CloseActiveWindow();

        Run("key Escape", "wait 1.5");
        Assert.Equal("Ann", home.txtPlayerName.text);
        Assert.True(home.emmaController.gameObject.activeSelf);
        Assert.Empty(errors);
    }

    [Fact]
    public void SocialExpRaisesTheInfluenceLevelWhoseWindowRaisesAndRefillsSocialEnergy()
    {
        GoHome();
        core.socialEnergyManager.Subtract(4);
        Assert.True(core.cooldownManager.IsOnCooldown(CooldownID.SocialEnergy, false));
        Assert.False(core.socialEnergyManager.TrySubtract(7));
        Assert.Equal(6, SaveManager.playerData.socialEnergy);

        core.influenceManager.Add(49);
        Assert.Equal(1, core.influenceManager.GetLevel());
        core.influenceManager.Add(1);
        Assert.Equal(2, core.influenceManager.GetLevel());
        Assert.Equal(0, SaveManager.playerData.socialExp);
        Run("wait 0.1");
        Assert.Equal("Max +2", Text("WSocialLevelUp/firstItem/Count"));
        Run("send WSocialLevelUp OnButtonClick ok");
        Assert.Equal(12, SaveManager.playerData.maxSocialEnergy);
        Assert.Equal(18, SaveManager.playerData.socialEnergy);

        for (int i = 0; i < 5; i++) core.influenceManager.Add(1000, false);
        Assert.True(core.influenceManager.IsMaxLevel());
        Assert.Equal(5, core.influenceManager.GetLevel());
        Assert.Equal(5000 - 120 - 250 - 500, SaveManager.playerData.socialExp);
        Assert.Empty(errors);
    }

    [Fact]
    public void SpentSocialEnergyComesBackAPointEachCooldownUpToTheMaximumAndThePanelFollows()
    {
        Boot();
        var panel = Object.Instantiate(Resources.Load<GameObject>("Panels/GlobalPanelController"));
        core.socialEnergyManager.SetPanel(panel);
        core.socialEnergyManager.Subtract(4);
        core.cooldownManager.SetEndTime(CooldownID.SocialEnergy, System.DateTime.UtcNow.AddMinutes(-6));
        PlayerLoop.Frame();
        Assert.Equal("8", panel.GetComponent<GlobalPanelController>().valueText.text);
        Assert.True(core.cooldownManager.IsOnCooldown(CooldownID.SocialEnergy, false));

        core.cooldownManager.SetEndTime(CooldownID.SocialEnergy, System.DateTime.UtcNow.AddHours(-1));
        PlayerLoop.Frame();
        Assert.Equal(10, save.socialEnergy);
        Assert.Empty(errors);
    }

    [Fact]
    public void ATipShowsForItsLocationAndTheWeatherVaneSwings()
    {
        Boot();
        var go = new GameObject("Tips");
        go.SetActive(false);
        var tips = go.AddComponent<TipsAndFactController>();
        tips.txtTitle = new GameObject("t").AddComponent<TextMeshProUGUI>();
        tips.txtContent = new GameObject("c").AddComponent<TextMeshProUGUI>();
        tips.locationString = " ho ";
        var vane = new GameObject("Vane");
        vane.AddComponent<WeatherVaneController>();
        go.SetActive(true);
        Run("wait 1");
        string tip = tips.txtTitle.text + "|" + tips.txtContent.text;
        Assert.Contains(tip, new[] {
            "Tip|Find the items quickly to earn more stars.", "Tip|A hint shows where one of the items is hidden.", "Did you know?|Mastering a scene gives it its stars for good." });
        Assert.NotEqual(0f, vane.transform.eulerAngles.y);
        Assert.Empty(errors);
    }
}
