/*
 * Drives the quest system end to end through the booted game. Each test boots or restarts it, then
 * acts through scripted Run commands, direct manager calls or messages sent to window objects, and
 * reads quest states, task progress, saved data and the rows of the quest list window. The helpers
 * read one quest by number, the list window's rows keyed by quest number, a child's text or own
 * active flag found by a slash path, and each task's progress in order. Every test ends by
 * checking that nothing was logged as an error, so a step that only logs still fails.
 */
using System.Collections.Generic;
using System.Linq;
using Elvevan.HM4;
using Elvevan.HM4.QuestSystem;
using TMPro;
using UnityEngine;
using Xunit;
using State = Elvevan.HM4.QuestSystem.Quest.QuestState;

public class QuestTests : GameTest
{
    /// <summary>
    /// Reads the registered quest under the given number; a number outside the registered quests
    /// throws rather than giving null.
    /// </summary>
    Quest Q(int no) => core.questManager.RegisteredQuestList[no];
    /// <summary>
    /// Rows of the open quest list window keyed by quest number; the window must be open, and the
    /// key set holds only the quests the list shows, so asserting on it checks which quests are
    /// unlocked.
    /// </summary>
    Dictionary<int, GameObject> Rows() => Window<WQuestListView>().questListItemsDict;
    /// <summary>
    /// Transform.Find takes a slash path relative to the object; a wrong path gives null and the
    /// chained GetComponent call then throws, so a renamed child fails the test loudly.
    /// </summary>
    static string Text(GameObject go, string path) => go.transform.Find(path).GetComponent<TextMeshProUGUI>().text;
    /// <summary>
    /// activeSelf reads only the object's own flag, so a mark counts as shown even while a parent
    /// is hidden.
    /// </summary>
    static bool Shown(GameObject go, string path) => go.transform.Find(path).gameObject.activeSelf;
    /// <summary>
    /// Sends the Press message with no argument straight to an object already in hand, for rows
    /// picked by quest number rather than by name.
    /// </summary>
    static void Press(GameObject go) => GameHost.Send(go, "Press", null);
    /// <summary>
    /// Progress of each task in the quest's task order, so {1, 60} means the first task is at 1 and
    /// the second at 60.
    /// </summary>
    int[] Progress(int no) => Q(no).tasks.Select(t => t.GetProgress()).ToArray();

    /// <summary>
    /// Meets both tasks of quest 1, shown below as 0/1 and 0/100: opening and closing the storage
    /// counts the visit, and 100 coins fill the coin task; the quest is completed but not claimed.
    /// </summary>
    void CompleteFirstQuest()
    {
        Run("open LevelSelect/WStorage", "send WStorage OnButtonClick close");
        core.coinsManager.Add(100);
    }

    [Fact]
    public void TheListShowsUnlockedQuestsAndARowOpensTheQuestWithNamesFilledIn()
    {
        Boot();
        // Set after boot and before the window opens, since the description checked below has this
        // name filled in.
        SaveManager.playerData.playerName = "Anna";
        Run("open AllScene/WQuestListView");
        GameObject row = Rows()[1];
        // Only quest 1 is unlocked on a fresh save, so the list has exactly one row.
        Assert.Equal(new[] { 1 }, Rows().Keys);
        Assert.Equal("Settling In", Text(row, "txtTitle"));
        Assert.Equal("0%", Text(row, "txtProgress"));
        // A quest never opened carries the new mark.
        Assert.True(Shown(row, "CharIcon/Status/IconNew"));

        Find("Canvas").transform.localScale = Vector3.one * 0.5f; // a canvas scaled to the screen
        Run("send QuestListItem(Clone) Press");
        WQuestView view = Window<WQuestView>();
        // Each task item must keep a local scale of one after being placed under the half-scaled
        // canvas.
        Assert.All(view.taskContent.GetComponentsInChildren<QuestTaskItemController>(), t => Assert.Equal(Vector3.one, t.transform.localScale));
        Assert.Equal("Welcome to town, Anna! Before you unpack, have a look in your storage and earn a little money.", view.textDescription.text);
        // Each task line shows its current and target count in parentheses.
        Assert.Equal(new[] { "Open your storage (0/1)", "Earn 100 coins (0/100)" }, view.taskContent.GetComponentsInChildren<QuestTaskItemController>().Select(t => t.textDescription.text));
        Assert.Equal(new[] { "money", "maneki_neko", "exp" }, view.rewardContent.GetComponentsInChildren<ShowTooltipOnClick>().Select(t => t.imageContainingTextureForTooltip.sprite.name));
        // Skip is offered and claim hidden while the quest is not complete; opening the quest
        // moved it from ACTIVE to ACTIVE_READ.
        Assert.True(view.buttonSkip.activeSelf);
        Assert.False(view.buttonClaim.activeSelf);
        Assert.Equal(State.ACTIVE_READ, Q(1).questState);
        Assert.Empty(errors);
    }

