/*
 * Tests the map's level info window and the hidden-object round with its results window, plus the
 * pause, memorize, mode info and scene-unlock windows. Tests boot the game, open windows by prefab
 * path through the harness, often passing JSON or text as the window's argument, then read texts
 * and sprites by hierarchy path through Text, Sprite and Find. Energy, stars, coins and exp are
 * checked on the live save, and Restart shows which choices are persisted. UnityEngine.Random is
 * seeded before a results window opens so that its drops repeat.
 */
using System.Collections.Generic;
using System.Linq;
using Elvevan.HM4;
using Elvevan.HM4.QuestSystem;
using UnityEngine;
using UnityEngine.UI;
using Windows.HO;
using Windows.LevelSelect;
using Windows.Solitaire;
using Xunit;
using HOResults = Windows.HO.WLevelComplete;

public class LevelSelectTests : GameTest
{
    /// <summary>
    /// Name of the sprite on the Image found at the given hierarchy path.
    /// </summary>
    string Sprite(string path) => Find(path).GetComponent<Image>().sprite.name;
    /// <summary>
    /// Expected text for a coin amount, matching the inline money sprite tag the windows print
    /// before a number.
    /// </summary>
    string Money(double coins) => "<sprite name=\"money\">" + coins;

    /// <summary>
    /// Loads the map, opens WLevelInfo, initialises it for the given scene index and waits briefly,
    /// then runs any further commands in the same batch.
    /// </summary>
    void OpenLevelInfo(int scene, params string[] then) => Run(new[] { "scene LevelSelectScene", "open LevelSelect/WLevelInfo", "send WLevelInfo Init " + scene, "wait 0.1" }.Concat(then).ToArray());
    /// <summary>
    /// The 2 s wait covers the load into the hidden-object scene.
    /// </summary>
    void Play() => Run("send WLevelInfo OnButtonClick play", "wait 2");

    [Fact]
    public void LevelInfoShowsTheSceneAndPlaysItForItsEnergy()
    {
        Boot();
        // Two rounds have already been played, so this play is the first one charged.
        save.hoPlayedCount = 2;
        // Clicking mode shows the tooltip checked below.
        OpenLevelInfo(0, "send WLevelInfo OnButtonClick mode", "wait 0.6");
        Assert.Equal(("Attic", "x10", "Play -10<sprite name=\"energy\">", "mode_cw", "silver_star"),
            (Text("WLevelInfo/titleText"), Text("WLevelInfo/expText"), Text("WLevelInfo/playBtnText"), Sprite("WLevelInfo/modeImage"), Sprite("WLevelInfo/starImages[0]")));
        Assert.Equal(new[] { "pen", "ink", "paper" }, Find("WLevelInfo").GetComponentsInChildren<Image>().Where(i => i.name.StartsWith("firstItem")).Select(i => i.sprite.name));
        Assert.False(Window<WLevelInfo>().difficultyToggle.activeSelf);
        Assert.Equal("Word Mode", Text("Tooltip/Title"));
        // Play charges the 10 shown on the button, leaving 40 energy; the play count rises to 3
        // and the round starts in story mode.
        Play();
        Assert.Equal(("HiddenObjectScene", 40d, 3, true), (Scene, save.energy, save.hoPlayedCount, HOGameplayManager.storyMode));
        Assert.Empty(errors);
    }

