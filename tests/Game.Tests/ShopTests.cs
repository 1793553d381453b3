/*
 * Tests the shop and the paid and ad-based extras around it: the booster, crate and market tabs,
 * pending and paid store purchases, free gems and ads, special offers, the promo bundle, VIP
 * tiers, limited counters, a campaign offer and the promo windows. Purchases go through the test
 * store, which fails an unpaid buy and lets a product marked paid with SimulatePaidPurchaseForTest
 * succeed. The grant waits for the success window to close and is saved as pending until then.
 * Shop state held in static members outlives a test, so Dispose removes what the promo test adds.
 */
using System;
using System.Linq;
using Google2u;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using Windows.AllScene;
using Xunit;

public class ShopTests : GameTest
{
    /// <summary>
    /// Controller of the i-th shop row, counting hidden rows too.
    /// </summary>
    ShopItemController Item(int i) => Window<WShop>().itemControllers[i].GetComponent<ShopItemController>();
    // A running season puts its "event" sub-tab first, so the market's sub-tabs are picked by name.
    string MarketSubTab(string name) => "send WShop ClickedSubTab " + WShop.subTabNames[1].IndexOf(name);

    public override void Dispose()
    {
        // The promo sub-tab and promo rows land in static lists that outlive the test, so both are
        // removed here.
        WShop.subTabNames[1].Remove("promo");
        IAPData.Instance.Rows.RemoveAll(r => r._Type == "promo");
        base.Dispose();
    }

    [Fact]
    public void APendingPurchaseIsGrantedOnceAtHomeAndOneNothingSellsStaysPending()
    {
        // Two pending purchases: one for a pack that is sold and one for a product nothing sells.
        WriteSave(new PlayerData { playerName = "Ann", shownDialogues = { 0, 1, 4 }, pendingIAPs = { new IAPPurchaseData { id = "money_pack_1" }, new IAPPurchaseData { id = "retired_pack" } } });
        Boot();
        // Playing from the title goes home, where the pending pack shows in a success window.
        Run("send TitleScene OnButtonClicked play", "wait 1");
        // Closing the window grants the coins.
        Window<WPurchaseSuccess>().GetComponent<WindowController>().CloseWindow();
        Run("wait 0.5");
        // After the restart the pack is not granted again, so the coins stay at the single 2500
        // grant.
        Restart();
        Run("send TitleScene OnButtonClicked play", "wait 1");
        Assert.Null(Window<WPurchaseSuccess>());
        Assert.Equal(2500, core.coinsManager.GetValue());
        // The unsold product's purchase stays pending.
        Assert.Equal("retired_pack", save.pendingIAPs.Single().id);
        Assert.Empty(errors);
    }

    /// <summary>Pays the store for the product, then clicks what buys it; the success window opens a frame later.</summary>
    void BuyPaid(string productId, string click)
    {
        // Must come before the click; without it the test store fails the purchase.
        UnityPurchasing.SimulatePaidPurchaseForTest(productId);
        // The wait gives the frame in which the success window opens.
        Run(click, "wait 0.1");
    }