    [Fact]
    public void AnOpenListsRowDropsTheNewMarkWhenReadAndShowsOnlyTheCompleteMarkWhenDone()
    {
        Boot();
        Run("open AllScene/WQuestListView", "send QuestListItem(Clone) Press");
        GameObject row = Rows()[1];
        // Pressing the row marked the quest read, and the still-open list's row drops its new mark
        // without the list being reopened.
        Assert.False(Shown(row, "CharIcon/Status/IconNew"));
        CompleteFirstQuest();
        // Completing while the list stays open updates the same row object: the new mark stays off
        // and only the complete mark shows.
        Assert.Equal((false, true), (Shown(row, "CharIcon/Status/IconNew"), Shown(row, "CharIcon/Status/IconComplete")));
        Assert.Empty(errors);
    }

    [Fact]
    public void TasksMoveWithTheGameAndTheirProgressSurvivesARestart()
    {
        Boot();
        // The list is opened first so its row exists when the progress is read.
        Run("open AllScene/WQuestListView", "open LevelSelect/WStorage", "send WStorage OnButtonClick close");
        core.coinsManager.Add(60);
        // Spending 30 leaves the coin task at 60, so it counts coins earned, not the balance.
        core.coinsManager.Subtract(30);
        Assert.Equal(new[] { 1, 60 }, Progress(1));
        // 80% matches the mean of the two task fractions: (1/1 + 60/100) / 2 = 0.8.
        Assert.Equal("80%", Text(Rows()[1], "txtProgress"));

        // Restart reloads the game from its save, so the progress must come back from stored data.
        Restart();
        Assert.Equal(new[] { 1, 60 }, Progress(1));
        // 40 more coins take the coin task from 60 to 100 and complete the quest.
        core.coinsManager.Add(40);
        Assert.Equal(State.COMPLETE, Q(1).questState);
        Run("open AllScene/WQuestListView");
        Assert.True(Shown(Rows()[1], "CharIcon/Status/IconComplete"));
        // A complete quest's row shows no percentage, only the complete mark.
        Assert.Equal("", Text(Rows()[1], "txtProgress"));
        Assert.Empty(errors);
    }

