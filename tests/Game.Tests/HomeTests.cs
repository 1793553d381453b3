/*
 * Drives the home scene and its windows end to end through the GameTest harness. Each test writes
 * a save, and for online features a server file in the save folder, then boots and enters home
 * from the title screen. It sends button events by name and checks UI text, the window stack and
 * the persisted PlayerData. GoHome is the common entry and runs after any WriteServer call, so the
 * sign-in it performs finds the accounts; VisitBob chains both and then enters the friend's home.
 * Restart reloads from disk to prove values were saved, and every test ends by asserting that
 * nothing was logged as an error.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class HomeTests : GameTest
{
    /// <summary>
    /// Looks up the HomeScene object afresh on each call, so the result matches the scene loaded by
    /// the latest GoHome or Restart.
    /// </summary>
    HomeSceneController Home() => Find("HomeScene").GetComponent<HomeSceneController>();
    /// <summary>
    /// Reads a component from the window on top of the window manager's stack; with no window open,
    /// currentActiveWindow is null and the call throws, so callers use it only right after an
    /// action that opens one.
    /// </summary>
    T Top<T>() => core.windowManager.currentActiveWindow.GetComponent<T>();
    /// <summary>
    /// Most home actions report their outcome through a WInfo pop-up, so tests compare this message
    /// text.
    /// </summary>
    string Info() => Top<WInfo>().messageText.text;

    /// <summary>A player whose tutorials are done, with some materials and one blueprint, goes home on "play".</summary>
    void GoHome(bool signIn = false, PlayerData data = null)
    {
        // A caller's PlayerData keeps its own fields, such as social energy or stored items, and
        // gets the common fields below on top; storage items are appended, so the caller's entries
        // stay.
        data = data ?? new PlayerData();
        data.playerName = "Ann";
        data.totalCoins = 5000;
        // Enumerable.Range(0, 40) marks dialogue ids 0 through 39 as already seen.
        data.shownDialogues.AddRange(Enumerable.Range(0, 40));
        data.catOwned = true;
        // Six lumber and three nails become the first two material counters the home shows, x6 and
        // x3.
        data.storageItems.Add(new StorageItem { type = StorageItemType.Material, name = "Lumber", count = 6 });
        data.storageItems.Add(new StorageItem { type = StorageItemType.Material, name = "Nails", count = 3 });
        data.decorBlueprints.Add(new PairInt(0, 1));
        // The save has to be on disk before Boot, which loads it.
        WriteSave(data);
        Boot();
        if (signIn)
        {
            // The 0.2 s of frames after Login lets its callbacks run before play is pressed on the
            // title screen.
            core.facebookManager.Login();
            PlayerLoop.Run(0.2f);
        }
        Run("send TitleScene OnButtonClicked play");
        // The home's pop-ups (the season's announcement) come one after another.
        for (int i = 0; i < 5; i++)
        {
            // A pop-up that arrives later than these five rounds would still be open when the test
            // starts its checks.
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
        // Only the first five material slots are checked: the two stored materials, then zeros for
        // the rest.
        Assert.Equal(new[] { "x6", "x3", "x0", "x0", "x0" }, home.materialTexts.Take(5).Select(t => t.text));
        // The blueprint pair (0, 1) written by GoHome appears in the first slot under its display
        // name.
        Assert.Equal("Wooden Stairs", home.blueprintTexts[0].text);
        // With one blueprint owned, the second slot is hidden by deactivating its parent object.
        Assert.False(home.blueprintTexts[1].transform.parent.gameObject.activeSelf);
        // Each home button must put exactly the named window on top; closing it before the next
        // click keeps the stack one window deep.
        foreach (var (button, window) in new[] { ("settings", "WSettings"), ("achievements", "WAchievements"), ("vip", "WVipReward"), ("costume", "WDressUp"), ("iap_treat", "WIAPTreat") })
        {
            Run("send HomeScene OnButtonClick " + button);
            Assert.Equal(window, core.windowManager.currentActiveWindow.name);
            core.windowManager.CloseActiveWindow();
        }
        // Escape while decorating closes the decorate panel but stays at home; the second Escape
        // below then leaves for the title screen.
        Run("send HomeScene OnButtonClick decorate", "key Escape", "wait 0.5");
        Assert.False(home.decorateUIPanel.activeSelf);
        Assert.Equal("HomeScene", Scene);
        Run("key Escape", "wait 0.1");
        Assert.Equal("TitleScene", Scene);
        // The title screen was left, so GoHome boots and enters home again to reach the map
        // button.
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
        // Building fails for lack of materials; the info pop-up and the WBuildDecor window under
        // it are both open, hence the two closes.
        Run("send HomeScene OnBlueprintButtonClick 1", "send WBuildDecor OnButtonClick build");
        Assert.Equal("You do not have enough materials to build this.", Info());
        core.windowManager.CloseActiveWindow();
        core.windowManager.CloseActiveWindow();

        // Blueprint 0 builds from stored materials: lumber falls from 6 to 1, the build window
        // closes itself, decor item 0 reaches level 1 with child "1" shown and "0" hidden, and the
        // remaining blueprint moves up to slot 0.
        Run("send HomeScene OnBlueprintButtonClick 0", "send WBuildDecor OnButtonClick build");
        Assert.Null(core.windowManager.currentActiveWindow);
        Assert.Equal(1, SaveManager.playerData.decorItemLevel[0]);
        Assert.Equal("x1", home.materialTexts[0].text);
        Assert.True(home.decorItemsController.decorItemContainers[0].transform.Find("1").gameObject.activeSelf);
        Assert.False(home.decorItemsController.decorItemContainers[0].transform.Find("0").gameObject.activeSelf);
        Assert.Equal("Leather Sofa", home.blueprintTexts[0].text);

        // Observe mode shows its own panel; EndObserving hides it again once the half-second wait
        // has passed.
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
        // The 1.5 s wait lets the capture finish and the file be written into the save folder
        // under lastScreenshotFileName.
        Run("send HomeScene OnButtonClick screenshot", "wait 1.5");
        Assert.NotNull(core.screenshot.lastScreenshotTextureData);
        Assert.True(File.Exists(Path.Combine(saveDir, core.screenshot.lastScreenshotFileName)));
        // Sharing works without a prior login: it signs in to Facebook, and once shared the held
        // texture data is cleared.
        Run("send WScreenshotSaved OnButtonClick share", "wait 0.3");
        Assert.Equal("Your screenshot has been shared!", Info());
        Assert.True(core.facebookManager.IsLoggedIn);
        Assert.Null(core.screenshot.lastScreenshotTextureData);
        Assert.Empty(errors);
    }

    [Fact]
    public void TheCatsOutfitIsCraftedWornAndTakenOffAndThePetIsRenamed()
    {
        // Five Blue Bow pet items in storage are what the bow is crafted from.
        var data = new PlayerData();
        data.storageItems.Add(new StorageItem { type = StorageItemType.PetItem, name = "Blue Bow", count = 5 });
        GoHome(false, data);
        // The right arrow steps from the default outfit to the bow; the cat's name reads "Default"
        // until it is renamed.
        Run("send HomeScene OnButtonClick costume", "send WDressUp OnButtonClick right");
        WDressUp dressUp = Window<WDressUp>();
        Assert.Equal("Blue Bow", dressUp.itemTitleText.text);
        Assert.Equal("Default", dressUp.catNameText.text);
        // The first main button press crafts the bow, using all five stored items, after which the
        // button's phrase becomes "use".
        Run("send WDressUp OnButtonClick main_button");
        Assert.Equal(0, core.storageManager.GetItemCount(StorageItemType.PetItem, "Blue Bow"));
        Assert.Equal("use", dressUp.mainButtonLocalizedText.PhraseName);
        // The second press puts the bow on, setting costume slot 0 to level 2 with the bow_2
        // attachment; the third takes it off, back to level 0 with no attachment.
        Run("send WDressUp OnButtonClick main_button");
        Assert.Equal(2, SaveManager.playerData.catCostumeLevel[0]);
        Assert.Equal("bow_2", Home().catController.skeletonGraphic.Skeleton.GetAttachment("bow"));
        Run("send WDressUp OnButtonClick main_button");
        Assert.Equal(0, SaveManager.playerData.catCostumeLevel[0]);
        Assert.Null(Home().catController.skeletonGraphic.Skeleton.GetAttachment("bow"));
        Run("send WDressUp OnButtonClick emma_tab");
        Assert.True(dressUp.emmaPanel.activeSelf);
        Assert.False(dressUp.catPanel.activeSelf);

        // The pet menu is opened directly by its prefab path rather than from a home button.
        Run("send WDressUp OnButtonClick close", "open Home/WPetMenu");
        Assert.Equal("Default", Window<WPetMenu>().petText.text);
        Run("send WPetMenu OnButtonClick change_name");
        // The text is set and OnTextChanged sent before ok, so the window takes in the new name
        // before confirming it.
        Run("set WChangePetName/inputText Mittens", "send WChangePetName OnTextChanged", "send WChangePetName OnButtonClick ok");
        Assert.Equal("Mittens", Window<WPetMenu>().petText.text);
        Run("send WPetMenu OnButtonClick dress_up");
        Assert.Equal("Mittens", Window<WDressUp>().catNameText.text);
        // Restart reloads the save from disk, showing the new name was written.
        Restart();
        Assert.Equal("Mittens", SaveManager.playerData.petName);
        Assert.Empty(errors);
    }

    [Fact]
    public void SettingsMuteLogInAndOutCopyTheIdRedeemAndLeave()
    {
        GoHome();
        // Music and sound are each toggled once from their defaults, leaving both muted as the
        // restart check below expects.
        Run("send HomeScene OnButtonClick settings", "send WSettings OnButtonClick music", "send WSettings OnButtonClick sound");
        // GoHome ran without signIn, so this press logs in and the id field then shows the
        // logged-in user's id.
        Run("send WSettings OnButtonClick facebook", "wait 0.2");
        WSettings settings = Window<WSettings>();
        Assert.Equal(Facebook.Unity.FB.LocalUserId, settings.txtUserId.text);
        Run("send WSettings OnButtonClick copy");
        Assert.Equal(Facebook.Unity.FB.LocalUserId, AndroidJavaObject.clipboardText);
        core.windowManager.CloseActiveWindow();
        Run("send WSettings OnButtonClick help");
        // Help opens a web page, which the test can only see as an OpenURL line in the log.
        Assert.Contains(log, l => l.Contains("OpenURL: http://www.studio.example/hm4faq"));
        // Pressing Facebook again logs out, and both texts return to their logged-out wording.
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

    /// <summary>
    /// The server's data as a run prepares it (server.json in the save folder): the player (A1, the Facebook stand-in's
    /// account), a friend (Bob) with a home, a player who is not yet a friend (Cat), codes, a coupon and referral rewards.
    /// </summary>
    void WriteServer(string sent = "{}") => File.WriteAllText(Path.Combine(saveDir, "server.json"), @"{
  'accounts': [
    { 'playFabId': 'A1', 'facebookId': '1000000000000001', 'name': 'Ann', 'friends': ['B2'], 'sent': " + sent + @" },
    { 'playFabId': 'B2', 'facebookId': '1000000000000002', 'name': 'Bob', 'friends': ['A1'],
      'data': { 'decorItemLevel': { 'Value': '1' }, 'wishlist': { 'Value': 'brooch,,,,' }, 'catItem': { 'Value': '1,-1,-1,-1,-1,-1' } } },
    { 'playFabId': 'C3', 'facebookId': '1000000000000003', 'name': 'Cat' }
  ],
  'codes': {
    'WELCOME': { 'items': { 'gem': 5, 'money': 2 }, 'uses': 100, 'ends': '2100-01-01' },
    'USEDUP': { 'items': { 'gem': 1 }, 'uses': 1, 'claimedBy': ['C3'] },
    'OLD': { 'items': { 'gem': 1 }, 'ends': '2020-01-01' }
  },
  'coupons': { 'SPRING': { 'items': { 'energy': 10 } } },
  'referralRewards': ['5 gem', '10 energy']
}".Replace('\'', '"'));

    /// <summary>
    /// Types a code into WSettings, presses redeem and returns the title of a refusing WInfo
    /// pop-up; null means another window is on top, such as WRedeemInfo listing an accepted code's
    /// items.
    /// </summary>
    string RedeemInSettings(string code)
    {
        Run("set WSettings/inputCode " + code, "send WSettings OnButtonClick redeem", "wait 0.2");
        return core.windowManager.currentActiveWindow.name == "WInfo" ? Top<WInfo>().titleText.text : null;
    }

    /// <summary>Signed in at home with the prepared server, then into the friend's home from the friends window.</summary>
    HomeSceneController VisitBob(PlayerData data = null, string sent = "{}")
    {
        // WriteServer comes first so the sign-in inside GoHome finds the accounts and their data.
        WriteServer(sent);
        GoHome(true, data);
        // The friends window names each friend's row by account id; B2/Visit is that row's visit
        // button, and the 1.5 s wait lets the friend's home load.
        Run("send HomeScene OnButtonClick social", "wait 0.2", "send B2/Visit Press", "wait 1.5");
        return Home();
    }

    [Fact]
    public void AKnownCodeGrantsItsItemsOnceAndAnUnknownOrEmptyCodeIsRefused()
    {
        WriteServer();
        GoHome(signIn: true);
        Run("send HomeScene OnButtonClick settings");
        // WELCOME is accepted, so no WInfo appears; WRedeemInfo lists the amounts, the money entry
        // of 2 showing as 200.
        Assert.Null(RedeemInSettings("WELCOME"));
        Assert.Equal(new[] { "5", "200" }, Window<WRedeemInfo>().GetComponentsInChildren<TMP_Text>().Where(t => t.name == "TextAmount").Select(t => t.text));
        // Claiming pays 5 gems and 200 coins on top of the 5000 set by GoHome.
        Run("send WRedeemInfo OnButtonClick claim");
        Assert.Equal(5, SaveManager.playerData.totalGems);
        Assert.Equal(200, SaveManager.playerData.totalCoins - 5000);
        // The code still has uses left, but this account has claimed it, so a second redemption is
        // refused.
        Assert.Equal("Already Claimed", RedeemInSettings("WELCOME"));
        core.windowManager.CloseActiveWindow();
        Assert.Equal("Code Not Found", RedeemInSettings("NOPE"));
        core.windowManager.CloseActiveWindow();
        // A code of one space counts as empty; its WInfo is read by message rather than title, and
        // gems stay at 5.
        RedeemInSettings(" ");
        Assert.Equal("Please enter a code first.", Info());
        Assert.Equal(5, SaveManager.playerData.totalGems);
        Assert.Empty(errors);
    }

    [Fact]
    public void AUsedUpOrExpiredCodeIsRefusedAndACouponIsGrantedOnce()
    {
        WriteServer();
        GoHome(signIn: true);
        Run("send HomeScene OnButtonClick settings");
        // USEDUP's single use was taken by C3 and OLD's end has passed, so both are refused by
        // title.
        Assert.Equal("Code Used Up", RedeemInSettings("USEDUP"));
        core.windowManager.CloseActiveWindow();
        Assert.Equal("Code Expired", RedeemInSettings("OLD"));
        core.windowManager.CloseActiveWindow();
        // A coupon goes through the same field and lists its single energy item as 10.
        Assert.Null(RedeemInSettings("SPRING"));
        Assert.Equal("10", Text("WRedeemInfo/itemsContainer/RedeemItem(Clone)/TextAmount"));
        Run("send WRedeemInfo OnButtonClick claim");
        // Like a code, a claimed coupon is refused a second time, and none of these redemptions
        // add gems.
        Assert.Equal("Already Claimed", RedeemInSettings("SPRING"));
        Assert.Equal(0, SaveManager.playerData.totalGems);
        Assert.Empty(errors);
    }

    [Fact]
    public void AFriendsIdGivesTheReferralRewardsAndMakesThemFriendsAndTheOwnOrAnUnknownIdIsRefused()
    {
        WriteServer();
        GoHome(signIn: true);
        Run("send HomeScene OnButtonClick settings");
        // C3's Facebook id belongs to a player who is not yet a friend; it is accepted, and
        // claiming gives the 5 gems of the first referral reward.
        Assert.Null(RedeemInSettings("1000000000000003"));
        Run("send WRedeemInfo OnButtonClick claim");
        Assert.Equal(5, SaveManager.playerData.totalGems);
        // The player's own id, an id with no account and the id of existing friend B2 are each
        // refused with their own title.
        Assert.Equal("Invalid ID", RedeemInSettings(Facebook.Unity.FB.LocalUserId));
        core.windowManager.CloseActiveWindow();
        Assert.Equal("ID Not Found", RedeemInSettings("42"));
        core.windowManager.CloseActiveWindow();
        Assert.Equal("Already Referred", RedeemInSettings("1000000000000002"));
        core.windowManager.CloseActiveWindow();
        // After the referral C3 is a friend too, so the friends window lists both names in this
        // order.
        Run("send WSettings OnButtonClick close", "send HomeScene OnButtonClick social", "wait 0.2");
        Assert.Equal(new[] { "Bob", "Cat" }, Window<WSocial>().friendsContainer.GetComponentsInChildren<TMP_Text>().Select(t => t.text));
        Assert.Empty(errors);
    }

    [Fact]
    public void TheFriendsWindowListsTheFriendWhoseHomeIsVisitedAndLeft()
    {
        HomeSceneController home = VisitBob();
        // Both name fields show the friend's name while visiting.
        Assert.Equal(("Bob", "Bob"), (home.txtPlayerName.text, home.txtFacebookName.text));
        // The friend's decor level 1 and wishlist from server.json replace the player's own; empty
        // wishlist entries hide their slot.
        Assert.True(home.decorItemsController.decorItemContainers[0].transform.Find("1").gameObject.activeSelf);
        Assert.Equal("brooch", home.panelWishlist.transform.Find("Wish 1/item").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.False(home.panelWishlist.transform.Find("Wish 2/item").gameObject.activeSelf);
        Assert.Equal("bow_2", home.catController.skeletonGraphic.Skeleton.GetAttachment("bow"));
        // Emma is hidden in a friend's home and shown again after returning.
        Assert.False(home.emmaController.gameObject.activeSelf);

        // Escape leaves the visit; after the 1.5 s reload the player's own name, decor level 0 and
        // Emma are back.
        Run("key Escape", "wait 1.5");
        Assert.Equal("Ann", home.txtPlayerName.text);
        Assert.True(home.decorItemsController.decorItemContainers[0].transform.Find("0").gameObject.activeSelf);
        Assert.True(home.emmaController.gameObject.activeSelf);
        Assert.Empty(errors);
    }

    [Fact]
    public void HelpSentOnAVisitSpendsSocialEnergyGainsInfluenceAndGoesOnceADay()
    {
        // Starting at 9 social energy and 49 social exp leaves the player one exp short of
        // influence level 2.
        HomeSceneController home = VisitBob(new PlayerData { socialEnergy = 9, socialExp = 49 });
        // A magnifier costs more than the 9 energy held, so sending it is refused with a
        // confirmation window.
        Run("send HomeScene OnButtonClick send_magnifier");
        Assert.Equal("Not Enough Social Energy", Top<WConfirmation>().titleText.text);
        core.windowManager.CloseActiveWindow();

        // Sending energy costs 1 and gives the exp that reaches level 2; the level-up window comes
        // first, and its ok adds the new maximum of 12, so 9 - 1 + 12 = 20.
        Run("send HomeScene OnButtonClick send_energy", "wait 0.2");
        Assert.Equal(2, SaveManager.playerData.socialLevel);
        Run("send WSocialLevelUp OnButtonClick ok");
        Assert.Equal("Sent! Thank you for helping your friend.", Info());
        core.windowManager.CloseActiveWindow();
        Assert.Equal(8 + 12, SaveManager.playerData.socialEnergy);

        // Energy goes to a friend once a day, but the magnifier still goes: it costs 10 (20 to
        // 10), and its exp leaves socialExp at 2 after the level-up reset it to 0.
        Run("send HomeScene OnButtonClick send_energy", "wait 0.2");
        Assert.Equal("You have reached today's sending limit.", Info());
        core.windowManager.CloseActiveWindow();
        Run("send HomeScene OnButtonClick send_magnifier", "wait 0.2");
        Assert.Equal("Sent! Thank you for helping your friend.", Info());
        Assert.Equal(10, SaveManager.playerData.socialEnergy);
        Assert.Equal(2, SaveManager.playerData.socialExp);
        Assert.Empty(errors);
    }

    [Fact]
    public void YesterdaysHelpDoesNotCountAndAnItemGoesOnceADay()
    {
        var data = new PlayerData();
        data.storageItems.Add(new StorageItem { type = StorageItemType.WishlistItem, name = "Brooch", count = 1 });
        // Last-send times are round-trip ISO 8601 strings keyed by kind and friend id: the energy
        // send is a day old and the item send is from now.
        string sent = "{ 'energy:B2': '" + System.DateTime.UtcNow.AddDays(-1).ToString("o") + "', 'item:B2': '" + System.DateTime.UtcNow.ToString("o") + "' }";
        VisitBob(data, sent);
        // Yesterday's energy send does not block today's.
        Run("send HomeScene OnButtonClick send_energy", "wait 0.2");
        Assert.Equal("Sent! Thank you for helping your friend.", Info());
        core.windowManager.CloseActiveWindow();
        // Pressing the friend's first wish and confirming tries to send the brooch; today's item
        // send refuses it, and the brooch stays in storage.
        Run("send \"panelWishlist/Wish 1/item\" Press", "send WConfirmSendItem OnButtonClick confirm", "wait 0.2");
        Assert.Equal("Can't do that! You already sent an item to this player today!", Info());
        Assert.Equal(1, core.storageManager.GetItemCount(StorageItemType.WishlistItem, "Brooch"));
        Assert.Empty(errors);
    }

    [Fact]
    public void StartedAsTheFriendTheMailboxListsTheHelpMailWhichIsReadAndDeletedAfterConfirmation()
    {
        VisitBob();
        // This energy send to B2 creates the mail that B2 reads below.
        Run("send HomeScene OnButtonClick send_energy", "wait 0.2");
        // Switching the stored Facebook id and name makes the next sign-in use B2's account;
        // GoHome writes a fresh save, while server.json keeps the mail.
        PlayerPrefs.SetString("FB.UserId", "1000000000000002");
        PlayerPrefs.SetString("FB.UserName", "Bob");
        GoHome(signIn: true);
        Run("open Home/WMailbox", "wait 0.2");
        WMailbox mailbox = Window<WMailbox>();
        MailItemController row = mailbox.mailItemsContainer.GetComponentsInChildren<MailItemController>().Single();
        Assert.Equal("Energy", row.txtTitle.text);
        Assert.Equal("Ann", row.txtSender.text);
        Assert.Equal("energy", row.imgItem.sprite.name);
        Assert.True(row.iconNew.gameObject.activeSelf);
        // Opening the row shows the mail's items and clears its new marker, marking it read.
        Run("send MailItem(Clone) OnButtonClick default");
        Assert.Equal("1 energy", Window<WMailDetail>().txtItems.text);
        Assert.False(row.iconNew.gameObject.activeSelf);
        Run("send WMailDetail OnButtonClick close", "wait 0.1");

        // Deleting asks for confirmation; answering no keeps the one mail.
        Run("send MailItem(Clone) OnButtonClick delete", "send WConfirmation OnButtonClick no", "wait 0.2");
        Assert.Single(core.mailManager.mails);
        // After Restart the read flag survives; deleting with yes then empties the list, and a
        // second Restart shows it stayed empty with the no-mails text.
        Restart();
        Run("send TitleScene OnButtonClicked play", "wait 0.5", "open Home/WMailbox", "wait 0.2");
        Assert.True(core.mailManager.mails.Single().read);
        Run("send MailItem(Clone) OnButtonClick delete", "send WConfirmation OnButtonClick yes", "wait 0.2");
        Assert.Empty(Window<WMailbox>().mailItemsContainer.GetComponentsInChildren<MailItemController>());
        Restart();
        Run("send TitleScene OnButtonClicked play", "wait 0.5", "open Home/WMailbox", "wait 0.2");
        Assert.Empty(core.mailManager.mails);
        Assert.True(Window<WMailbox>().noMailsText.activeSelf);
        Assert.Empty(errors);
    }

    [Fact]
    public void SocialExpRaisesTheInfluenceLevelWhoseWindowRaisesAndRefillsSocialEnergy()
    {
        GoHome();
        // From the default 10, spending 4 leaves 6 and starts the refill cooldown; TrySubtract(7)
        // then fails without changing the value.
        core.socialEnergyManager.Subtract(4);
        Assert.True(core.cooldownManager.IsOnCooldown(CooldownID.SocialEnergy, false));
        Assert.False(core.socialEnergyManager.TrySubtract(7));
        Assert.Equal(6, SaveManager.playerData.socialEnergy);

        // Level 2 needs 50 exp: at 49 the level stays 1, and one more reaches level 2 and resets
        // socialExp to 0.
        core.influenceManager.Add(49);
        Assert.Equal(1, core.influenceManager.GetLevel());
        core.influenceManager.Add(1);
        Assert.Equal(2, core.influenceManager.GetLevel());
        Assert.Equal(0, SaveManager.playerData.socialExp);
        // The level-up window opens a moment later showing the maximum's rise of 2; its ok sets
        // the maximum to 12 and adds 12 to the 6 left, giving 18.
        Run("wait 0.1");
        Assert.Equal("Max +2", Text("WSocialLevelUp/firstItem/Count"));
        Run("send WSocialLevelUp OnButtonClick ok");
        Assert.Equal(12, SaveManager.playerData.maxSocialEnergy);
        Assert.Equal(18, SaveManager.playerData.socialEnergy);

        // Over five adds of 1000, passed false, the level climbs to the top level 5, and what
        // remains after paying 120, 250 and 500 for the next three levels stays in socialExp.
        for (int i = 0; i < 5; i++) core.influenceManager.Add(1000, false);
        Assert.True(core.influenceManager.IsMaxLevel());
        Assert.Equal(5, core.influenceManager.GetLevel());
        Assert.Equal(5000 - 120 - 250 - 500, SaveManager.playerData.socialExp);
        Assert.Empty(errors);
    }

    [Fact]
    public void SpentSocialEnergyComesBackAPointEachCooldownUpToTheMaximumAndTheHomesPanelFollows()
    {
        // The home's energy panel starts at the saved 7.
        GoHome(data: new PlayerData { socialEnergy = 7 });
        Assert.Equal("7", Text("mainUITopPanel/Social Energy Panel/valueText"));
        // Spending 1 (7 to 6) starts the cooldown; moving its end six minutes into the past makes
        // the next frame add the points due, reaching 8 with the cooldown still running below the
        // maximum.
        core.socialEnergyManager.Subtract(1);
        core.cooldownManager.SetEndTime(CooldownID.SocialEnergy, System.DateTime.UtcNow.AddMinutes(-6));
        PlayerLoop.Frame();
        Assert.Equal("8", Text("mainUITopPanel/Social Energy Panel/valueText"));
        Assert.True(core.cooldownManager.IsOnCooldown(CooldownID.SocialEnergy, false));

        // An end an hour back would give more points than needed, so energy stops at the maximum
        // of 10.
        core.cooldownManager.SetEndTime(CooldownID.SocialEnergy, System.DateTime.UtcNow.AddHours(-1));
        PlayerLoop.Frame();
        Assert.Equal(10, save.socialEnergy);
        Assert.Empty(errors);
    }

    [Fact]
    public void ATipShowsForItsLocationAndTheWeatherVaneSwings()
    {
        Boot();
        // The object starts inactive so the text fields and location are assigned before the
        // controller's setup runs on activation.
        var go = new GameObject("Tips");
        go.SetActive(false);
        var tips = go.AddComponent<TipsAndFactController>();
        tips.txtTitle = new GameObject("t").AddComponent<TextMeshProUGUI>();
        tips.txtContent = new GameObject("c").AddComponent<TextMeshProUGUI>();
        // The location string has spaces around it, yet the test expects one of the hidden-object
        // tips.
        tips.locationString = " ho ";
        var vane = new GameObject("Vane");
        vane.AddComponent<WeatherVaneController>();
        go.SetActive(true);
        // One second of frames lets a tip be chosen and the vane turn away from its zero angle.
        Run("wait 1");
        string tip = tips.txtTitle.text + "|" + tips.txtContent.text;
        Assert.Contains(tip, new[] {
            "Tip|Find the items quickly to earn more stars.", "Tip|A hint shows where one of the items is hidden.", "Did you know?|Mastering a scene gives it its stars for good." });
        Assert.NotEqual(0f, vane.transform.eulerAngles.y);
        Assert.Empty(errors);
    }
}