    [Fact]
    public void BoosterTabBuysWithThePickerStopsAtLimitsSaysWhatIsLockedAndRefusesShortMoney()
    {
        Boot();
        core.coinsManager.Add(1000);
        core.gemsManager.Add(50);
        // Booster tab, first sub-tab.
        Run("open LevelSelect/WShop {\"tabIdx\":0,\"subTabIdx\":0}", "wait 0.1");
        Assert.Equal(new[] { "Magnifier", "Thermometer", "Compass", "Binocular", "Magnet", "Super Loup", "Nano Batteries", "Bomb", "Detonator", "Shuffle Orb" },
            Window<WShop>().itemControllers.Where(g => g.activeSelf).Select(g => g.GetComponent<ShopItemController>().itemNameText.text));

        // Two presses of the right arrow raise the amount from 1 to 3 before buying.
        Run("send itemControllers[0] OnButtonClick right", "send itemControllers[0] OnButtonClick right", "send itemControllers[0] OnButtonClick buy");
        // 3 × 50 coins = 150.
        Assert.Equal("Buy 3 Magnifier for <sprite name=\"money\">150?", Text("WConfirmation/messageText"));
        Run("send WConfirmation OnButtonClick yes");
        // 1000 − 150 = 850.
        Assert.Equal(850, core.coinsManager.GetValue());
        Assert.Equal(3, core.amuletsManager.GetOwnedCount(AmuletID.Magnifier));

        // Row 5 is locked, and clicking it explains the level needed.
        Run("send itemControllers[5] OnButtonClick locked");
        Assert.Equal("Requirement: Reach level 5", Text("Tooltip/Text"));

        // Fairy Pendant: 5 a season.
        Run("send WShop ClickedSubTab 2", "wait 0.1");
        // From sub-tab 2, four presses take the amount from 1 to the limit of 5 and hide the right
        // arrow.
        for (int i = 0; i < 4; i++) Run("send itemControllers[2] OnButtonClick right");
        Assert.False(Item(2).boosterRightButton.activeSelf);
        Run("send itemControllers[2] OnButtonClick buy", "send WConfirmation OnButtonClick yes");
        // 50 − 30 = 20 gems for five pendants.
        Assert.Equal(20, core.gemsManager.GetValue());
        // With the season's limit used up, the row reads Purchased and its click shows a tooltip.
        Assert.Equal("Purchased", Item(2).buyButtonText.text);
        Run("send itemControllers[2] OnButtonClick purchased");
        Assert.Equal("Purchased", Text("Tooltip/Title"));

        // Gems go down to 0 before buying the Magnet, which costs gems.
        core.gemsManager.Subtract(20);
        Run("send WShop ClickedSubTab 0", "wait 0.1", "send itemControllers[4] OnButtonClick buy", "send WConfirmation OnButtonClick yes");
        Assert.Equal("You do not have enough gems.", Text("WInfo/messageText"));
        // Refused, so no magnet was added.
        Assert.Equal(0, core.amuletsManager.GetOwnedCount(AmuletID.Magnet));
        Assert.Empty(errors);
    }

    [Fact]
    public void CrateTabSellsACrateOneAtATime()
    {
        Boot();
        core.gemsManager.Add(50);
        // Sub-tab 3 of the booster tab holds only the crate.
        Run("open LevelSelect/WShop {\"tabIdx\":0,\"subTabIdx\":3}", "wait 0.1");
        Assert.Equal(new[] { "Wooden Crate" }, Window<WShop>().itemControllers.Where(g => g.activeSelf).Select(g => g.GetComponent<ShopItemController>().itemNameText.text));
        // The right arrow is hidden, so the crate is bought one at a time.
        Assert.False(Item(0).boosterRightButton.activeSelf);
        Run("send itemControllers[0] OnButtonClick buy");
        Assert.Equal("Buy 1 Wooden Crate for <sprite name=\"gem\">10?", Text("WConfirmation/messageText"));
        Run("send WConfirmation OnButtonClick yes");
        // 50 − 10 = 40.
        Assert.Equal(40, core.gemsManager.GetValue());
        Assert.Equal(1, core.storageManager.GetItemCount(StorageItemType.EventItem, "Wooden Crate"));

        // Kept in the storage, the crate sells for half its price.
        Run("send WShop OnButtonClick close", "open LevelSelect/WStorage", "wait 1");
        // ?. skips slots with no item, and First throws if no crate is in the storage.
        Window<WStorage>().content.GetComponentsInChildren<StorageItemController>().First(c => c.item?.name == "Wooden Crate").OnClick();
        Run("send WStorage OnButtonClick sell", "send WSellStorageItem OnButtonClick sell");
        Assert.Equal(500, core.coinsManager.GetValue());
        Assert.Empty(errors);
    }