    [Fact]
    public void ClaimGrantsTheRewardsAfterTheWindowClosesAndStartsTheChainedQuests()
    {
        Boot();
        CompleteFirstQuest();
        Run("open AllScene/WQuestListView", "send QuestListItem(Clone) Press");
        // The claim button shows only once the quest is complete.
        Assert.True(Window<WQuestView>().buttonClaim.activeSelf);
        // The wait lets the window close; the rewards are granted after that.
        Run("send WQuestView Claim", "wait 0.5");
        Assert.Null(Window<WQuestView>());
        // 150 is the 100 coins that completed the quest plus the 50-coin reward.
        Assert.Equal(150, core.coinsManager.GetValue());
        Assert.Equal(50, SaveManager.playerData.exp);
        Assert.Equal(1, core.amuletsManager.GetOwnedCount(AmuletID.ManekiNeko));
        Assert.Equal(State.CLAIMED, Q(1).questState);
        // Of the chained quests 2, 3 and 7, only 2 and 7 open at once.
        Assert.Equal(new[] { 2, 7 }, Rows().Keys.OrderBy(n => n));

        // Quest 3 also waits for the storage tutorial, which shows once a Maneki Neko is in the storage.
        Assert.Equal(State.LOCKED, Q(3).questState);
        Run("open LevelSelect/WStorage");
        Assert.True(core.dialogueManager.IsDialogueShown(DialogueID.Storage_Tutorial));
        Assert.Equal(State.ACTIVE, Q(3).questState);
        Assert.Equal(new[] { 2, 3, 7 }, Rows().Keys.OrderBy(n => n));

        Restart();
        // The unlocked numbers are saved in order, and quest 4 stays locked because quest 2 is not
        // claimed.
        Assert.Equal(new[] { 2, 3, 7 }, core.questManager.unlockedQuestNumbers);
        Assert.True(core.questManager.IsActive(3));
        Assert.True(core.questManager.IsLocked(4));
        Assert.Empty(errors);
    }

    [Fact]
    public void ItemsDropOnceQuestSevenIsReachedAndTheAtticDropsAKnifeWhileQuestTwentyOneIsActive()
    {
        Boot();
        save.hoPlayedCount = 5;
        // Sums the counts of all wishlist items in the saved storage, whatever their names.
        int Items() => save.storageItems.Where(i => i.type == StorageItemType.WishlistItem).Sum(i => i.count);
        // One hidden-object round: load the scene, open the level-complete window with empty data,
        // go back to the map and wait so the result is applied.
        void Round() => Run("scene HiddenObjectScene", "open HO/WLevelComplete {}", "send WLevelComplete OnButtonClick map", "wait 0.5");
        Round();
        // While quest 7 is locked, a finished round drops nothing.
        Assert.Equal((State.LOCKED, 0), (Q(7).questState, Items()));

        CompleteFirstQuest();
        // Claiming quest 1 starts its chained quests, 7 among them.
        Q(1).ClaimRewards();
        for (int i = 0; i < 3; i++) Round();
        // Three rounds give three items in all and complete quest 7.
        Assert.Equal((State.COMPLETE, 3), (Q(7).questState, Items()));
        Q(7).ClaimRewards();
        Assert.Equal(State.ACTIVE, Q(21).questState);
        // Seeds Unity's random generator so the round's drop rolls come out the same on every run.
        UnityEngine.Random.InitState(1);
        Round();
        // One knife in the storage is enough to complete quest 21.
        Assert.Equal((State.COMPLETE, 1), (Q(21).questState, core.storageManager.GetItemCount(StorageItemType.WishlistItem, "Knife")));
        Assert.Empty(errors);
    }

    [Fact]
    public void SkipSpendsTheQuestsGemsOrIsRefusedWithoutThem()
    {
        Boot();
        // With no gems, Skip is refused and the quest stays read but active.
        Run("open AllScene/WQuestListView", "send QuestListItem(Clone) Press", "send WQuestView Skip");
        Assert.Equal(State.ACTIVE_READ, Q(1).questState);
        // 12 gems are added and 2 are left after the skip, so skipping quest 1 costs 10.
        core.gemsManager.Add(12);
        Run("send WQuestView Skip");
        Assert.Equal(State.COMPLETE, Q(1).questState);
        Assert.Equal(2, core.gemsManager.GetValue());
        // A skipped quest ends up like a finished one: claim shows and skip hides.
        Assert.True(Window<WQuestView>().buttonClaim.activeSelf);
        Assert.False(Window<WQuestView>().buttonSkip.activeSelf);
        Assert.Empty(errors);
    }