    [Fact]
    public void DifficultyIsSavedAndTheModeChoiceSetsTheRoundsMode()
    {
        Boot();
        // Five stars on scene 0, with all features unlocked, make the difficulty toggle available
        // and switched on.
        save.sceneCurrentStars[0] = 5;
        Settings.unlockAllFeatures = true;
        OpenLevelInfo(0);
        Assert.True(Window<WLevelInfo>().difficultyToggle.GetComponent<Toggle>().isOn);
        // The prefab's ToggleController follows its toggle: the "on" label, then the "off" label with the knob to the left.
        var labels = Window<WLevelInfo>().difficultyToggle.GetComponent<Elvevan.UI.ToggleController>();
        Assert.Equal((false, true), (labels.offText.activeSelf, labels.onText.activeSelf));
        // Turning the toggle off raises exp to x25 and the cost to 20, shows another star sprite
        // and item set, and is saved as level 1, as Restart shows below.
        Run("set WLevelInfo/difficultyToggle false", "send WLevelInfo ToggleChangeHandler false");
        Assert.Equal((true, false, 0f), (labels.offText.activeSelf, labels.onText.activeSelf, labels.yellowButton.GetComponent<RectTransform>().offsetMin.x));
        Assert.Equal(("x25", "Play -20<sprite name=\"energy\">", "silver_emerald_star"), (Text("WLevelInfo/expText"), Text("WLevelInfo/playBtnText"), Sprite("WLevelInfo/starImages[0]")));
        Assert.Equal(new[] { "eraser", "pencil" }, Find("WLevelInfo").GetComponentsInChildren<Image>().Where(i => i.name.StartsWith("firstItem")).Select(i => i.sprite.name));

        // Mode buttons are named by their label: "Mr P" gives Mirror with Picture search and "C S"
        // gives Classic with Silhouette; the chooser closes after each choice.
        Run("send WLevelInfo OnButtonClick mode", "send WSelectHOGameMode OnButtonClick Mr P");
        Assert.Equal((HOGameMode.Mirror, HOSearchMode.Picture, "mode_mr"), (HOGameplayManager.HOGameMode, HOGameplayManager.HOSearchMode, Sprite("WLevelInfo/modeImage")));
        Run("send WLevelInfo OnButtonClick mode", "send WSelectHOGameMode OnButtonClick C S");
        Assert.Equal((HOGameMode.Classic, HOSearchMode.Silhouette, "mode_cs"), (HOGameplayManager.HOGameMode, HOGameplayManager.HOSearchMode, Sprite("WLevelInfo/modeImage")));
        Assert.Null(Window<WSelectHOGameMode>());
        Restart();
        Assert.Equal(1, save.sceneCurrentLevel[0]);
        Assert.Empty(errors);
    }

    [Fact]
    public void EnergyCostFollowsStarsBonusModesAndTheFairyPendantAndTheFirstTwoPlaysAreFree()
    {
        Boot();
        // With 5 energy the first two plays are free; the third is refused because it needs 10,
        // leaving the map shown and energy at 5.
        save.energy = 5;
        OpenLevelInfo(0);
        // Opening the level info registers special offer 2 in the save.
        Assert.True(save.specialOfferEndTimes.ContainsKey(2));
        Play();
        OpenLevelInfo(0);
        Play();
        OpenLevelInfo(0);
        Play();
        Assert.Equal(("LevelSelectScene", 5d, 2), (Scene, save.energy, save.hoPlayedCount));
        Assert.Equal("You need 10 <sprite name=\"energy\">.", Text("WInfo/messageText"));

        // Reads the cost that the level info puts on HOGameplayManager for a scene, after any
        // extra commands.
        int Cost(int scene, params string[] then) { OpenLevelInfo(scene, then); return HOGameplayManager.energyCost; }
        // Scene 1 costs 60 at five stars; at ten stars scene 3 costs 40 and scene 1 with the
        // toggle off costs 75.
        save.sceneCurrentStars[1] = 5;
        Assert.Equal(60, Cost(1));
        save.sceneCurrentStars[1] = 10;
        Assert.Equal((40, 75), (Cost(3), Cost(1, "send WLevelInfo ToggleChangeHandler false")));
        // The fairy pendant's cooldown takes a fifth off: 10 to 8 for scene 0 and 40 to 32 for
        // scene 3.
        core.cooldownManager.StartCooldown(CooldownID.FairyPendant, 60);
        Assert.Equal((8, 32), (Cost(0), Cost(3)));
        Assert.Empty(errors);
    }