    [Fact]
    public void MarketTabShowsProductsFailsAnUnpaidPurchaseWithNothingGrantedAndGrantsAPaidOneOnceWhenItsSuccessWindowCloses()
    {
        Boot();
        Run("open LevelSelect/WShop {\"tabIdx\":1,\"subTabIdx\":0}", "wait 0.1");
        Run(MarketSubTab("money"), "wait 0.1");
        Assert.Equal(new[] { "$0.99", "$4.99", "$9.99" }, Enumerable.Range(0, 3).Select(i => Item(i).buyButtonText.text));
        // The bonus line is 25% of the base: 15,000 × 0.25 = 3,750.
        Assert.Equal("<sprite name=\"money\">+15,000\n<size=80%><sprite name=\"money\">+3,750 (25% more)</size>", Item(1).descText.text);
        // The most popular tag is moved under the second row's tag anchor.
        Assert.Same(Item(1).tagDummyTr, Window<WShop>().mostPopularTag.transform.parent);

        // The product is not paid in the test store, so this purchase fails.
        Run("send itemControllers[1] OnButtonClick buy", "wait 0.1");
        Assert.Equal("Purchase Failed", Text("WInfo/titleText"));
        Assert.Equal(0, core.coinsManager.GetValue());
        Assert.Empty(save.pendingIAPs);
        // A failed purchase leaves no pending or purchased record.
        Assert.Empty(save.purchasedIAPs);
        Run("send WInfo OnButtonClick ok");

        BuyPaid("money_pack_2", "send itemControllers[1] OnButtonClick buy");
        // The success window shows 15,000 + 3,750 = 18,750 coins.
        Assert.Equal("Thank you! You have bought:\nBag of Coins", Text("WPurchaseSuccess/infoText"));
        Assert.Equal("x18,750", Text("WPurchaseSuccess/firstRewardItem/Count"));
        Assert.Single(save.pendingIAPs);
        // Paid but not yet granted: the purchase waits as pending until the window closes, while
        // the spending is counted at once.
        Assert.Equal(0, core.coinsManager.GetValue());
        Assert.Equal(4.99f, save.totalSpending);

        Window<WPurchaseSuccess>().GetComponent<WindowController>().CloseWindow();
        Run("wait 0.1");
        // Closing grants the 18,750 coins and clears the pending record.
        Assert.Equal(18750, core.coinsManager.GetValue());
        Assert.Empty(save.pendingIAPs);

        // A later unpaid purchase takes nothing back and keeps the record of the paid one.
        Run("send itemControllers[1] OnButtonClick buy", "wait 0.1");
        Assert.Equal(18750, core.coinsManager.GetValue());
        Assert.Equal("money_pack_2", save.purchasedIAPs.Single().id);

        Run(MarketSubTab("item"), "wait 0.1");
        // A row of the item sub-tab shows Locked instead of a price.
        Assert.Equal("Locked", Item(1).buyButtonText.text);
        Assert.Empty(errors);
    }

    [Fact]
    public void FreeGemsComeFromARewardedAdOnceTheNewPlayerGuardIsPast()
    {
        Boot();
        Run("open LevelSelect/WShop {}", "wait 0.1");
        // A new save has too few plays, so the free gem button is hidden and a forced click shows
        // nothing.
        Assert.False(Window<WShop>().freeGemButton.activeSelf);
        Run("send WShop OnButtonClick free_gem", "wait 0.1", "send WShop OnButtonClick close");
        Assert.Null(Window<WInfo>());

        // Five plays get past that guard.
        save.hoPlayedCount = 5;
        Run("open LevelSelect/WShop {}", "wait 0.1");
        Assert.True(Window<WShop>().freeGemButton.activeSelf);
        Run("send WShop OnButtonClick free_gem", "wait 0.1");
        Assert.Equal("You have been rewarded 1 <sprite name=\"gem\">!", Text("WInfo/messageText"));
        // The button hides after one use, and the static flag records it for the map.
        Assert.False(Window<WShop>().freeGemButton.activeSelf);
        Run("send WInfo OnButtonClick ok");
        Assert.Equal(1, core.gemsManager.GetValue());
        Assert.False(LevelSelectSceneController.isFreeGemsAvailable);
        Assert.Empty(errors);
    }

