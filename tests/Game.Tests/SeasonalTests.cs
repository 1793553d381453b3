/*
 * Tests the seasonal event by rewriting the season list file so that a season runs around today.
 * Each test boots the game, then checks season choice, day and season changes, announcements, the
 * daily task window, the redeem tab, the event box and seasonal shop items against the save and
 * the windows. Each test instance reads the shipped list once; the constructor writes a running
 * Christmas season and Dispose writes the shipped text back, so the file on disk is shared state
 * that every test must restore. NextDay forces a change of day through the time manager's private
 * field, and Restart reloads from the save to check what persists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Elvevan.HM4;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class SeasonalTests : GameTest
{
    /// <summary>
    /// The season list on disk under the resource root; tests write it and the game reads it at
    /// setup.
    /// </summary>
    static readonly string infoFile = Path.Combine(Resources.root, "Seasonal", "seasonalInfo.json");
    /// <summary>
    /// Field initializers run before the constructor body rewrites the file, so every instance
    /// holds the shipped text for Dispose to restore.
    /// </summary>
    readonly string shipped = File.ReadAllText(infoFile);
    SeasonalDailyTaskManager tasks => core.seasonalDailyTaskManager;
    WSeasonalDailyTask window => Window<WSeasonalDailyTask>();
    /// <summary>
    /// Task rows of the open daily task window in hierarchy order; the window must be open.
    /// </summary>
    SeasonalDailyTaskItemController[] Rows() => window.taskItemContainer.GetComponentsInChildren<SeasonalDailyTaskItemController>();
    /// <summary>
    /// Midnight UTC the given number of days from today, in the same zoned form as the shipped
    /// dates; for example, Day(0) is today at 00:00:00Z. The invariant culture keeps the digits and
    /// calendar the same on any machine.
    /// </summary>
    static string Day(int days) => DateTime.UtcNow.Date.AddDays(days).ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", System.Globalization.CultureInfo.InvariantCulture);

    // The shipped season runs through January 2027; the tests move it around today.
    public SeasonalTests() => WriteSeasons(Christmas(-13, 48));

    public override void Dispose()
    {
        // Restores the shipped list before the base cleanup, so a failing test does not leave a
        // moved season for the next one.
        WriteSeasons(shipped);
        base.Dispose();
    }

    /// <summary>Writes the season list the next setup reads.</summary>
    void WriteSeasons(string text)
    {
        File.WriteAllText(infoFile, text);
        // Drops the copy already loaded, so the next load returns the text just written instead of
        // the cached one.
        UnityEngine.Object.DestroyImmediate(Resources.Load<TextAsset>("Seasonal/seasonalInfo"));
    }

    /// <summary>The shipped list with the running season moved to the given days from today.</summary>
    string Christmas(int start, int end, string name = "Christmas 2026") =>
        shipped.Replace("2026-12-01T00:00:00Z", Day(start)).Replace("2027-01-31T00:00:00Z", Day(end)).Replace("Christmas 2026", name);

    /// <summary>The game's clock sees a new day on its next frame.</summary>
    void NextDay()
    {
        // Reflection reaches the private field, and a renamed field makes GetField return null and
        // SetValue throw; the wait lets the frame that notices the change run.
        typeof(TimeManager).GetField("today", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(core.timeManager, DateTime.UtcNow.Date.AddDays(-1));
        Run("wait 0.05");
    }

    void OpenWindow()
    {
        // The map scene holds the daily task button; clicking it and waiting opens the window.
        Run("scene LevelSelectScene", "send BtnSeasonalDailyTask(Clone) OnButtonClick", "wait 0.1");
    }

    /// <summary>Starts a player whose tutorials are done, so "play" goes home.</summary>
    void StartPlayer(PlayerData data)
    {
        data.playerName = "Ann";
        // Range(0, 40) marks dialogues 0 through 39 as shown.
        data.shownDialogues.AddRange(Enumerable.Range(0, 40));
        // The save is written before Restart so the restarted game loads this player.
        WriteSave(data);
        Restart();
    }

    void CompleteAll()
    {
        // Meets each of the four daily tasks: the storage visit, 500 coins, a hidden-object play
        // dropping two items, and the stored items the fourth counts.
        Run("open LevelSelect/WStorage", "send WStorage OnButtonClick close");
        core.coinsManager.Add(500);
        core.hoGameplayManager.AssignPlayResult(new HOGameplayData { sceneIdx = 0, itemDropped = new List<string> { "Pen", "Ink" } });
        core.storageManager.AddItem(StorageItemType.WishlistItem, "Bolt", 2);
        core.storageManager.AddItem(StorageItemType.WishlistItem, "Oil", 1);
    }

    [Fact]
    public void SeasonIsChosenByDateResetsOnceOnAChangeRaisesItsEventsAndEndsWithNoEvent()
    {
        Boot();
        // The constructor placed Christmas around today, so it is the running season at boot.
        Assert.Equal("Christmas", core.seasonalManager.currentSeasonalID);
        Assert.True(SeasonalManager.HasEvent && tasks.isActive);
        Assert.Equal(new[] { 0 }, save.seasonalItem);
        Assert.True(core.seasonalHODropManager.isActive);
        // 40 and 6 are the running season's drop chance and drop cap.
        Assert.Equal((40, 6), (core.seasonalHODropManager.dropChance, core.seasonalHODropManager.maxDropCount));
        // Four seasonal items are added here and task 1's claim below brings two more, so the
        // count after restart is 6.
        Utilities.ParseRegular("4 seasonal item Candy Cane", ParseRegularFormat.NormalWithAmount).AddRegular();
        Run("open LevelSelect/WStorage", "send WStorage OnButtonClick close");
        tasks.ClaimRewards(1);

        Restart();
        // The saved season is the same one, so the restart is not treated as a change and nothing
        // is reset.
        Assert.False(core.seasonalManager.isSeasonChanged);
        Assert.Equal(6, save.seasonalItemCount);
        var events = new List<string>();
        core.seasonalManager.OnDayChanged += (cur, prev) => events.Add("day " + cur);
        core.seasonalManager.OnSeasonChanged += (cur, prev) => events.Add("season " + cur + " from " + prev);
        // A new day within the same season raises only the day event, carrying the season's
        // display name.
        NextDay();
        Assert.Equal(new[] { "day Christmas 2026" }, events);
        Assert.Equal(SeasonalDailyTaskManager.TaskState.CLAIMED, tasks.GetState(1));

        // A new season at the change of day: its tasks start afresh, not with the old season's claims.
        WriteSeasons(Christmas(-3, 30, "Christmas 2027"));
        NextDay();
        // The season change is raised before that day's event and carries the old name as the
        // previous season.
        Assert.Equal(new[] { "day Christmas 2026", "season Christmas 2027 from Christmas 2026", "day Christmas 2027" }, events);
        // The change wipes the seasonal item count and the claims, and the saved tasks record the
        // reset state.
        Assert.Equal(0, save.seasonalItemCount);
        Assert.Equal(SeasonalDailyTaskManager.TaskState.ACTIVE, tasks.GetState(1));
        Assert.Contains("\"state\":1", save.seasonalDailyTasks);

        // The season ended yesterday, so the next day leaves no running season.
        WriteSeasons(Christmas(-30, -1));
        NextDay();
        Assert.False(SeasonalManager.HasEvent || tasks.isActive || core.seasonalHODropManager.isActive);
        // With no season, the saved season name is emptied.
        Assert.Equal("", save.savedSeasonalName);
        Assert.Empty(errors);
    }

    [Fact]
    public void SeasonDatesIncludeTheirFirstAndLastDayAndTheFirstRunningEntryWins()
    {
        // Builds one season entry keyed by id, with its start and end as days from today and a
        // display name of the id followed by " run".
        string entry(string id, int start, int end) => $"\"{id}\": {{\"startDate\": \"{Day(start)}\", \"endDate\": \"{Day(end)}\", \"seasonName\": \"{id} run\", \"seasonalItemNames\": [\"Candy Cane\"]}}";
        // Christmas ended yesterday and NewYear starts tomorrow, so today falls inside no season.
        WriteSeasons("{" + entry("Christmas", -9, -1) + "," + entry("NewYear", 1, 9) + "}");
        Boot();
        Assert.False(SeasonalManager.HasEvent);
        Assert.Empty(save.seasonalItem);

        // Halloween is over, while Christmas runs only today and NewYear from yesterday to
        // tomorrow; both are running, the first listed, Christmas, is chosen, and a one-day season
        // counts its single day.
        WriteSeasons("{" + entry("Halloween", -9, -1) + "," + entry("Christmas", 0, 0) + "," + entry("NewYear", -1, 1) + "}");
        Restart();
        Assert.Equal("Christmas run", core.seasonalManager.currentSeasonName);
        // Booted with no season and restarted with one, so the restart counts as a season change.
        Assert.True(core.seasonalManager.isSeasonChanged);
        Assert.Single(save.seasonalDailyTasksCompleteClaimed);

        // Dates without a zone are UTC dates, also on a device east of UTC.
        string tz = Environment.GetEnvironmentVariable("TZ");
        // Setting TZ changes the process's local zone where the runtime reads it; ClearCachedData
        // makes TimeZoneInfo.Local read it again.
        Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
        TimeZoneInfo.ClearCachedData();
        // Strips the time part, leaving plain dates, with the season ending today.
        WriteSeasons("{" + entry("Christmas", -9, 0).Replace("T00:00:00Z", "") + "}");
        // The finally puts the zone back even when Restart throws, so later tests run in the
        // machine's own zone.
        try { Restart(); }
        finally { Environment.SetEnvironmentVariable("TZ", tz); TimeZoneInfo.ClearCachedData(); }
        Assert.True(SeasonalManager.HasEvent);
        Assert.Empty(errors);
    }

    [Fact]
    public void AnnouncementsAndCountdownsShowOnceAsTheirDatesSay()
    {
        Boot();
        // A promo starting in two days and ending in three.
        WShop.promoStartDateString = Day(2);
        WShop.promoEndDateString = Day(3);
        // Called twice, yet each window opens only once.
        core.seasonalManager.CheckForAnnouncement();
        core.seasonalManager.CheckForAnnouncement();
        Run("wait 0.1");
        Assert.Single(UnityEngine.Object.FindObjectsOfType<WEventAnnouncement>());
        Assert.Equal("Christmas 2026", Window<WEventAnnouncement>().eventNameText.text);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<WPromoCountdown>());
        // The promo has not started, so its countdown shows and its announcement does not.
        Assert.Null(Window<WPromoAnnouncement>());

        // With the promo started, the next check shows its announcement.
        WShop.promoStartDateString = Day(-1);
        core.seasonalManager.CheckForAnnouncement();
        Run("wait 0.1");
        Assert.NotNull(Window<WPromoAnnouncement>());

        // Before the season, the home counts the days to its start.
        WriteSeasons(Christmas(3, 48));
        // A fresh player with tutorials done, restarted so the season starting in three days is
        // read at setup.
        StartPlayer(new PlayerData());
        Run("send TitleScene OnButtonClicked play", "wait 1");
        // The countdown shows whole days to the start, here 3.
        Assert.Equal("3", Window<WEventCountdown>().countdownText.text);
        Assert.Null(Window<WEventAnnouncement>());
        Assert.Empty(errors);
    }

    [Fact]
    public void ASeasonWithoutTaskOrDropFileOrEventBundleStartsAndOpensTheShopWithoutThem()
    {
        // Moves the shipped season with these dates to run from five days ago to five days ahead.
        WriteSeasons(shipped.Replace("2026-10-20T00:00:00Z", Day(-5)).Replace("2026-11-05T00:00:00Z", Day(5)));
        // A pending purchase of a product no longer sold comes along into the shop.
        StartPlayer(new PlayerData { pendingIAPs = { new IAPPurchaseData { id = "retired_pack" } } });
        // Plays from the title and opens the shop on tab 1; the shop must open even though this
        // season has no daily tasks, drops or event bundle.
        Run("send TitleScene OnButtonClicked play", "wait 1", "scene LevelSelectScene", "open LevelSelect/WShop {\"tabIdx\":1}", "wait 0.1");
        Assert.Equal("Halloween 2026", core.seasonalManager.currentSeasonName);
        Assert.False(tasks.isActive || core.seasonalHODropManager.isActive);
        Assert.Null(Window<BtnSeasonalDailyTask>());
        Assert.NotNull(Window<WShop>());
        Assert.Empty(errors);
    }

    [Fact]
    public void OnTheLastDayTheEventCountsDownToItsEnd()
    {
        WriteSeasons(Christmas(-13, 0));
        Boot();
        // The expected text counts down to the next UTC midnight, when the season's last day ends.
        string Left() => "Event will end in " + core.cooldownManager.GetCooldownTextFromTimeLeft(DateTime.UtcNow.Date.AddDays(1) - DateTime.UtcNow);
        // Taken before and after the windows open, since a second can pass in between and change
        // the text; either one must match.
        string before = Left();
        OpenWindow();
        Run("open Home/WEventAnnouncement", "wait 0.1");
        string after = Left();
        Assert.Contains(window.timeLeftText.text, new[] { before, after });
        Assert.Contains(Window<WEventAnnouncement>().durationText.text, new[] { before, after });
        Assert.Empty(errors);
    }

    [Fact]
    public void TheMapsPromoButtonOpensTheSeasonsBundleAndHidesOnceBought()
    {
        Boot();
        Run("scene LevelSelectScene");
        GameObject button = Find("BtnSeasonalIAP(Clone)");
        Run("send BtnSeasonalIAP(Clone) Press", "wait 0.1");
        // The price comes from the season's promo bundle.
        Assert.Equal("7.99$", Text("WPromoIAP/priceText"));
        // Marks the product as paid, so the next buy succeeds in the test store.
        UnityPurchasing.SimulatePaidPurchaseForTest("expert_ticket_pack");
        Run("send WPromoIAP OnButtonClicked buy", "wait 0.1");
        Window<WPurchaseSuccess>().GetComponent<WindowController>().CloseWindow();
        Assert.Null(Window<Windows.AllScene.WPromoIAP>());
        // The button was fetched before the purchase; after it, the map hides it.
        Assert.False(button.activeSelf);
        Assert.Empty(errors);
    }

    [Fact]
    public void DailyTaskWindowShowsProgressClaimsOnceLettersFlyAndCompleteAllClaimsOnce()
    {
        Boot();
        OpenWindow();
        // Starting progress of the four daily tasks, none of them claimable.
        Assert.Equal(new[] { "0/1", "0/500", "0/2", "0/2" }, Rows().Select(r => r.txtProgress.text));
        Assert.DoesNotContain(Rows(), r => r.btnClaim.gameObject.activeSelf);

        Run("open LevelSelect/WStorage", "send WStorage OnButtonClick close");
        Assert.True(Rows()[0].btnClaim.gameObject.activeSelf);
        // The glow is cleared by hand so the claimed letter's arrival can be seen turning it
        // white.
        Image glow = window.lettersContainer.Find("N/Glow").GetComponent<Image>();
        glow.color = Color.clear;
        Run("send SeasonalDailyTaskItem(Clone) ClaimRewards");
        // One claim of task 1 gives 2 seasonal items and 100 coins.
        Assert.Equal((2, 100d), (save.seasonalItemCount, core.coinsManager.GetValue()));
        Assert.Equal("2", window.seasonalItemPanelText.text);
        Assert.True(Rows()[0].imgClaimed.gameObject.activeSelf && !Rows()[0].btnClaim.gameObject.activeSelf);
        // The flying letter is created on the overlay canvas.
        Transform letter = core.overlayCanvas.transform.Find("Letter(Clone)");
        Assert.NotNull(letter);
        Run("wait 0.5");
        Assert.Equal(Color.white, glow.color);
        // Uses Unity's overloaded ==, under which a destroyed object equals null, which a check of
        // the plain reference would not see.
        Assert.True(letter == null);
        // A second claim of task 1 is refused and grants nothing.
        Assert.False(tasks.ClaimRewards(1));
        Assert.Equal(100d, core.coinsManager.GetValue());

        CompleteAll();
        // The complete-all reward needs every task claimed, not only complete.
        Assert.False(window.completeAllClaimButton.activeSelf);
        // Claims the other three rows directly, skipping the first, which is already claimed.
        foreach (var row in Rows().Skip(1)) GameHost.Send(row.gameObject, "ClaimRewards", null);
        Assert.True(window.completeAllClaimButton.activeSelf);
        Run("send WSeasonalDailyTask OnButtonClick claim_overall_rewards");
        // The totals include task 1's 100 coins and the 500 that CompleteAll added, plus the
        // remaining task and complete-all rewards.
        Assert.Equal((1600d, 35d), (core.coinsManager.GetValue(), core.gemsManager.GetValue()));
        Assert.True(save.isSeasonalDailyTasksCompleteAllClaimed && window.completeAllCheckImage.activeSelf);
        Assert.False(window.completeAllClaimButton.activeSelf);
        Assert.Empty(errors);
    }

    [Fact]
    public void ADailyTaskDoneMovesTheQuestTasksThatCountDailyQuestsByTheirNumber()
    {
        Boot();
        // Builds two quest tasks from JSON labels: one counting any finished daily task, and one
        // with target 1 that only the hidden-object task moves.
        var any = MainQuestReader.CreateTask(JSON.Parse("{\"label\":\"DAILY_QUEST_DONE\"}"));
        var third = MainQuestReader.CreateTask(JSON.Parse("{\"label\":\"DAILY_QUEST_COMPLETE\",\"target\":1}"));
        any.Start();
        third.Start();
        Run("open LevelSelect/WStorage", "send WStorage OnButtonClick close");
        // The storage task counts for the first but not for the second.
        Assert.Equal((1, 0), (any.GetProgress(), third.GetProgress()));
        core.hoGameplayManager.AssignPlayResult(new HOGameplayData { sceneIdx = 0, itemDropped = new List<string> { "Pen", "Ink" } });
        // The hidden-object play with two items finishes another daily task and moves both.
        Assert.Equal((2, 1), (any.GetProgress(), third.GetProgress()));
        Assert.Empty(errors);
    }

    [Fact]
    public void TaskProgressIsRestoredAfterARestartForPlainItemAndGroupedTasksAndWipedOnANewDay()
    {
        Boot();
        // Progress for the coin task, one of two dropped items and the stored items, then task 4
        // claimed.
        core.coinsManager.Add(200);
        core.hoGameplayManager.AssignPlayResult(new HOGameplayData { sceneIdx = 0, itemDropped = new List<string> { "Pen" } });
        core.storageManager.AddItem(StorageItemType.WishlistItem, "Bolt", 2);
        core.storageManager.AddItem(StorageItemType.WishlistItem, "Oil", 1);
        tasks.ClaimRewards(4);

        Restart();
        // After restart the tasks show that saved progress in order.
        Assert.Equal(new[] { "0/1", "200/500", "1/2", "2/2" }, tasks.tasks.Values.Select(t => t.GetProgressString()));
        Assert.Equal(SeasonalDailyTaskManager.TaskState.CLAIMED, tasks.GetState(4));

        // Dates the saved tasks to yesterday, so the next start sees a new day.
        save.seasonalDailyTasksDate = DateTime.UtcNow.Date.AddDays(-1);
        SaveManager.SaveGame();
        Restart();
        // The coin progress is wiped, and task 4 shows complete rather than claimed, with its
        // items still stored.
        Assert.Equal("0/500", tasks.tasks[2].GetProgressString());
        Assert.Equal(SeasonalDailyTaskManager.TaskState.COMPLETE, tasks.GetState(4));
        Assert.Empty(errors);
    }

    [Fact]
    public void RedeemTabCostsSeasonalItemsAndStopsAtTheLimit()
    {
        Boot();
        var changes = new List<(int, int)>();
        // Records a (now, before) pair for every change of the seasonal item count.
        core.seasonalManager.OnSeasonalItemChanged += (now, before) => changes.Add((now, before));
        Utilities.ParseRegular("10 seasonal item Candy Cane", ParseRegularFormat.NormalWithAmount).AddRegular();
        OpenWindow();
        var items = window.redeemItemContainer.GetComponentsInChildren<SeasonalRedeemItemController>();
        // Three presses on the first redeem item, whose limit is 2.
        for (int i = 0; i < 3; i++) Run("send SeasonalRedeemItem(Clone) OnButtonClick redeem");
        // Two presses went through at 3 items each, 10 to 7 to 4, and 1000 coins means 500 for
        // each.
        Assert.Equal((1000d, 4), (core.coinsManager.GetValue(), save.seasonalItemCount));
        // The first pair is the grant of 10 from 0; the third press changed nothing.
        Assert.Equal(new[] { (10, 0), (7, 10), (4, 7) }, changes);
        Assert.Equal("0/2 left", items[0].txtLimit.text);
        // Both are disabled: the first at its limit, the second for lack of items, as the next
        // message shows.
        Assert.False(items[0].btnRedeem.interactable || items[1].btnRedeem.interactable);

        // A message sent straight to the disabled item still runs the click, which is refused with
        // a message and grants no gems.
        GameHost.Send(items[1].gameObject, "OnButtonClick", "redeem");
        Assert.Equal("Not enough Candy Cane", Text("WInfo/messageText"));
        Assert.Equal(0d, core.gemsManager.GetValue());
        Restart();
        // The first item's used limit survives a restart.
        Assert.Equal(0, core.limitedItemManager.GetAvailableCount("seasonal_redeem_0"));
        Assert.Empty(errors);
    }

    [Fact]
    public void ASeasonThatBeginsWhileTheGameRunsOpensWithItsRedeemLimits()
    {
        // At boot the season starts tomorrow; it is then moved to today, so it begins on the next
        // day change while the game runs.
        WriteSeasons(Christmas(1, 48));
        Boot();
        WriteSeasons(Christmas(0, 48));
        NextDay();
        OpenWindow();
        // Its redeem items open with their full limit.
        Assert.Equal("2/2 left", window.redeemItemContainer.GetComponentInChildren<SeasonalRedeemItemController>().txtLimit.text);
        Assert.Empty(errors);
    }

    [Fact]
    public void ASeasonWithNoDailyTasksOpensOnTheRedeemTabAlone()
    {
        // Points at the Christmas daily task file and keeps its text for restoring.
        string path = "Seasonal/Christmas/SeasonalDailyTask/SeasonalDailyTasks", file = Path.Combine(Resources.root, path + ".json"), text = File.ReadAllText(file);
        void Write(string t) { File.WriteAllText(file, t); UnityEngine.Object.DestroyImmediate(Resources.Load<TextAsset>(path)); }
        // Keeps the file from its complete-all rewards on and puts an empty task list before them;
        // if the key were absent, IndexOf would return -1 and Substring would throw.
        Write("{\"dailyTasks\": [], " + text.Substring(text.IndexOf("\"completeAllRewards\"")));
        try { Boot(); OpenWindow(); }
        finally { Write(text); }
        // With no tasks, the window opens on its redeem tab.
        Assert.True(window.tabContentRedeem.activeSelf);
        Assert.False(window.completeAllContainer.activeSelf);
        Assert.Empty(errors);
    }

    [Fact]
    public void EventBoxOpensWithItsRewardsAndOkGrantsThem()
    {
        Boot();
        // Opens the event box with two rewards given as amount-and-name strings.
        Run("open Home/WEventBox {\"rewards\":[\"100 money\",\"5 gem\"]}");
        Assert.False(Window<WEventBox>().okBtn.activeSelf);
        // The OK button appears only after the four-second wait.
        Run("wait 4");
        Assert.True(Window<WEventBox>().okBtn.activeSelf);
        Assert.Equal("x5", Text("WEventBox/firstItem(Clone)/Count"));
        // Nothing is granted until OK is pressed.
        Assert.Equal(0d, core.coinsManager.GetValue());
        Run("send WEventBox OnButtonClick ok");
        Assert.Equal((100d, 5d), (core.coinsManager.GetValue(), core.gemsManager.GetValue()));
        Assert.Null(Window<WEventBox>());
        Assert.Empty(errors);
    }

    [Fact]
    public void ShortCoinsInTheSeasonOpenTheShopOnTheMoneySubTab()
    {
        Boot();
        // Buying a Bomb amulet without the coins and confirming sends the player to the shop.
        Run("open AllScene/WBuyAmulet \"Bomb\"", "send WBuyAmulet OnButtonClick buy", "send WConfirmation OnButtonClick yes", "wait 0.5");
        // Sub-tab 0 of the market is the season's event tab, and the shop opened on the money
        // sub-tab.
        Assert.Equal(new[] { "event", "money" }, new[] { 0, Window<WShop>().subTabIdx }.Select(i => WShop.subTabNames[1][i]));
        Assert.Equal("Pile of Coins", Window<WShop>().itemControllers[0].GetComponent<ShopItemController>().itemNameText.text);
        Assert.Empty(errors);
    }

    [Fact]
    public void ChristmasBundlesGrantTheirChestAndBoosterWhenPaid()
    {
        Boot();
        // Opens the market on its first sub-tab, then switches to the event sub-tab, looked up by
        // name.
        Run("scene LevelSelectScene", "open LevelSelect/WShop {\"tabIdx\":1,\"subTabIdx\":0}", "wait 0.1");
        Run("send WShop ClickedSubTab " + WShop.subTabNames[1].IndexOf("event"), "wait 0.1");
        var names = Window<WShop>().itemControllers.Select(g => g.GetComponent<ShopItemController>().itemNameText.text).ToList();
        // Each bundle is paid in the test store, bought through its row found by name, and granted
        // when its success window is closed.
        foreach (var (id, name) in new[] { ("gift_box", "Gift Box"), ("24_hr_2x_material", "Materials Pack") })
        {
            UnityEngine.Purchasing.UnityPurchasing.SimulatePaidPurchaseForTest(id);
            Run("send itemControllers[" + names.IndexOf(name) + "] OnButtonClick buy", "wait 0.1");
            Window<WPurchaseSuccess>().GetComponent<WindowController>().CloseWindow();
            Run("wait 0.1");
        }
        // 2500 coins and 25 gems in total from the two bundles.
        Assert.Equal((2500d, 25d), (core.coinsManager.GetValue(), core.gemsManager.GetValue()));
        // One chest of the second kind, counted by index in the saved chest array.
        Assert.Equal(new[] { 0, 1, 0, 0 }, save.chests);
        Assert.True(core.customBoosterManager.IsActive(CustomBoosterID.DoubleMaterials));
        // Granting on close empties the pending purchase list.
        Assert.Empty(save.pendingIAPs);
        Assert.Empty(errors);
    }
}
