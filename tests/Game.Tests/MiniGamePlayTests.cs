/*
 * Tests that boot the game, load mini-game scenes through scripted Run commands, play them by
 * sending touch and select messages, and then read the results windows, save fields and
 * message-bus traffic. Each test calls Boot first, then sets save fields, cooldowns or listeners
 * before opening a scene, so that rewards handed out when the round ends are already being
 * counted. The Match and FinishOnet helpers drive play, while Shown and Text read UI state by
 * object path. Every test ends by checking that no errors were logged.
 */
using System.Collections.Generic;
using System.Linq;
using Elvevan.Match3hexa;
using Elvevan.Onet;
using Elvevan.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using HexResults = Elvevan.Match3hexa.WLevelComplete;
using OnetResults = Elvevan.Onet.WLevelComplete;

public class MiniGamePlayTests : GameTest
{
    /// <summary>
    /// The window is found by object name and the child by transform path; activeSelf reads only
    /// the child's own flag, so a child under a hidden parent still counts as shown.
    /// </summary>
    bool Shown(string window, string path) => GameObject.Find(window).transform.Find(path).gameObject.activeSelf;

    /// <summary>Drags over a column of tiles made honey-coloured, then lifts the finger.</summary>
    void Match(params int[] chain)
    {
        // Every tile in the chain is given colour 0 first, so the board sees one colour and
        // accepts the drag; the touches follow in chain order, and the one-second wait lets
        // removal and refill finish before the next call.
        foreach (int i in chain) GameObject.Find("tile_" + i).GetComponent<TileController>().SetTileColor(0);
        Run(chain.Select(i => "send Match3HexScene TouchTile " + i).Concat(new[] { "send Match3HexScene ReleaseTouch", "wait 1" }).ToArray());
    }

    void FinishOnet(OnetGameController board)
    {
        // The board's own suggested pair is played until IsGameReady drops at round end; each pass
        // removes one pair, so the loop relies on possibleMove always naming a joinable pair while
        // the game is ready.
        while (board.IsGameReady)
            Run("send onetGameController SelectCard " + board.possibleMove.originId, "send onetGameController SelectCard " + board.possibleMove.targetId);
    }

    [Fact]
    public void HexCasualRoundEndsAtTwentyFiveHoneyWithDoubledPayAndPlaysAgainForATicket()
    {
        Boot();
        int honeySent = 0, star = 0;
        core.messageBus.Register("COLLECT_HONEY", a => honeySent += (int)a[0]);
        core.achievementsManager.StarReached += (id, s) => star = id == AchievementID.SweetBeekeeper ? s : star;
        core.cooldownManager.StartCooldown(CooldownID.DoubleMinigameReward, 60);
        Run("scene Match3HexScene", "wait 1");
        // Four five-tile chains give 20 honey, under the 25 that ends the round, so no results
        // window appears yet; the two three-tile chains that follow bring the total to 26.
        for (int n = 0; n < 4; n++) Match(7, 17, 27, 37, 47);
        Assert.Null(Window<HexResults>());
        Match(7, 17, 27);
        Match(7, 17, 27);
        Run("wait 3");

        // The results show 26 honey, 5 as the longest chain and 6 chains in all.
        Assert.Equal(("26", "5", "6"), (Text("WLevelComplete/txtHoneyCollected"), Text("WLevelComplete/txtLongestMatch"), Text("WLevelComplete/txtMatchedCount")));
        Assert.EndsWith(" 12.00", Text("WLevelComplete/txtMoneyEarned"));
        // With the double-reward cooldown running, the shown amount tracks MoneyEarned at half its
        // value: setting 30 is displayed as 15.00.
        Window<HexResults>().MoneyEarned = 30;
        Run("wait 3");
        Assert.EndsWith(" 15.00", Text("WLevelComplete/txtMoneyEarned"));
        Assert.True(Shown("WLevelComplete", "txtMoneyDoubled"));
        // Honey is doubled like coins: the 26 collected become 52 both in the save and in the
        // COLLECT_HONEY messages, and totalCoins is 24, twice the 12.00 first shown.
        Assert.Equal((24d, 52, 52, 1), (save.totalCoins, save.totalHoneyCollected, honeySent, star));

        // Play again costs a ticket: with none the window stays open, and once one is added the
        // click starts a new round, spends it and resets the honey and coin counters.
        Run("send WLevelComplete btnPlayAgainClicked");
        Assert.NotNull(Window<HexResults>());
        core.ticketManager.Add(1);
        Run("send WLevelComplete btnPlayAgainClicked", "wait 1");
        Assert.Null(Window<HexResults>());
        Assert.Equal((0d, "0/25", "0"), (save.tickets, Text("Match3HexScene/honeyCollectedText"), Text("Match3HexScene/coinText")));
        // Five five-tile chains make exactly 25 honey, and that is enough to end the round and
        // reach the results window with its map button.
        for (int n = 0; n < 5; n++) Match(7, 17, 27, 37, 47);
        Run("wait 3", "send WLevelComplete btnMapClicked");
        Assert.Equal("LevelSelectScene", Scene);
        Assert.Empty(errors);
    }