    [Fact]
    public void AdsWaitForFivePlaysAndVipSkipsOnlyInterstitials()
    {
        Boot();
        int granted = 0;
        WrapperClass.OnRewardGranted += () => granted++;
        save.hoPlayedCount = 4;
        // Four plays are not enough for an ad to be ready, and the neutral ad shown here grants
        // nothing, as the final count shows.
        Assert.False(WrapperClass.IsAdReady(AdsID.Helper));
        WrapperClass.ShowAd(AdsID.Neutral);
        save.hoPlayedCount = 5;
        Assert.True(WrapperClass.IsAdReady(AdsID.Helper));
        // At five plays an interstitial plays, as the log line shows.
        WrapperClass.ShowAd(AdsID.Interstitial);
        Assert.Contains("Enhance: interstitial ad shown (default)", log);

        log.Clear();
        // VIP level 1 skips the interstitial, but the neutral ad still plays and grants the single
        // reward.
        save.vipLevel = 1;
        WrapperClass.ShowAd(AdsID.Interstitial);
        WrapperClass.ShowAd(AdsID.Neutral);
        Run("wait 0.1");
        Assert.DoesNotContain(log, l => l.Contains("interstitial ad shown"));
        Assert.Equal(1, granted);
    }

    [Fact]
    public void SpecialOfferButtonCountsDownOpensTheOfferSellsItThroughTheStoreAndEndsOnTime()
    {
        Boot();
        Run("scene LevelSelectScene", "wait 0.1");
        // With over a day left the timer shows days and hours; the under-a-day offer below shows a
        // clock.
        Assert.Equal("1d 23h", Text("specialOfferButton/timerText"));
        Run("send specialOfferButton OnClick", "wait 0.1");
        Assert.Equal("Welcome Offer!", Text("WSpecialOffer/offerNameText"));
        // The old price is struck through, followed by the offer price.
        Assert.Equal("<s>$9.99</s>  $1.99", Window<WSpecialOffer>().itemPriceText[0].text);

        var first = Window<WSpecialOffer>().firstItem[0];
        Assert.True(first.activeSelf);
        Assert.Equal("x5000", first.transform.Find("Amount Text").GetComponent<TextMeshProUGUI>().text);

        // Unpaid, so the purchase fails and the offer window stays open.
        Run("send WSpecialOffer BuyItem 0", "wait 0.1");
        Assert.Equal("Purchase Failed", Text("WInfo/titleText"));
        Run("send WInfo OnButtonClick ok");
        Assert.NotNull(Window<WSpecialOffer>());

        // Paid, so the window and the map button go away at once.
        BuyPaid("special_offer_1", "send WSpecialOffer BuyItem 0");
        Assert.Null(Window<WSpecialOffer>());
        Assert.Null(Window<SpecialOfferButtonController>());
        Window<WPurchaseSuccess>().GetComponent<WindowController>().CloseWindow();
        // The grant waits for the success window to close.
        Assert.Equal(50, core.gemsManager.GetValue());
        Assert.Equal(3, core.amuletsManager.GetOwnedCount(AmuletID.RorysSandwich));
        Assert.Equal(1.99f, save.totalSpending);

        // The low-energy requirement starts offer index 2 with a 24-hour timer shown as a clock.
        core.specialOfferManager.ActivateOfferIfMetRequirement((int)SpecialOfferRequirement.LessEnergy);
        Run("wait 0.1");
        Assert.Equal("23:59:59", Text("specialOfferButton/timerText"));
        Run("send specialOfferButton OnClick", "wait 0.1");
        Assert.Equal(new[] { "<s>$2.99</s>  $0.99", "Only $2.99" }, Window<WSpecialOffer>().itemPriceText.Take(2).Select(t => t.text));
        // With its saved end time in the past, the next timer tick removes both the window and the
        // button.
        save.specialOfferEndTimes[2] = DateTime.UtcNow.AddSeconds(-1);
        Run("wait 1.1");
        Assert.Null(Window<WSpecialOffer>());
        Assert.Null(Window<SpecialOfferButtonController>());
        Assert.Empty(errors);
    }