    [Fact]
    public void LevelCompletePaysTheRoundRecordsItAndAddsTheDropsOnTheMap()
    {
        Boot();
        save.hoPlayedCount = WrapperClass.ADS_STARTING_LEVEL;
        var results = new List<HOGameplayData>();
        int stars = 0;
        // The handlers record every play result and the star count from the mastery event.
        core.hoGameplayManager.PlayResultAssigned += results.Add;
        core.hoGameplayManager.MasteryStarAchieved += (s, scene, count, prev) => stars = count;
        // The round drops "ink" from this list and leaves "gears" queued.
        core.hoGameplayManager.forceDropItems.AddRange(new[] { "gears", "ink" });
        OpenLevelInfo(0);
        Play();
        // Seeding Random just before the results window opens makes its rolls repeatable.
        UnityEngine.Random.InitState(1);
        // The 12 s wait lets the window's counters and star animation run to the end.
        Run("open HO/WLevelComplete {\"moneyGot\":100,\"moneyFromItem\":30,\"timeBonus\":20,\"specialOffer\":50,\"completionTime\":95,\"coinsFound\":3,\"custServed\":8,\"goalTarget\":10,\"itemsFound\":12,\"totalCoinsScattered\":5,\"satisfaction\":80}", "wait 12");
        var window = Window<HOResults>();
        // Customer money is moneyGot less moneyFromItem, 100 - 30 = 70, and money earned is 70 +
        // 30 + 20 = 120.
        Assert.Equal("Customers served: 8/10 : " + Money(70) + "\nCoins found: 3/5 (" + Money(30) + ")\nTime bonus: " + Money(20) + "\nMoney earned: " + Money(120) + "\nTotal money: " + Money(120), Text("WLevelComplete/summaryText"));
        Assert.Equal(("ink", "x1", "gold_star", 1f), (Sprite("WLevelComplete/itemList/Item Info No BG(Clone)"), Text("WLevelComplete/itemList/Item Info No BG(Clone)/Amount Text"), Sprite("WLevelComplete/starImages[0]"), window.starImages[0].fillAmount));
        Assert.Equal((120d, 120d, 1, 1), (save.totalCoins, save.totalScore, save.sceneCurrentStars[0], stars));
        var r = results.Single();
        Assert.Equal((0, "Classic", 10, 8, 12, "Ink"), (r.sceneIdx, r.gameMode, r.achievedExperience, r.customerServedCount, r.itemSoldCount, r.itemDropped.Single()));
        Assert.Equal(new[] { "gears" }, core.hoGameplayManager.forceDropItems);

        Assert.True(window.bonusButton.gameObject.activeSelf);
        // The bonus adds the special offer of 50 (120 to 170), hides its button and adds a line to
        // the summary.
        Run("send WLevelComplete OnButtonClick bonus");
        Assert.Equal((170d, false), (save.totalCoins, window.bonusButton.gameObject.activeSelf));
        Assert.EndsWith("Special offer: " + Money(50) + "\nTotal money: " + Money(170), Text("WLevelComplete/summaryText"));
        // Returning to the map adds the round's 10 exp and stores the dropped ink as a wishlist
        // item.
        Run("send WLevelComplete OnButtonClick map", "wait 0.5");
        Assert.Equal(("LevelSelectScene", 10d, 1), (Scene, save.exp, core.storageManager.GetItemCount(StorageItemType.WishlistItem, "Ink")));
        Assert.Empty(errors);
    }

    [Fact]
    public void ACatOwnersRoundPaysAndDropsAPieceOfTheCatsOutfit()
    {
        Boot();
        // With the cat owned and seed 7, the round drops red_cape, which is stored as the pet item
        // Red Cape back on the map.
        save.catOwned = true;
        OpenLevelInfo(0);
        Play();
        UnityEngine.Random.InitState(7);
        Run("open HO/WLevelComplete {\"moneyGot\":100,\"custServed\":8,\"goalTarget\":10}", "wait 12");
        Assert.Contains("red_cape", Find("WLevelComplete/itemList").GetComponentsInChildren<Image>().Select(i => i.sprite?.name));
        Assert.Equal((100d, 1), (save.totalCoins, save.sceneCurrentStars[0]));
        Run("send WLevelComplete OnButtonClick map", "wait 0.5");
        Assert.Equal((10d, 1), (save.exp, core.storageManager.GetItemCount(StorageItemType.PetItem, "Red Cape")));
        Assert.Empty(errors);
    }

    [Fact]
    public void ARoundUnderAnExpBoosterGivesTheExpItsLevelInfoShows()
    {
        Boot();
        // The graduation cap's cooldown raises the round's exp from x10 to x15, and a results
        // window with no data pays exactly that.
        core.cooldownManager.StartCooldown(CooldownID.GraduationCap, 60);
        OpenLevelInfo(0, "wait 1.5");
        Assert.Equal("x15", Text("WLevelInfo/expText"));
        Play();
        Run("open HO/WLevelComplete {}", "send WLevelComplete OnButtonClick map", "wait 0.5");
        Assert.Equal(15d, save.exp);
        Assert.Empty(errors);
    }