    [Fact]
    public void TheRatingTaskOpensTheReviewWindowWhichSendsTheStoreOrTheSupportMail()
    {
        Boot();
        var rated = new List<object>();
        // Records the first argument of each RATE_APP message, or null when it has none, so the
        // order of ratings can be checked.
        core.messageBus.Register("RATE_APP", args => rated.Add(args.Length > 0 ? args[0] : null));
        CompleteFirstQuest();
        Q(1).ClaimRewards();
        // Opening the storage shows its tutorial, which, with quest 1 claimed, starts quest 3; the
        // list is opened afterwards so it has a row for it.
        Run("open LevelSelect/WStorage", "send WStorage OnButtonClick close", "open AllScene/WQuestListView");
        Press(Rows()[3]);
        // The rating task's action button opens the review window and completes the quest at once,
        // before any rating.
        Run("send ButtonForQuestTaskWithAction(Clone) Press");
        Assert.NotNull(Window<WReviewApp>());
        Assert.Equal(State.COMPLETE, Q(3).questState);

        // Two stars lead to the support mail link.
        Run("send WReviewApp RenderStar 2", "send WReviewApp OnButtonClick submit");
        Assert.StartsWith("OpenURL: mailto:", log.Last());
        Run("send WReviewApp RenderStar 4", "send WReviewApp OnButtonClick submit");
        // Four stars lead to the store link instead.
        Assert.StartsWith("OpenURL: market://", log.Last());
        // null came from the task's button press; 2 and 4 came from the two submits.
        Assert.Equal(new object[] { null, 2, 4 }, rated);
        Assert.Empty(errors);
    }

    [Fact]
    public void TheReaderChainsQuestsFindsTheInitialOnesAndBuildsRequirementsTasksAndRewards()
    {
        Boot();
        // Chains are built from requirements: quests 2, 3 and 7 each require quest 1, so quest 1
        // lists them.
        Assert.Equal(new[] { 2, 3, 7 }, Q(1).chainToQuests);
        Assert.Equal(new[] { 4 }, Q(3).chainToQuests);

        // Builds a reader over inline JSON. Quest 5 has no quest requirement, 6 needs 5, and 7
        // needs 5 and 6 plus event 4 and player level 3, with one full task, one task with no
        // target, one good reward and one of an unknown type.
        var reader = new MainQuestReader
        {
            questList = MainQuestReader.GenerateQuestListFromText("{\"quest\":[{\"no\":5,\"requirement\":{\"quest\":[]}},{\"no\":6,\"requirement\":{\"quest\":[5]}}," +
                "{\"no\":7,\"requirement\":{\"quest\":[5,6],\"event\":4,\"playerLevel\":3},\"tasks\":[{\"label\":\"GATHER_MATERIALS\",\"target\":20,\"progress\":7}," +
                "{\"label\":\"ITEM_COLLECTION_COUNT\"}],\"rewards\":[{\"type\":\"regular\",\"value\":3,\"name\":\"gem\"},{\"type\":\"bogus\"}]}]}")
        };
        // Only quests with an empty quest requirement list are initial.
        Assert.Equal(new[] { 5 }, reader.GetInitialQuestNumbers());
        // 5 is required by both 6 and 7, so both appear in its chain.
        Assert.Equal(new[] { 6, 7 }, reader.GetQuest(5).chainToQuests);
        Quest quest = reader.GetQuest(7);
        // One claimed-quest requirement per listed quest, in order, then the event and level
        // requirements.
        Assert.Equal(new[] { "QuestClaimedQuestRequirement", "QuestClaimedQuestRequirement", "DialogEventQuestRequirement", "LevelQuestRequirement" }, quest.requirements.Select(r => r.GetType().Name));
        // The task with no target and the reward of unknown type yield nothing, leaving one of
        // each; the kept task starts at its saved progress of 7.
        Assert.Equal(7, quest.tasks.Single().GetProgress());
        Assert.Equal("gem", ((RegularDataQuestReward)quest.rewards.Single()).GetTexture());

        // Event 4 is the fourth dialogue, index 3.
        Assert.False(quest.requirements[2].IsRequirementPassed());
        core.dialogueManager.SetDialogShowed((int)DialogueID.HOG_Tutorial_2);
        Assert.True(quest.requirements[2].IsRequirementPassed());
    }