    [Fact]
    public void PromoBundleSellsThroughTheStoreCountsItsLimitAndClosesWhenGranted()
    {
        Boot();
        Run("wait 0.1");
        // Shows the promo bundle window with the row the daily task manager holds.
        core.windowManager.ShowWindow("AllScene/WPromoIAP", new WPromoIAPData { dataRow = core.seasonalDailyTaskManager.promoIAP });
        Assert.Equal("7.99$", Text("WPromoIAP/priceText"));
        Assert.Equal("<sprite name=\"expert_ticket\">+3", Text("WPromoIAP/rewardText"));
        Run("send WPromoIAP OnButtonClicked buy", "wait 0.1");
        Assert.Equal("Purchase Failed", Text("WInfo/titleText"));
        Run("send WInfo OnButtonClick ok");

        // Paid this time; closing the success window grants three expert tickets and closes the
        // promo window.
        BuyPaid("expert_ticket_pack", "send WPromoIAP OnButtonClicked buy");
        Window<WPurchaseSuccess>().GetComponent<WindowController>().CloseWindow();
        Run("wait 0.1");
        Assert.Null(Window<WPromoIAP>());
        Assert.Equal(3, core.amuletsManager.GetOwnedCount(AmuletID.ExpertTicket));
        // The purchase counts once against the bundle's limited counter.
        Assert.Equal(1, core.limitedItemManager.GetCurrentCount("AnniversaryPack"));
        Assert.Equal(7.99f, save.totalSpending);
        Assert.Empty(errors);
    }

    [Fact]
    public void VipWindowPagesTiersClaimsWhatSpendingReachedAndSendsToTheMarket()
    {
        Boot();
        // 25 spent reaches two tiers; the next test shows 5 reaching the first.
        core.vipRewardManager.AddTotalSpending(25);
        Run("open LevelSelect/WShop {}", "wait 0.1", "send WShop OnButtonClick vip", "wait 0.1");
        Assert.Equal("VIP 1 Benefits", Text("WVipReward/benefitText"));
        Assert.Equal("Energy recovery +1", Text("WVipReward/energyRateText"));
        Assert.Equal("Experience gain +5%", Text("WVipReward/expGainText"));
        Assert.False(Window<WVipReward>().perk3.activeSelf);
        Assert.Equal("Claim", Text("WVipReward/claimButtonText"));

        // Each claim raises the level by one, granting the tier 1 and then the tier 2 rewards.
        Run("send WVipReward OnButtonClick claim", "send WVipReward OnButtonClick claim");
        Assert.Equal(2, save.vipLevel);
        Assert.Equal(70, core.gemsManager.GetValue());
        Assert.Equal(7000, core.coinsManager.GetValue());
        Assert.Equal(2, core.amuletsManager.GetOwnedCount(AmuletID.RorysSandwich));
        // The window then pages to tier 3, which needs 25 more, 50 in all.
        Assert.Equal("VIP 3 Benefits", Text("WVipReward/benefitText"));
        Assert.Equal("Max energy +10%", Text("WVipReward/maxEnergyText"));
        Assert.Equal("Spend $ 25.00 more to reach the next VIP level.", Text("WVipReward/spendingNeededText"));
        // Tier 3 is not reached, so there is nothing to claim.
        Assert.False(Window<WVipReward>().claimButton.gameObject.activeSelf);
        // Paging back shows tier 2 as claimed.
        Run("send WVipReward OnButtonClick left");
        Assert.Equal("Claimed", Text("WVipReward/claimButtonText"));

        var panel = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Panels/VIPPanelController")).GetComponent<VIPPanelController>();
        Run("wait 0.1");
        Assert.Equal("$ 5.00 / $ 30.00", panel.progressText.text);

        // Shop now closes the VIP window and opens the shop on the market tab.
        Run("send WVipReward OnButtonClick right", "send WVipReward OnButtonClick shop_now");
        Assert.Null(Window<WVipReward>());
        Assert.Equal(1, Window<WShop>().tabIdx);
        Assert.Empty(errors);
    }

