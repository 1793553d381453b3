/*
 * Drives the game's economy end to end. Each test calls Boot from GameTest and seeds coins,
 * storage items or save values through Core's managers. It then works the windows with GameHost
 * command strings (open, send, set, wait, scene) and checks the shown texts and the managers'
 * counts. PlayerLoop.Frame and PlayerLoop.Run advance frames between steps, so delayed callbacks
 * and per-frame updates land before the checks. Every test but the last expects no logged error,
 * and the last expects exactly one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Google2u;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EconomyTests : GameTest
{
    StorageManager storage => Core.Instance.storageManager;

    /// <summary>
    /// Lists every storage cell, empty slots included, where the cell's item is null. A filter
    /// hides cells by deactivating them rather than removing them, so callers check activeSelf when
    /// they need only the visible cells.
    /// </summary>
    List<StorageItemController> Cells() => Window<WStorage>().content.GetComponentsInChildren<StorageItemController>().ToList();

    [Fact]
    public void StorageListsStacksFiltersSellsUsesAndExpands()
    {
        Boot();
        storage.AddItem(MaterialType.Lumber, 250);
        storage.AddItem(AmuletID.ManekiNeko, 2);
        core.coinsManager.Add(600);
        Run("open LevelSelect/WStorage", "wait 1");

        var cells = Cells();
        // 250 lumber splits into stacks of at most 99 (99 + 99 + 52 = 250), and the two amulets
        // form one stack listed first, so four of the 50 slots are used.
        Assert.Equal(new[] { "x2", "x99", "x99", "x52" }, cells.Where(c => c.item != null).Select(c => c.countText.text));
        Assert.Equal(50 - 4, cells.Count(c => c.item == null));
        Assert.Equal("Capacity : 4 / 50", Text("WStorage/capacityText"));

        Run("set WStorage/filterDropdown 6", "send WStorage OnFilterChanged", "wait 1");
        // Filter option 6 leaves only the amulet cell active, so the test reads item names off the
        // active cells only.
        Assert.Equal(new[] { "Maneki Neko" }, Cells().Where(c => c.gameObject.activeSelf).Select(c => c.item.name));

        cells[0].OnClick();
        // Clicking a cell moves the shared use button under that cell's transform, which marks it
        // as the selected item for the use and sell commands that follow.
        Assert.Same(cells[0].transform, Window<WStorage>().useButton.transform.parent);
        Run("send WStorage OnButtonClick use");
        Assert.NotNull(Window<WUseBooster>());
        // The booster window is closed without using the amulet, and then one Maneki Neko is sold,
        // so the owned count drops from 2 to 1 and coins rise by 400.
        Run("send WUseBooster OnButtonClick close", "send WStorage OnButtonClick sell", "send WSellStorageItem OnButtonClick sell");
        Assert.Equal(1, core.amuletsManager.GetOwnedCount(AmuletID.ManekiNeko));
        Assert.Equal(600 + 400, core.coinsManager.GetValue());

        // The first expansion costs 500 of the 1000 coins and adds 10 slots (50 to 60). The second
        // needs 1000, as the price list below shows, so it is refused with a message and the
        // capacity stays at 60.
        Run("send WStorage OnButtonClick expand", "send WExpandStorage OnButtonClick yes", "wait 1");
        Assert.Equal(60, storage.GetCapacity());
        Assert.Equal(500, core.coinsManager.GetValue());
        Run("send WStorage OnButtonClick expand", "send WExpandStorage OnButtonClick yes");
        Assert.Equal(60, storage.GetCapacity());
        Assert.Equal("You do not have enough coins.", Text("WInfo/messageText"));
        Assert.Empty(errors);
    }

    [Fact]
    public void UseBoosterYesUsesTheAmuletOnCloseAndCloseUsesNothing()
    {
        Boot();
        storage.AddItem(AmuletID.ManekiNeko, 2);
        // Closing the window uses nothing: both amulets stay owned and none becomes active.
        Run("open LevelSelect/WUseBooster \"ManekiNeko\"", "send WUseBooster OnButtonClick close");
        Assert.Equal(2, core.amuletsManager.GetOwnedCount(AmuletID.ManekiNeko));
        Assert.False(core.amuletsManager.IsAmuletActive(AmuletID.ManekiNeko));

        Run("open LevelSelect/WUseBooster \"ManekiNeko\"");
        Assert.Equal("Do you want to use Maneki Neko?", Text("WUseBooster/desc"));
        Run("send WUseBooster OnButtonClick yes");
        Assert.Equal(1, core.amuletsManager.GetOwnedCount(AmuletID.ManekiNeko));
        Assert.True(core.amuletsManager.IsAmuletActive(AmuletID.ManekiNeko));
        // An active Maneki Neko turns a 100-coin gain into 150, a bonus of one half.
        Assert.Equal(150, core.coinsManager.GetCoinsWithBonusApplied(100));

        // The booster info window closes on ok, but only after a short wait, so the test runs 0.1
        // s before checking that it is gone.
        Run("open AllScene/WBoosterInfo", "send WBoosterInfo OnButtonClick ok", "wait 0.1");
        Assert.Null(Window<WBoosterInfo>());
        Assert.Empty(errors);
    }

    [Fact]
    public void StorageBoostersRefillEnergyOrSocialEnergyAndThoseOfTheNextSceneEndWithItsResults()
    {
        Boot();
        save.energy = 10;
        save.socialEnergy = 2;
        // Each of the five is used from the storage window in turn. Afterwards energy has risen
        // from 10 to 50, social energy from 2 to 10, and three of the five remain as active
        // amulets.
        var used = new[] { AmuletID.FirstGradeOcha, AmuletID.StaminaDrink, AmuletID.BiggerSocks, AmuletID.Picturesque, AmuletID.ToyRabbitsFoot };
        foreach (var id in used.Append(AmuletID.Bomb)) storage.AddItem(id, 1);
        Run("open LevelSelect/WStorage", "wait 1");
        foreach (var id in used)
        {
            Cells().First(c => c.item != null && c.item.name == core.amuletsManager.GetName(id)).OnClick();
            Run("send WStorage OnButtonClick use", "send WUseBooster OnButtonClick yes", "wait 1");
        }
        Assert.Equal((50d, 10, 3), (save.energy, save.socialEnergy, save.activeAmulets.Count));
        // The Bomb is spent inside the mini-games, so the storage only sells it.
        Cells().First(c => c.item != null && c.item.name == "Bomb").OnClick();
        // The use button is hidden for the Bomb, while the cell can still be selected for selling.
        Assert.False(Window<WStorage>().useButton.activeSelf);

        // Opening the level complete window with an empty JSON payload is enough to clear every
        // amulet that was active for the next scene.
        Run("open HO/WLevelComplete {}");
        Assert.Empty(save.activeAmulets);
        Assert.Empty(errors);
    }

    [Fact]
    public void TradeShowsShortItemsInRedAndExchangesOnlyAfterTrade()
    {
        Boot();
        core.coinsManager.Add(1000);
        Run("scene LevelSelectScene", "wait 0.1");
        NPCController npc = Window<LevelSelectSceneController>().npcManager.GetComponentsInChildren<NPCController>().First();
        // NPC row 2 asks for an item the player has none of, so its line is wrapped in a red color
        // tag and the trade button shows the red sprite. Closing the window trades nothing, so
        // gems stay at 0.
        npc.data = NPCData.Instance.Rows[2];
        npc.OnClick();
        Assert.StartsWith("<color=red>x1 (You Have : 0)", Text("WTradeItem/firstItem/Item Text"));
        Assert.Equal("btn_red", Window<WTradeItem>().tradeButton.image.sprite.name);
        Run("send WTradeItem OnButtonClick close");
        Assert.Equal(0, core.gemsManager.GetValue());

        var traded = new List<RegularData>();
        // The handler records the rewards passed with TradePerformed, so the test can check that
        // exactly one reward, the sandwich, was reported.
        core.tradeManager.TradePerformed += rewards => traded.AddRange(rewards);
        npc.data = NPCData.Instance.Rows[1];
        npc.OnClick();
        // Row 1 asks for 100 coins. The owned amount is shown with a thousands separator, and
        // trading takes the 100 from 1000, leaving 900.
        Assert.Equal("x100 (You Have : 1,000)", Text("WTradeItem/firstItem/Item Text"));
        Run("send WTradeItem OnButtonClick trade");
        Assert.Equal(900, core.coinsManager.GetValue());
        Assert.Equal(1, core.amuletsManager.GetOwnedCount(AmuletID.RorysSandwich));
        Assert.Equal("Rory's Sandwich", traded.Single().name);
        Assert.NotEqual(2, npc.data._No);
        Assert.Empty(errors);
    }

    [Fact]
    public void ItemCollectionsSortCraftableFirstSearchCraftAndKeepTheWishlist()
    {
        Boot();
        // The wishlist items of collection row 1 are stored first, which makes Pendant craftable,
        // so it sorts ahead of the other collections.
        foreach (string item in ItemCollectionData.Instance.Rows[1]._Items) storage.AddItem(StorageItemType.WishlistItem, item, 1);
        // Facebook gets one frame to finish logging in before the PlayFab login with cloud
        // checking starts. All five PlayFab callbacks are ignored, and the 0.2 s run lets the
        // login complete.
        core.facebookManager.Login();
        PlayerLoop.Frame();
        core.playfabManager.LoginWithCloudChecking(r => { }, r => { }, r => { }, r => { }, e => { });
        PlayerLoop.Run(0.2f);
        Run("open LevelSelect/WItemCollection", "wait 0.2");

        string[] Rows() => Window<WItemCollection>().itemListContainer.GetComponentsInChildren<ItemCollectionUIController>().Where(c => c.gameObject.activeSelf).Select(c => c.name).ToArray();
        Assert.Equal(new[] { "Pendant", "Golden Pen", "Mini Bike" }, Rows());
        Run("send WItemCollection OnButtonClick event_tab", "wait 0.1");
        Assert.Equal(new[] { "Puzzle" }, Rows());
        // The search for "quill" returns Golden Pen, so it matches on something other than the
        // displayed name.
        Run("set WItemCollection/searchInput quill", "send WItemCollection OnButtonClick search", "wait 0.1");
        Assert.Equal(new[] { "Golden Pen" }, Rows());
        // Crafting Pendant adds one Pendant to the collection and uses up the stored Necklace,
        // leaving a count of 0.
        Run("send WItemCollection OnButtonClick item_collection_tab", "wait 0.1", "send Pendant OnButtonClick craft");
        Assert.Equal(1, storage.GetItemCount(StorageItemType.ItemCollection, "Pendant"));
        Assert.Equal(0, storage.GetItemCount(StorageItemType.WishlistItem, "Necklace"));

        Run("send Pendant OnItemClick Necklace");
        Assert.Equal("Found at: <#34D00D>Trade with visitors</color>", Text("tooltipItemCol/descText"));
        Run("send tooltipItemCol OnButtonClick wishlist", "wait 0.2");
        // The wishlist is cached as five comma-separated slots. Adding Necklace fills slot 0, and
        // deleting slot 0 empties it back to four commas.
        Assert.Equal("Necklace,,,,", Window<WItemCollection>().cachedWishlist);
        Assert.Equal("necklace", Window<WItemCollection>().wishlistItemImages[0].sprite.name);
        Run("send WInfo OnButtonClick ok", "send WItemCollection OnButtonClick delete_0", "wait 0.2");
        Assert.Equal(",,,,", Window<WItemCollection>().cachedWishlist);
        Assert.Empty(errors);
    }

    [Fact]
    public void LevelUpListsMaxEnergyFirstRefillsToTheNewMaxGrantsAndPaysTheAdBonus()
    {
        Boot();
        // The played count is set to the ads starting level so that the level-up window offers its
        // bonus button.
        SaveManager.playerData.hoPlayedCount = WrapperClass.ADS_STARTING_LEVEL;
        // Energy drops from 50 to 5 and 120 experience reaches level 2, which opens the level-up
        // window. Its first listed reward is the +10 to maximum energy.
        core.energyManager.Subtract(45);
        core.expManager.Add(120);
        Assert.Equal(2, core.expManager.GetLevel());
        Assert.Equal("2", Text("WLevelUp/levelText"));
        Assert.Equal("Max +10", Text("WLevelUp/firstItem/Count"));

        // The bonus adds 3 gems and shows an info message, which is dismissed. Pressing ok then
        // raises the energy maximum from 50 to 60 and refills energy to that new maximum.
        Run("send WLevelUp OnButtonClick bonus", "wait 0.1", "send WInfo OnButtonClick ok");
        Assert.Equal(3, core.gemsManager.GetValue());
        Run("send WLevelUp OnButtonClick ok");
        Assert.Equal(60, core.energyManager.GetMaxValue());
        Assert.Equal(60, core.energyManager.GetValue());

        // Closing a level-up window opened with a 2-gem reward still grants it, so gems go from 3
        // to 5.
        Run("open LogMenu/WLevelUp {\"rewards\":[{\"type\":\"Gem\",\"amount\":2,\"name\":\"Gem\",\"texture\":\"gem\"}]}", "send WLevelUp OnButtonClick close");
        Assert.Equal(5, core.gemsManager.GetValue());
        Assert.Empty(errors);
    }

    [Fact]
    public void CurrencyPanelsFollowEveryChangeAndEnergyRefillsOnItsCooldown()
    {
        Boot();
        var prefab = Resources.Load<GameObject>("Panels/CoinsPanelController");
        // The flag is set on the loaded prefab before it is instantiated, so the copy shows the
        // cooldown text.
        prefab.GetComponent<CoinsPanelController>().isShowingCooldown = true;
        var coins = UnityEngine.Object.Instantiate(prefab).GetComponent<CoinsPanelController>();
        var panels = new GlobalPanelBase[] { core.gemsManager, core.energyManager, core.ticketManager }.ToDictionary(m => m, m =>
        {
            var panel = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Panels/GlobalPanelController"));
            m.SetPanel(panel);
            return panel.GetComponent<GlobalPanelController>();
        });
        core.cooldownManager.StartCooldown(CooldownID.DoubleMoney, 30);
        core.coinsManager.Add(1234);
        core.gemsManager.Add(7);
        core.ticketManager.Add(2);
        PlayerLoop.Run(1);
        Assert.Equal("1,234", coins.valueText.text);
        // After one second of the 30 s double-money cooldown, the timer reads 29:5x, and the coin
        // panel shows 1234 with a separator.
        Assert.StartsWith("2x 29:5", coins.transform.Find("Cooldown Text").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal(new[] { "7", "50", "2" }, panels.Values.Select(p => p.valueText.text));

        // Spending 8 of 7 gems is refused. Spending 10 of 50 energy succeeds, and the energy panel
        // shows 40 at once.
        Assert.False(core.gemsManager.TrySubtract(8));
        Assert.True(core.energyManager.TrySubtract(10));
        Assert.Equal("40", panels[core.energyManager].valueText.text);
        PlayerLoop.Frame();
        // Frames run both before and after the Energy end time is moved 11 minutes into the past.
        // The refill that lands adds 3 energy (40 to 43) and leaves the Energy cooldown running
        // again.
        core.cooldownManager.SetEndTime(CooldownID.Energy, DateTime.UtcNow.AddMinutes(-11));
        PlayerLoop.Frame();
        Assert.Equal("43", panels[core.energyManager].valueText.text);
        Assert.True(core.cooldownManager.IsOnCooldown(CooldownID.Energy, true));
        Assert.Empty(errors);
    }

    [Fact]
    public void StorageRulesStacksCapacityAndRefusedPurchases()
    {
        Boot();
        storage.AddItem(MaterialType.Iron, 99);
        // Iron fills one slot at 99, and 100 pens need two slots (99 + 1), giving 3. Removing 500
        // pens, more than are held, clears both pen slots and drops Pen from the save entirely.
        storage.AddItem(StorageItemType.WishlistItem, "Pen", 100);
        Assert.Equal(3, storage.SlotsUsed());
        storage.RemoveItem(StorageItemType.WishlistItem, "Pen", 500);
        Assert.Equal(1, storage.SlotsUsed());
        Assert.DoesNotContain(SaveManager.playerData.storageItems, i => i.name == "Pen");

        // Each 10-slot expansion doubles the coin price (500, then 1000, then 2000). After that
        // the price is in gems. An expansion past the limit stops at MAX_CAPACITY.
        Assert.Equal(new[] { 500, 1000, 2000 }, Enumerable.Range(0, 3).Select(i => { int p = storage.GetExpandPrice()._Price; storage.Expand(10); return p; }));
        Assert.Equal("gem", storage.GetExpandPrice()._Type);
        storage.Expand(1000);
        Assert.Equal(StorageManager.MAX_CAPACITY, storage.GetCapacity());
        Assert.True(storage.IsStorageMaxed());

        // With 0 coins the Bomb purchase is refused with a confirmation message. After 200 coins
        // are added it succeeds and leaves 0, so the Bomb costs 200 coins.
        Run("open AllScene/WBuyAmulet \"Bomb\"", "send WBuyAmulet OnButtonClick buy");
        Assert.Equal(0, core.amuletsManager.GetOwnedCount(AmuletID.Bomb));
        Assert.Equal("You do not have enough coins.", Text("WConfirmation/messageText"));
        core.coinsManager.Add(200);
        Run("send WConfirmation OnButtonClick no", "send WBuyAmulet OnButtonClick buy");
        Assert.Equal(1, core.amuletsManager.GetOwnedCount(AmuletID.Bomb));
        Assert.Equal(0, core.coinsManager.GetValue());
        Assert.Empty(errors);
    }

    [Fact]
    public void ShortGemsAndTicketsAreToldOnceWhereverTheyAreSpent()
    {
        Boot();
        // Joins the text of every open info window, so a match with one message also proves that
        // only one window was shown.
        string Told() => string.Join("|", UnityEngine.Object.FindObjectsOfType<WInfo>().Select(w => w.messageText.text));
        Run("open AllScene/WQuestListView", "send QuestListItem(Clone) Press", "send WQuestView Skip");
        Assert.Equal("You do not have enough gems.", Told());
        Run("send WInfo OnButtonClick ok");
        // Three expansions move the price into gems, which this fresh player lacks.
        for (int i = 0; i < 3; i++) storage.Expand(10);
        Run("open LevelSelect/WExpandStorage {\"amount\":10}", "send WExpandStorage OnButtonClick yes");
        Assert.Equal("You do not have enough gems.", Told());
        // The Onet game is ended with -1 and play again is pressed, which needs a ticket the
        // player does not have.
        Run("send WInfo OnButtonClick ok", "scene OnetScene", "wait 2", "send onetGameController EndGame -1", "wait 3", "send WLevelComplete btnPlayAgainClicked");
        Assert.Equal("You do not have enough tickets.", Told());
        Assert.Empty(errors);
    }

    [Fact]
    public void CooldownsResetAtDayAndMonthAndRewardsParse()
    {
        Boot();
        // A cooldown started with -1 ends at the next UTC midnight, and one started with -2 ends
        // on the first day of next month.
        core.cooldownManager.StartCooldown(CooldownID.DailyLimitedReset, -1);
        core.cooldownManager.StartCooldown(CooldownID.MonthlyLimitedReset, -2);
        DateTime now = DateTime.UtcNow;
        Assert.Equal(now.Date.AddDays(1), core.cooldownManager.GetEndTime(CooldownID.DailyLimitedReset));
        Assert.Equal(new DateTime(now.Year, now.Month, 1).AddMonths(1), core.cooldownManager.GetEndTime(CooldownID.MonthlyLimitedReset));
        // Energy goes from 50 to 49 and then takes 5, but it stays capped at 50. Once energy is
        // full again, the Energy cooldown stops.
        core.energyManager.Subtract(1);
        PlayerLoop.Frame();
        core.energyManager.Add(5);
        PlayerLoop.Frame();
        Assert.Equal(50, core.energyManager.GetValue());
        Assert.False(core.cooldownManager.IsOnCooldown(CooldownID.Energy, true));

        var parsed = new[] { "100 money", "2 gem", "5 lumber", "1 rory's sandwich", "1 golden thread", "1 mini bike" }
            .SelectMany(t => Utilities.ParseRegular(t, ParseRegularFormat.NormalWithAmount)).ToList();
        Assert.Equal(new[] { RegularType.Money, RegularType.Gem, RegularType.Material, RegularType.Amulet, RegularType.Item, RegularType.ItemCollection }, parsed.Select(r => r.type));
        // Textures are the lowercase names, with an apostrophe dropped and spaces turned into
        // underscores, as in rory's sandwich becoming rorys_sandwich.
        Assert.Equal(new[] { "money", "gem", "lumber", "rorys_sandwich", "golden_thread", "mini_bike" }, parsed.Select(r => r.texture));
        Assert.Equal(5, Utilities.ParseRegular("gem +5", ParseRegularFormat.NormalWithAmountPlus)[0].amount);
        Assert.Equal("Knife", Utilities.ParseRegular("knife")[0].name);
        // The parsed rewards are added and then subtracted again, so each owned amount goes from
        // the parsed amount back to 0.
        parsed.AddRegular();
        Assert.Equal(new[] { 100.0, 2, 5, 1, 1, 1 }, parsed.Select(Utilities.GetRegularOwned));
        Utilities.SubtractRegular(parsed);
        Assert.Equal(new[] { 0.0, 0, 0, 0, 0, 0 }, parsed.Select(Utilities.GetRegularOwned));
        // A name that matches no known reward parses to RegularType.None instead of being dropped.
        Assert.Equal(RegularType.None, Utilities.ParseRegular("3 dragons", ParseRegularFormat.NormalWithAmount)[0].type);
        Assert.Single(errors);
    }
}