    [Fact]
    public void RoundsFillFiveStarsALevelAndTheSecondRoundGivesMagnifiers()
    {
        Boot();
        var events = new List<(int, int, int)>();
        core.hoGameplayManager.MasteryStarAchieved += (s, scene, count, prev) => events.Add((scene, count, prev));
        // Each Round opens a results window with empty data, which counts as one play of the
        // current scene.
        HOResults Round() { Run("open HO/WLevelComplete {}"); return Window<HOResults>(); }
        void Close() => core.windowManager.CloseActiveWindow();

        // One earlier play makes the next round the second, which drops five magnifiers.
        save.hoPlayedCount = 1;
        Run("scene HiddenObjectScene");
        Round();
        Assert.Equal(("magnifier", "x5"), (Sprite("WLevelComplete/itemList/Item Info No BG(Clone)"), Text("WLevelComplete/itemList/Item Info No BG(Clone)/Amount Text")));
        Close();
        Round();
        Close();
        // After two rounds the first star is mastered and the second is half filled.
        Assert.Equal((0.5f, true, false), (HOUtilities.GetStarFillAmount(0, 1), HOUtilities.IsMasteredStar(0, 0), HOUtilities.IsMasteredStar(0, 1)));
        // Fourteen more, sixteen in all, fill the five stars of level 0 and reset the played
        // counter.
        for (int i = 0; i < 14; i++) { Round(); Close(); }
        Assert.Equal((5, 0), (save.sceneCurrentStars[0], save.scenePlayedCounter[0]));
        // At level 1 the star count stays at 5 while the fill restarts at the first star, which
        // the results window then shows as an emerald star.
        save.sceneCurrentLevel[0] = 1;
        Round();
        Close();
        Assert.Equal((5, 0.5f), (save.sceneCurrentStars[0], HOUtilities.GetStarFillAmount(0, 0)));
        Run("open HO/WLevelComplete {}", "wait 8");
        Assert.Equal("emerald_star", Sprite("WLevelComplete/starImages[0]"));
        // Each mastery event gives the scene, the new count and the previous count, including the
        // sixth star earned at level 1.
        Assert.Equal(new[] { (0, 1, 0), (0, 2, 1), (0, 3, 2), (0, 4, 3), (0, 5, 4), (0, 6, 5) }, events);
        int logos = 0;
        // Each logo counted in a result posts one message for its scene, so scene 3 gets two here.
        core.messageBus.Register("ORI_LOGO_FOUND", a => logos += (int)a[0] == 3 ? 1 : 0);
        core.hoGameplayManager.AssignPlayResult(new HOGameplayData { sceneIdx = 3, oriLogoCount = 2 });
        Assert.Equal(2, logos);
        Assert.Empty(errors);
    }

    [Fact]
    public void DropsComeFromForcedQuestAndSeasonalRulesOrTheStarsRegulars()
    {
        Boot();
        // GenerateDropItemHO is called directly on an open results window.
        Run("open HO/WLevelComplete {}");
        var window = Window<HOResults>();
        core.hoGameplayManager.forceDropItems.Add("gears");
        // An active quest's item wins over the forced drop, which stays queued; once the quest is
        // claimed the drop is a regular item, and the forced one still stays.
        core.questManager.RegisteredQuestList[21] = new Quest(21, "Knife") { questState = Quest.QuestState.ACTIVE };
        Assert.Equal("Knife", window.GenerateDropItemHO(true).Single().name);
        core.questManager.RegisteredQuestList[21].questState = Quest.QuestState.CLAIMED;
        Assert.Equal(RegularType.Item, window.GenerateDropItemHO(true).Single().type);
        Assert.Equal(new[] { "gears" }, core.hoGameplayManager.forceDropItems);

        core.hoGameplayManager.forceDropItems.Clear();
        // A quest left in its default state adds no drop; with seasonal drops on at full chance,
        // the first drop is a regular and the second is 1 to 3 of the seasonal item.
        core.questManager.RegisteredQuestList[7] = new Quest(7, "Locked");
        SeasonalManager.shouldUseSeasonal = SeasonalManager.isDropEvent = core.seasonalHODropManager.isActive = true;
        core.seasonalHODropManager.dropChance = 100;
        core.seasonalHODropManager.maxDropCount = 6;
        core.seasonalManager.seasonalItemNames = new List<string> { "Candy Cane" };
        var drops = window.GenerateDropItemHO();
        Assert.Contains(drops[0].name, new[] { "Money", "Candy", "Magnifier" });
        Assert.Equal((RegularType.SeasonalItem, "Candy Cane"), (drops[1].type, drops[1].name));
        Assert.InRange(drops[1].amount, 1, 3);
        Assert.Empty(errors);
    }

    [Fact]
    public void MemorizeLaysOutTheItemsCountsDownAndClosesItself()
    {
        Boot();
        OpenLevelInfo(0);
        Play();
        // Six items are laid out; after 18 s the countdown reads 1 s, and one more second closes
        // the window.
        Run("open HO/WMemorize [{\"name\":\"a\"},{\"name\":\"b\"},{\"name\":\"c\"},{\"name\":\"d\"},{\"name\":\"e\"},{\"name\":\"f\"}]", "wait 18");
        Assert.Equal((new Vector3(-112, 90, 0), new Vector3(88, -30, 0)), (Find("WMemorize/a").transform.localPosition, Find("WMemorize/f").transform.localPosition));
        Assert.Equal("Game will start in 1 s", Text("WMemorize/memorizeTimerText"));
        Run("wait 1.1");
        Assert.Null(Window<WMemorize>());

        // Picture search lays five items out differently, and the start button closes the window
        // at once.
        HOGameplayManager.HOSearchMode = HOSearchMode.Picture;
        Run("open HO/WMemorize [{\"name\":\"a\"},{\"name\":\"b\"},{\"name\":\"c\"},{\"name\":\"d\"},{\"name\":\"e\"}]");
        Assert.Equal((new Vector3(-172, 80, 0), new Vector3(-82, -20, 0)), (Find("WMemorize/a").transform.localPosition, Find("WMemorize/d").transform.localPosition));
        Run("send WMemorize OnButtonClick start");
        Assert.Null(Window<WMemorize>());
        Assert.Empty(errors);
    }