    [Fact]
    public void VipLevelFollowsTotalSpendingUpToTheLastTier()
    {
        Boot();
        var vip = core.vipRewardManager;
        // A level below 0 needs no spending.
        Assert.Equal(0, vip.GetSpendingNeeded(-1));
        Assert.False(vip.IsVIPClaimable());
        // 4.99 alone is short; adding 0.01 makes 5.00 and reaches the first tier.
        vip.AddTotalSpending(4.99f);
        Assert.False(vip.IsVIPClaimable());
        vip.AddTotalSpending(0.01f);
        Assert.True(vip.IsVIPClaimable());
        // 1000 covers every tier, and raising the level once per tier maxes it out.
        vip.AddTotalSpending(1000);
        for (int i = 0; i < vip.GetTotalLevel(); i++) vip.IncreaseVIPLevel();
        Assert.True(vip.IsLevelMaxed());
        // At the last tier nothing more can be claimed.
        Assert.False(vip.IsVIPClaimable());
        Assert.Equal(0.1f, vip.GetDropChanceGain());
        // The spending figure reported for the last level is 200.
        Assert.Equal(200, vip.GetSpendingNeeded(vip.GetVIPLevel()));
    }

    [Fact]
    public void LimitedCountersStopAtTheLimitAndResetWhenTheirDayOrMonthEnds()
    {
        Boot();
        var limited = core.limitedItemManager;
        // 3 fit, another 3 would pass the limit and are refused, and 2 more fill it: 3 + 2 = 5.
        Assert.True(limited.TryAddCounter("RegularPass", 3));
        Assert.False(limited.TryAddCounter("RegularPass", 3));
        Assert.True(limited.TryAddCounter("RegularPass", 2));
        Assert.False(limited.IsStockAvailable("RegularPass"));
        // A counter on a separate reset period.
        Assert.True(limited.TryAddCounter("MonthlyIAP1"));
        // A counter not yet in the list is added.
        Assert.True(limited.TryAddCounter("seasonal_redeem_9"));
        Assert.Equal(1, limited.GetCurrentCount("seasonal_redeem_9"));
        Assert.True(limited.TryAddCounter("HintPack1"));

        // Puts the daily reset in the past and saves, so the restart runs that reset.
        core.cooldownManager.SetEndTime(CooldownID.DailyLimitedReset, DateTime.UtcNow.AddSeconds(-1));
        SaveManager.SaveGame();
        Restart();
        // The daily reset clears RegularPass but keeps the monthly counter.
        Assert.Equal(0, core.limitedItemManager.GetCurrentCount("RegularPass"));
        Assert.Equal(1, core.limitedItemManager.GetCurrentCount("MonthlyIAP1"));

        // Monthly reset due: the check clears the monthly counter and sets its next end time.
        core.cooldownManager.SetEndTime(CooldownID.MonthlyLimitedReset, DateTime.UtcNow.AddSeconds(-1));
        core.limitedItemManager.CheckForResetAndClean();
        Assert.Equal(0, core.limitedItemManager.GetCurrentCount("MonthlyIAP1"));
        // HintPack1 is cleared by neither reset.
        Assert.Equal(1, core.limitedItemManager.GetCurrentCount("HintPack1"));
        Assert.True(core.cooldownManager.IsOnCooldown(CooldownID.MonthlyLimitedReset, true));
    }