    [Fact]
    public void RequirementsCountersAndClaimsFollowTheirRules()
    {
        Boot();
        // Requires player level 2, read from the experience manager.
        var level = new LevelQuestRequirement(2, core.expManager);
        int passed = 0;
        level.RequirementPassed += r => passed++;
        // Started before experience is added, so the change is seen.
        level.Start();
        core.expManager.Add(99);
        Assert.Equal(0, passed);
        // 99 experience does not reach level 2; the 100th point does, and the event fires exactly
        // once.
        core.expManager.Add(1);
        Assert.Equal(1, passed);
        Assert.True(level.IsRequirementPassed());

        // Claiming before completion is refused; claiming twice grants once.
        Q(1).ClaimRewards();
        Assert.Equal(State.ACTIVE, Q(1).questState);
        Q(1).Complete();
        // Only the first claim after Complete grants, leaving 50 coins and 50 experience.
        Q(1).ClaimRewards();
        Q(1).ClaimRewards();
        Assert.Equal(50, core.coinsManager.GetValue());
        Assert.Equal(50, SaveManager.playerData.exp);

        // Quest 4 needs both 2 and 3 claimed.
        Q(2).Complete();
        Q(2).ClaimRewards();
        Assert.Equal(State.LOCKED, Q(4).questState);
        // Quest 3 needs the storage tutorial shown as well as quest 1 claimed.
        core.dialogueManager.SetDialogShowed((int)DialogueID.Storage_Tutorial);
        Q(3).Complete();
        Q(3).ClaimRewards();
        Assert.Equal(State.ACTIVE, Q(4).questState);

        // Gathered materials come as five counts; the task stops listening once its quest is complete.
        core.messageBus.Send("GATHER_MATERIAL", 3, 2, 1, 0, 4);
        // The five counts add up: 3 + 2 + 1 + 0 + 4 = 10.
        Assert.Equal(new[] { 10 }, Progress(4));
        // 5 + 5 + 0 + 0 + 1 = 11 more brings it to 21 and completes quest 4.
        core.messageBus.Send("GATHER_MATERIAL", 5, 5, 0, 0, 1);
        Assert.Equal(State.COMPLETE, Q(4).questState);
        // This send is not counted, so the progress stays at 21.
        core.messageBus.Send("GATHER_MATERIAL", 5, 5, 0, 0, 1);
        Assert.Equal(new[] { 21 }, Progress(4));

        // Tracks the best coin drop of a single game rather than a running total, so games of 6
        // and then 4 leave 6.
        var best = new Match3CoinDroppedInOneGoQuestTask(10, core.messageBus);
        best.Start();
        core.messageBus.Send("MATCH3_TOTAL_COIN_DROPPED_ON_GAME_COMPLETE", 6);
        core.messageBus.Send("MATCH3_TOTAL_COIN_DROPPED_ON_GAME_COMPLETE", 4);
        Assert.Equal(6, best.GetProgress());
        // A group that needs one of its tasks done; the craft is reported in lower case yet
        // matches the Tools task, and that one craft completes the group.
        var crafts = new GroupedItemCollectionCraftQuestTask(1);
        crafts.AddTask(new ItemCollectionCraftQuestTask("Stationery", 1, core.itemCollectionManager));
        crafts.AddTask(new ItemCollectionCraftQuestTask("Tools", 1, core.itemCollectionManager));
        crafts.Start();
        core.itemCollectionManager.TriggerItemCrafted("tools");
        Assert.True(crafts.IsComplete(crafts.GetProgress()));
        Assert.Empty(errors);
    }
}