    [Fact]
    public void PauseStopsTimeSavesItsTogglesAndLeavesForTheMapAfterConfirming()
    {
        Boot();
        Run("scene HiddenObjectScene", "open AllScene/WPauseGame");
        // Opening pause stops time; leaving for the map sets timeScale back to 1.
        Assert.Equal(0f, Time.timeScale);
        // Each toggle flips one setting; help opens the shared WSolitaireHelp window.
        Run("send WPauseGame OnButtonClick music", "send WPauseGame OnButtonClick sound", "send WPauseGame OnButtonClick gameInfo", "send WPauseGame OnButtonClick help");
        Assert.NotNull(Window<WSolitaireHelp>());
        Run("send WSolitaireHelp OnButtonClick close", "send WPauseGame OnButtonClick map");
        Assert.Equal(("OFF", "btn_red"), (Text("WPauseGame/Menu Container/Game Info Container/Game Info Button"), Sprite("WPauseGame/Menu Container/Music Container/Music Button")));
        Assert.Equal("Leave this level and go back to the map? Your progress in this level will be lost.", Text("WConfirmation/messageText"));
        // Marking the map tutorial as shown means its dialogue counts as already seen when the map
        // loads.
        save.shownDialogues.Add((int)DialogueID.Map_Tutorial);
        Run("send WConfirmation OnButtonClick yes", "wait 0.1");
        Assert.Equal(("LevelSelectScene", 1f), (Scene, Time.timeScale));
        Restart();
        // Restart shows the music, sound and game info choices were saved.
        Assert.Equal((true, true, true), (save.muteMusic, save.muteSound, save.hideHOInfo));
        Assert.Empty(errors);
    }

    [Fact]
    public void GameModeInfoShowsTheModeSavesDontShowAndTweensTheCustomersInOnClose()
    {
        Boot();
        string action = null;
        core.dialogueManager.DialogueActionEvent.AddListener(a => action = a);
        // The window's argument is split at the bar into title and description.
        Run("scene HiddenObjectScene", "open HO/WGameModeInfo Word Mode|Find the items by their names.");
        Assert.Equal(("Word Mode", "Find the items by their names."), (Text("WGameModeInfo/titleText"), Text("WGameModeInfo/descText")));
        // Ticking don't-show and pressing ok fires the dialogue action that brings the customers
        // in and saves hideHOInfo.
        Run("set WGameModeInfo/dontShowToggle true", "send WGameModeInfo OnToggleChanged true", "send WGameModeInfo OnButtonClick ok");
        Assert.Equal("tween_in_all_customer", action);
        Restart();
        Assert.True(save.hideHOInfo);
        Assert.Empty(errors);
    }

    [Fact]
    public void ScenesReachedByLevelUnlockAsTheirWindowCloses()
    {
        Boot();
        Run("scene LevelSelectScene");
        // One LEVEL_EXP_STEP of exp gives a level up; closing WLevelUp shows the scene unlocked at
        // the new level.
        core.expManager.Add(ExpManager.LEVEL_EXP_STEP);
        Run("wait 0.1", "send WLevelUp OnButtonClick ok");
        Assert.Equal(("Garage", "Garage is open! New items wait to be found there."), (Text("WUnlockedScene/sceneNameText"), Text("WUnlockedScene/descText")));
        // A further unlock check while the window is open does not open a second one.
        Run("send LevelSelectScene CheckForSceneUnlock");
        Assert.Single(Object.FindObjectsOfType<WUnlockedScene>());
        Run("send WUnlockedScene OnButtonClick close");
        Assert.Null(Window<WUnlockedScene>());
        // After Restart scene 1 is saved as unlocked, and no unlock window appears again.
        Restart();
        Assert.Equal(new[] { 0, 1 }, save.unlockedScenes);
        Run("scene LevelSelectScene");
        Assert.Null(Window<WUnlockedScene>());
        Assert.Empty(errors);
    }
}