    [Fact]
    public void SeedsCampaignStaysClosedOnTheMapOutsideItsDatesAndItsWindowsClickBuysThroughTheStore()
    {
        Boot();
        // Logs in first; the empty callback ignores the result.
        core.playfabManager.EnsureLoggedIn(() => { });
        Run("wait 0.5", "scene LevelSelectScene", "wait 0.1");
        // The offer ran in 2018: the map keeps it closed; behind that check, the window opens as the map opens it.
        Assert.Null(Window<WSeedsIAP>());
        // The campaign's product row, found by its type.
        var seeds = IAPData.Instance.Rows.Find(row => row._Type == "seeds");
        // Shows the offer directly with the current map session count, as the map would.
        Assert.True(core.seedsManager.ShowInApp(SeedsManager.CAMPAIGN_NAME, seeds, LevelSelectSceneController.mapSessionCount));
        Assert.Equal("Seeds Pack", Text("WSeedsIAP/nameText"));
        // Clicking the in-app message buys the product; unpaid, it fails and closes the window.
        Run("wait 0.1", "send Seeds ClickInAppMessage example-interstitial", "wait 0.1");
        Assert.Null(Window<WSeedsIAP>());
        Assert.Equal("Purchase Failed", Text("WInfo/titleText"));
        Run("send WInfo OnButtonClick ok");

        // Shown again on a later map session, the paid click grants once.
        Seeds.Instance.RequestInAppMessage(SeedsManager.CAMPAIGN_NAME);
        // The message is requested again, then shown for session 2.
        Run("wait 0.1");
        core.seedsManager.ShowInApp(SeedsManager.CAMPAIGN_NAME, seeds, 2);
        Run("wait 0.1");
        // Paid, so the click grants 100 gems once the success window closes.
        BuyPaid("seeds_pack", "send Seeds ClickInAppMessage example-interstitial");
        Window<WPurchaseSuccess>().GetComponent<WindowController>().CloseWindow();
        Assert.Null(Window<WPurchaseSuccess>());
        Assert.Equal(100, core.gemsManager.GetValue());
        Assert.Equal(4.99f, save.totalSpending);
        Assert.Empty(errors);
    }

    [Fact]
    public void PromoWindowsShowTimeLeftAndDaysToStartAndNextOpensTheMarket()
    {
        Boot();
        // Promo start three days after today's local date.
        WShop.promoStartDate = DateTime.Today.AddDays(3);
        Run("open Home/WPromoCountdown", "wait 0.1");
        // Whole days to the start.
        Assert.Equal("3", Text("WPromoCountdown/countdownText"));
        core.windowManager.CloseActiveWindow();

        WShop.promoStartDate = DateTime.UtcNow.AddHours(-1);
        // The extra second covers the time until the window draws its text, so it still reads two
        // full hours.
        WShop.promoEndDate = DateTime.UtcNow.AddHours(2).AddSeconds(1);
        Run("open Home/WPromoAnnouncement", "wait 0.1");
        Assert.Equal("02:00:00 left", Text("WPromoAnnouncement/durationTime"));
        Run("send WPromoAnnouncement OnClick next", "wait 0.1");
        Assert.Null(Window<WPromoAnnouncement>());
        Assert.Equal(1, Window<WShop>().tabIdx);
        // The shop adds its promo sub-tab in Start, which comes after its first refresh here.
        Run("send WShop ClickedTab 1", "wait 0.1");
        // The promo sub-tab now comes first.
        Assert.Equal("Black Friday", Text("WShop/subTabs[0]/text"));
        Assert.Equal("Double Exp", Window<WShop>().itemControllers[0].GetComponent<ShopItemController>().itemNameText.text);
        // Once the promo ends, its countdown goes for good.
        WShop.promoEndDate = DateTime.UtcNow.AddSeconds(-1);
        // A wait of over a second lets the countdown see its end and remove itself.
        Run("wait 1.1");
        Assert.DoesNotContain("PromoTimeLeft", Screen());
        Assert.Empty(errors);
    }
}