    [Fact]
    public void HexHardRoundRunsOnTheTimerAndBoostersComeFromStorageTheAdOrTheShop()
    {
        Boot();
        save.miniGameMode = 1;
        save.hoPlayedCount = WrapperClass.ADS_STARTING_LEVEL;
        save.activeAmulets.AddRange(new[] { AmuletID.Chronograph, AmuletID.Hourglass });
        // With both amulets active the timer starts at 150 and runs down at half speed, so ten
        // seconds of waiting costs only about five.
        Run("scene Match3HexScene", "wait 10");
        var timer = Object.FindObjectOfType<GameTimerController>();
        Assert.Equal((150f, -0.5f), (timer.getMaxValue(), timer.timeScale));
        Assert.InRange(timer.getValue(), 145f, 146f);
        float before = timer.getValue();
        Match(7, 17, 27, 37, 47);
        // A five-tile match puts between one and two seconds back on the clock.
        Assert.InRange(timer.getValue(), before + 1f, before + 2f);

        // With the ad level reached, the bomb opens the helper window; watching the ad leaves the
        // count at 3, and placing one bomb on tile 0 brings it to 2.
        Run("send Match3HexScene TriggerBomb");
        Assert.Equal("bomb", Find("WHelper/helperImage").GetComponent<Image>().sprite.name);
        Run("send WHelper OnButtonClick watch", "wait 0.5");
        Assert.Equal("3", Text("Match3HexScene/jumlahBomText"));
        Run("send Match3HexScene TriggerBomb", "send Match3HexScene TouchTile 0", "wait 1");
        Assert.Equal("2", Text("Match3HexScene/jumlahBomText"));
        Run("send Match3HexScene UseShuffleOrb");
        Assert.Equal("shuffle_orb", Find("WBuyAmulet/amuletImage").GetComponent<Image>().sprite.name);

        // Escape pauses the game by setting Time.timeScale to 0, and resume sets it back to 1;
        // this pause window hides its help button.
        Run("send WBuyAmulet OnButtonClick close", "key Escape", "wait 0.1");
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Shown("WPauseGame", "Help Button"));
        Run("send WPauseGame OnButtonClick resume");
        Assert.Equal(1f, Time.timeScale);
        // About 146 seconds left, draining at 0.5 per second, need some 292 seconds, so waiting
        // 300 runs the clock out and ends the round.
        Run("wait 300");
        Assert.Equal("2", Text("WLevelComplete/txtMatchedCount"));
        Assert.False(core.amuletsManager.IsAmuletActive(AmuletID.Chronograph));
        core.ticketManager.Add(1);
        Run("send WLevelComplete btnPlayAgainClicked", "wait 1");
        // Once Chronograph is no longer active, the replay timer falls back to 90 seconds at full
        // speed.
        Assert.Equal((90f, -1f), (timer.getMaxValue(), timer.timeScale));
        Assert.Empty(errors);
    }

    [Fact]
    public void OnetJoinsEqualTilesUsesHintAndBombAndGivesTheChestAtTheEnd()
    {
        Boot();
        core.storageManager.AddItem(AmuletID.Magnifier, 1);
        core.storageManager.AddItem(AmuletID.Bomb, 1);
        Run("scene OnetScene", "wait 1");
        var board = Object.FindObjectOfType<OnetGameController>();
        // Entering the scene sets onetLastCasual to 1 and lays out 24 cards.
        Assert.Equal((1, 24), (save.onetLastCasual, board.TotalPlayingCards));

        // Card 2 does not pair with card 1, so nothing goes; card 3 then pairs with card 2, which
        // shows that a failed pick replaces the selection rather than clearing it.
        Run("send onetGameController SelectCard 1", "send onetGameController SelectCard 2");
        Assert.Equal(0, board.TotalCardsDestroyedCount);
        Run("send onetGameController SelectCard 3");
        Assert.Null(board.GetCard(2));

        // The hint marks the card at possibleMove.originId, and bomb mode shows its message until
        // a card is picked.
        Run("send OnetScene ButtonHintClicked");
        Assert.True(board.GetCard(board.possibleMove.originId).transform.Find("hint").gameObject.activeSelf);
        Run("send OnetScene ButtonBombClicked");
        Assert.True(Find("OnetScene/bombEnabledMessage").activeSelf);
        Run("send onetGameController SelectCard 0");
        // The bomb on card 0 takes two more cards, bringing the count to 4, and each booster's
        // counter turns to "+" once its single stored item is spent.
        Assert.Equal((4, "+", "+"), (board.TotalCardsDestroyedCount, Text("OnetScene/txtMagnifier"), Text("OnetScene/txtBomb")));

        FinishOnet(board);
        Run("wait 1.5");
        Assert.Equal("Tiles removed: 24/24", Text("WLevelComplete/txtTilesRemoved"));
        Assert.Equal("Chest earned: <sprite name=\"bronze_chest\"> 1", Text("WLevelComplete/txtChestEarned"));
        // A cleared casual board gives one bronze chest and one TreasureHunt count.
        Assert.Equal((1, 1), (save.chests[(int)ChestID.Bronze], save.achievementCounters[(int)AchievementID.TreasureHunt]));

        Run("send WLevelComplete btnPlayAgainClicked");
        Assert.NotNull(Window<OnetResults>());
        core.ticketManager.Add(1);
        Run("send WLevelComplete btnPlayAgainClicked", "wait 1");
        Assert.Null(Window<OnetResults>());
        // The paid replay spends the ticket, moves onetLastCasual on to 2 and resets the destroyed
        // count.
        Assert.Equal((0d, 2, 0), (save.tickets, save.onetLastCasual, board.TotalCardsDestroyedCount));
        Assert.Empty(errors);
    }

    [Fact]
    public void OnetHardTimerPausesOffersTheAdRescueOnceThenEndsWithoutAChest()
    {
        Boot();
        save.miniGameMode = 1;
        save.hoPlayedCount = WrapperClass.ADS_STARTING_LEVEL;
        // Pausing right after load freezes the hard timer, so ten seconds later its value is
        // unchanged at a maximum of 150.
        Run("scene OnetScene", "wait 1", "send OnetScene ButtonPauseClicked");
        var timer = Object.FindObjectOfType<GameTimerController>();
        float before = timer.getValue();
        Run("wait 10");
        Assert.Equal((11, 150f, before), (save.onetLastHard, timer.getMaxValue(), timer.getValue()));
        // Running out the full 150 seconds offers the chronograph rescue, and watching the ad puts
        // the clock back to about 75.
        Run("send WPauseGame OnButtonClick resume", "wait 150");
        Assert.Equal("chronograph", Find("WHelper/helperImage").GetComponent<Image>().sprite.name);
        Run("send WHelper OnButtonClick watch", "wait 0.5");
        Assert.InRange(timer.getValue(), 74f, 75f);

        Run("wait 80");
        // The rescue is offered only once: when the clock runs out again the round ends with no
        // helper window, no tiles removed and an empty chest line.
        Assert.Null(Window<WHelper>());
        Assert.Equal("Tiles removed: 0/48", Text("WLevelComplete/txtTilesRemoved"));
        Assert.Equal("Chest earned:  0", Text("WLevelComplete/txtChestEarned"));
        Run("send WLevelComplete btnMapClicked");
        Assert.Equal("LevelSelectScene", Scene);
        Assert.Empty(errors);
    }

    [Fact]
    public void Match3ResultsAddMaterialsCoinsOrShowFlowersAndPlayAgainCostsATicket()
    {
        Boot();
        var gathered = new List<int>();
        int coinSacks = 0;
        core.messageBus.Register("GATHER_MATERIAL", a => gathered.AddRange(a.Cast<int>()));
        core.messageBus.Register("MATCH3_TOTAL_COIN_DROPPED_ON_GAME_COMPLETE", a => coinSacks += (int)a[0]);
        core.cooldownManager.StartCooldown(CooldownID.DoubleMaterials, 60);
        core.cooldownManager.StartCooldown(CooldownID.DoubleMinigameReward, 60);
        // Both cooldowns are running, so each material is multiplied by four: 3, 1 and 2 become 12
        // Lumber, 4 Nails and 8 Iron, while the text shows the raw count with x2.
        Run("open M3/WLevelComplete {\"mode\":\"Material\",\"mat1\":3,\"mat2\":1,\"mat4\":2,\"itemsMatched\":40}");
        Assert.Equal("3 x2", Text("WLevelComplete/materialCollectedTexts[0]"));
        Assert.Equal((12, 4, 8), (core.storageManager.GetItemCount(MaterialType.Lumber), core.storageManager.GetItemCount(MaterialType.Nails), core.storageManager.GetItemCount(MaterialType.Iron)));
        // GATHER_MATERIAL carries five slots, with zeros for mat3 and mat5, which were not given;
        // MaterialGirl counts the sum, 24.
        Assert.Equal(new[] { 12, 4, 0, 8, 0 }, gathered);
        Assert.Equal(24, save.achievementCounters[(int)AchievementID.MaterialGirl]);
        // Without a ticket, play again from this window leads to TitleScene.
        Run("send WLevelComplete OnButtonClick play again", "wait 1.1");
        Assert.Equal("TitleScene", Scene);

        Run("send WLevelComplete OnButtonClick map", "open M3/WLevelComplete {\"mode\":\"Drop\",\"coinSacksCollected\":4,\"moneyEarned\":150}");
        // In Drop mode 150 money becomes 300 coins and 4 coin sacks are reported as 8.
        Assert.Equal((300d, 8), (save.totalCoins, coinSacks));
        Assert.Contains("Money earned: <sprite name=\"money\">150 x2", Text("WLevelComplete/summaryText"));

        core.ticketManager.Add(1);
        Run("send WLevelComplete OnButtonClick play again", "wait 1.1");
        Assert.Equal(("Match3Scene", 0d), (Scene, save.tickets));
        // The Flower results list the flowers and offer no play-again button.
        Run("open M3/WLevelComplete {\"mode\":\"Flower\",\"flowersCollected\":6}");
        Assert.Contains("Flowers collected: 6", Text("WLevelComplete/summaryText"));
        Assert.False(Shown("WLevelComplete", "playAgainButton"));
        Assert.Empty(errors);
    }

    [Fact]
    public void SolitaireResultsGrantEnergyOnTheMapOrOnPlayAgainAndHelpTurnsPages()
    {
        Boot();
        save.energy = 10;
        core.cooldownManager.StartCooldown(CooldownID.DoubleMinigameReward, 60);
        Run("open Solitaire/WLevelComplete {\"solve\":30,\"combo\":4}", "wait 1");
        Assert.Contains("Energy earned: <sprite name=\"energy\">12 x2", Text("WLevelComplete/summaryText"));
        Run("send WLevelComplete OnButtonClick map");
        // Energy is added late: right after the map click it is still 10, and half a second later
        // it is 34, the 12 shown plus 12 more.
        Assert.Equal(("LevelSelectScene", 10d), (Scene, save.energy));
        Run("wait 0.5");
        Assert.Equal(34d, save.energy);

        // Setting the end time to DateTime.MinValue ends the double-reward cooldown.
        core.cooldownManager.SetEndTime(CooldownID.DoubleMinigameReward, System.DateTime.MinValue);
        // Play again from the failed window with no ticket grants nothing; with one ticket it adds
        // 7 energy, spends the ticket and reloads SolitaireScene.
        Run("open Solitaire/WLevelFailed {\"solve\":3,\"combo\":1}", "send WLevelFailed OnButtonClick play again");
        Assert.Equal(34d, save.energy);
        core.ticketManager.Add(1);
        Run("send WLevelFailed OnButtonClick play again", "wait 1.1");
        Assert.Equal(("SolitaireScene", 41d, 0d), (Scene, save.energy, save.tickets));

        // Right arrow moves to the Sand page, where the right arrow hides; left arrow returns to
        // Wood, where the left arrow hides, and Water stays hidden on both pages.
        Run("open Solitaire/WSolitaireHelp", "send WSolitaireHelp OnButtonClick right_arrow");
        Assert.Equal((false, true, false), (Shown("WSolitaireHelp", "Right Arrow"), Shown("WSolitaireHelp", "Item Container/Sand Container"), Shown("WSolitaireHelp", "Item Container/Wood Container")));
        Run("send WSolitaireHelp OnButtonClick left_arrow");
        Assert.Equal((false, true, false), (Shown("WSolitaireHelp", "Left Arrow"), Shown("WSolitaireHelp", "Item Container/Wood Container"), Shown("WSolitaireHelp", "Item Container/Water Container")));
        Assert.Empty(errors);
    }

    [Fact]
    public void ResultsWindowsShowATipOfTheirLocationTheHiddenObjectOnesOrAllWhereNoneIsSet()
    {
        Boot();
        // TipsAndFacts maps a location key to entries in "title|content" form, so the shown title
        // and content joined with "|" must equal one entry.
        var tips = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string[]>>(Resources.Load<TextAsset>("TipsAndFacts").text);
        string Tip() => Text("WLevelComplete/Tips/txtTitle") + "|" + Text("WLevelComplete/Tips/txtContent");
        Run("scene HiddenObjectScene", "open HO/WLevelComplete {\"moneyGot\":100,\"custServed\":8,\"goalTarget\":10}");
        Assert.Contains(Tip(), tips["SummaryHO"]);
        Run("scene LevelSelectScene", "open Solitaire/WLevelComplete {\"solve\":30,\"combo\":4}");
        // A solitaire window opened on the map draws from SummaryAll, while the hidden-object one
        // draws from SummaryHO.
        Assert.Contains(Tip(), tips["SummaryAll"]);
        Assert.Empty(errors);
    }

    [Fact]
    public void AchievementCountersAreSavedAndEachStarIsReachedOnce()
    {
        Boot();
        var stars = new List<int>();
        core.achievementsManager.StarReached += (id, star) => stars.Add(star);
        core.achievementsManager.IncreaseCounter(AchievementID.SolitaireMania, 9);
        core.achievementsManager.IncreaseCounter(AchievementID.SolitaireMania, 1);
        core.achievementsManager.IncreaseCounter(AchievementID.SolitaireMania, 5);
        // The StarReached handler is added again after Restart; the counter total of 2015 is kept
        // across it, and stars 1 to 3 each appear once and in order over all four increases.
        Restart();
        core.achievementsManager.StarReached += (id, star) => stars.Add(star);
        core.achievementsManager.IncreaseCounter(AchievementID.SolitaireMania, 2000);
        Assert.Equal(new[] { 1, 2, 3 }, stars);
        Assert.Equal(2015, save.achievementCounters[(int)AchievementID.SolitaireMania]);
    }
}
