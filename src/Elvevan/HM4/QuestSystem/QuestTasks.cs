/*
 * Implements the concrete quest tasks, each counting progress toward a target from one game
 * manager's events. A task subscribes its handler in Start and removes it in Stop, and in between
 * turns each event into AddOne, AddProgress or SetProgress on its counter base. Event tasks add
 * per occurrence, while state tasks such as star or ownership counts overwrite progress with a
 * value read again from saved player data, often once right away in Start. Hidden-object round
 * tasks share HOPlayQuestTask, which filters by scene and lets subclasses decide what one round is
 * worth. Tasks needing more than a number to resume implement ICompositeProgressSetForQuestTask
 * and save and restore their own JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;

namespace Elvevan.HM4.QuestSystem
{
    /// <summary>Counts the finished hidden-object rounds at one scene (any scene when the index is below 0).</summary>
    public abstract class HOPlayQuestTask : CounterAbstractQuestTask
    {
        /// <summary>
        /// Below 0 means every scene counts; CoinFindQuestTask and
        /// JumbleSaleAtDifferentScenesQuestTask always pass -1.
        /// </summary>
        protected readonly int sceneIdx;
        readonly HOGameplayManager hoGameplayManager;

        protected HOPlayQuestTask(int sceneIdx, int target, HOGameplayManager hoGameplayManager) : base(target)
        {
            this.sceneIdx = sceneIdx;
            this.hoGameplayManager = hoGameplayManager;
        }

        public override void Start() { hoGameplayManager.PlayResultAssigned += Played; }
        public override void Stop() { hoGameplayManager.PlayResultAssigned -= Played; }

        /// <summary>
        /// Count is consulted only for rounds that pass the scene filter, so a subclass with side
        /// effects in Count, such as JumbleSaleAtDifferentScenesQuestTask, sees only those rounds.
        /// </summary>
        void Played(HOGameplayData data)
        {
            if (sceneIdx < 0 || data.sceneIdx == sceneIdx) AddProgress(Count(data));
        }

        /// <summary>
        /// Default worth of one round; overrides return 0 to skip a round or a per-round total to
        /// add several at once.
        /// </summary>
        protected virtual int Count(HOGameplayData data) { return 1; }
    }

    /// <summary>
    /// Counts every reported round at the scene with the default worth of 1.
    /// </summary>
    public class JumbleSaleAtQuestTask : HOPlayQuestTask
    {
        public JumbleSaleAtQuestTask(int sceneIdx, int target, HOGameplayManager m) : base(sceneIdx, target, m) { }
    }

    /// <summary>Rounds finish only when played to the end, so every reported round counts.</summary>
    public class JumbleSaleNoTerminateQuestTask : HOPlayQuestTask
    {
        public JumbleSaleNoTerminateQuestTask(int sceneIdx, int target, HOGameplayManager m) : base(sceneIdx, target, m) { }
    }

    public class JumbleSaleWithNoHintQuestTask : HOPlayQuestTask
    {
        public JumbleSaleWithNoHintQuestTask(int sceneIdx, int target, HOGameplayManager m) : base(sceneIdx, target, m) { }
        /// <summary>
        /// A round counts only when usedHint is null or empty; a round with any hint adds 0.
        /// </summary>
        protected override int Count(HOGameplayData data) { return data.usedHint == null || data.usedHint.Count == 0 ? 1 : 0; }
    }

    public class SellItemsQuestTask : HOPlayQuestTask
    {
        public SellItemsQuestTask(int sceneIdx, int target, HOGameplayManager m) : base(sceneIdx, target, m) { }
        /// <summary>
        /// Adds the round's itemSoldCount, e.g. a round selling 7 items moves a target of 20 from
        /// 13 to 20.
        /// </summary>
        protected override int Count(HOGameplayData data) { return data.itemSoldCount; }
    }

    public class ServeCustomerQuestTask : HOPlayQuestTask
    {
        public ServeCustomerQuestTask(int sceneIdx, int target, HOGameplayManager m) : base(sceneIdx, target, m) { }
        protected override int Count(HOGameplayData data) { return data.customerServedCount; }
    }

    /// <summary>
    /// Inherits the customerServedCount counting unchanged.
    /// </summary>
    public class ServeCustomerNoTerminateQuestTask : ServeCustomerQuestTask
    {
        public ServeCustomerNoTerminateQuestTask(int sceneIdx, int target, HOGameplayManager m) : base(sceneIdx, target, m) { }
    }

    public class ChainBonusCountQuestTask : HOPlayQuestTask
    {
        public ChainBonusCountQuestTask(int sceneIdx, int target, HOGameplayManager m) : base(sceneIdx, target, m) { }
        protected override int Count(HOGameplayData data) { return data.chainBonusCount; }
    }

    public class CoinFindQuestTask : HOPlayQuestTask
    {
        /// <summary>
        /// Scene -1 counts coins from every scene.
        /// </summary>
        public CoinFindQuestTask(int target, HOGameplayManager m) : base(-1, target, m) { }
        protected override int Count(HOGameplayData data) { return data.coinCollected; }
    }

    /// <summary>Rounds ending with at least this average satisfaction, count times.</summary>
    public class SatisfactionAtQuestTask : HOPlayQuestTask
    {
        readonly int satisfaction;
        public SatisfactionAtQuestTask(int sceneIdx, int satisfaction, int count, HOGameplayManager m) : base(sceneIdx, count, m) { this.satisfaction = satisfaction; }
        /// <summary>
        /// Inclusive threshold: with satisfaction 80, a round averaging exactly 80 counts as 1 and
        /// one averaging 79 as 0.
        /// </summary>
        protected override int Count(HOGameplayData data) { return data.averageSatisfaction >= satisfaction ? 1 : 0; }
    }

    /// <summary>Rounds finished within this many seconds, count times.</summary>
    public class ServiceSpeedQuestTask : HOPlayQuestTask
    {
        readonly int seconds;
        public ServiceSpeedQuestTask(int sceneIdx, int seconds, int count, HOGameplayManager m) : base(sceneIdx, count, m) { this.seconds = seconds; }
        /// <summary>
        /// Inclusive limit: with seconds 60, a round with a completionTime of 60 counts and one of
        /// 61 does not.
        /// </summary>
        protected override int Count(HOGameplayData data) { return data.completionTime <= seconds ? 1 : 0; }
    }

    public class ItemCollectionFindQuestTask : HOPlayQuestTask
    {
        public string name;
        public ItemCollectionFindQuestTask(int sceneIdx, string name, int target, HOGameplayManager m) : base(sceneIdx, target, m) { this.name = name; }
        /// <summary>
        /// Counts each dropped item equal to name ignoring case, e.g. drops "Vase", "vase" and
        /// "Cup" with name "VASE" add 2. A null drop list adds 0.
        /// </summary>
        protected override int Count(HOGameplayData data) { return data.itemDropped == null ? 0 : data.itemDropped.Count(i => string.Equals(i, name, StringComparison.OrdinalIgnoreCase)); }
    }

    /// <summary>Rounds played in different scenes; the scenes are kept as its saved progress.</summary>
    public class JumbleSaleAtDifferentScenesQuestTask : HOPlayQuestTask, ICompositeProgressSetForQuestTask
    {
        /// <summary>
        /// Scenes already counted; progress equals its length, since each new scene adds exactly 1.
        /// </summary>
        readonly List<int> scenes = new List<int>();
        public JumbleSaleAtDifferentScenesQuestTask(int target, HOGameplayManager m) : base(-1, target, m) { }

        protected override int Count(HOGameplayData data)
        {
            // A repeated scene adds 0, so three rounds at scenes 2, 2 and 5 give progress 2.
            if (scenes.Contains(data.sceneIdx)) return 0;
            scenes.Add(data.sceneIdx);
            return 1;
        }

        /// <summary>
        /// Replaces the scene list with the saved array and sets progress to its length, so saved
        /// and live progress stay in step; the array is taken as is.
        /// </summary>
        public void SetCompositeProgress(JSONNode progress)
        {
            scenes.Clear();
            foreach (JSONNode scene in progress.AsArray) scenes.Add(scene.AsInt);
            SetProgress(scenes.Count);
        }

        /// <summary>
        /// Writes the scene indices as a JSON array, the form SetCompositeProgress reads back.
        /// </summary>
        public JSONNode GetCompositeProgress()
        {
            JSONArray array = new JSONArray();
            scenes.ForEach(s => array.Add(s));
            return array;
        }
    }

    /// <summary>The mastery stars held at one scene, or over all scenes.</summary>
    public class MasteryStarCountQuestTask : CounterAbstractQuestTask
    {
        readonly int sceneIdx;
        readonly HOGameplayManager hoGameplayManager;

        public MasteryStarCountQuestTask(int sceneIdx, int target, HOGameplayManager m) : base(target)
        {
            this.sceneIdx = sceneIdx;
            hoGameplayManager = m;
        }

        /// <summary>
        /// Scene -1 makes the handler sum stars over all scenes.
        /// </summary>
        public MasteryStarCountQuestTask(int target, HOGameplayManager m) : this(-1, target, m) { }

        public override void Start()
        {
            hoGameplayManager.MasteryStarAchieved += StarAchieved;
            // Runs the handler once so progress reflects stars earned before the task started; the
            // handler ignores these arguments.
            StarAchieved(null, sceneIdx, 0, 0);
        }

        public override void Stop() { hoGameplayManager.MasteryStarAchieved -= StarAchieved; }

        /// <summary>
        /// Ignores the event arguments and overwrites progress from saved data, e.g.
        /// sceneCurrentStars of 3, 1 and 2 give 6 for scene -1 and 1 for scene 1.
        /// </summary>
        void StarAchieved(object sender, int scene, int count, int prev)
        {
            List<int> stars = SaveManager.playerData.sceneCurrentStars;
            SetProgress(sceneIdx < 0 ? stars.Sum() : stars[sceneIdx]);
        }
    }

    public class ObserveModeQuestTask : ActionQuestTask
    {
        /// <summary>
        /// The lambdas give ActionQuestTask a way to attach and detach its own handler on
        /// ObserverUsed, with a target of 1.
        /// </summary>
        public ObserveModeQuestTask(DecorManager m) : base(1, h => m.ObserverUsed += h, h => m.ObserverUsed -= h) { }
    }

    public class AchievementViewQuestTask : ActionQuestTask
    {
        public AchievementViewQuestTask(DecorManager m) : base(1, h => m.AchievementViewed += h, h => m.AchievementViewed -= h) { }
    }

    /// <summary>Nothing in the game zooms, so nothing moves it.</summary>
    public class ZoomQuestTask : CounterAbstractQuestTask
    {
        public ZoomQuestTask(DecorManager m) : base(1) { }
    }

    /// <summary>
    /// Same attach and detach pattern as ObserveModeQuestTask, here on DecorSetOwned with a
    /// caller-given target.
    /// </summary>
    public class DecorSetOwnQuestTask : ActionQuestTask
    {
        public DecorSetOwnQuestTask(int target, DecorManager m) : base(target, h => m.DecorSetOwned += h, h => m.DecorSetOwned -= h) { }
    }

    /// <summary>Decors bought in one category (any category when below 0).</summary>
    public class DecorOwnCountQuestTask : CounterAbstractQuestTask
    {
        readonly int category;
        readonly DecorManager decorManager;

        public DecorOwnCountQuestTask(int category, int target, DecorManager m) : base(target)
        {
            this.category = category;
            decorManager = m;
        }

        public DecorOwnCountQuestTask(int target, DecorManager m) : this(-1, target, m) { }
        public override void Start() { decorManager.DecorBought += Bought; }
        public override void Stop() { decorManager.DecorBought -= Bought; }
        /// <summary>
        /// Each matching purchase adds 1; with category 2, purchases in categories 2, 3 and 2 add
        /// 2.
        /// </summary>
        void Bought(int cat) { if (category < 0 || cat == category) AddOne(); }
    }

    public class ChangeDecorQuestTask : CounterAbstractQuestTask
    {
        readonly int category;
        readonly DecorManager decorManager;

        public ChangeDecorQuestTask(int category, DecorManager m) : base(1)
        {
            this.category = category;
            decorManager = m;
        }

        public override void Start() { decorManager.DecorChanged += Changed; }
        public override void Stop() { decorManager.DecorChanged -= Changed; }
        /// <summary>
        /// A category below 0 accepts changes in any category; one matching change completes the
        /// target of 1.
        /// </summary>
        void Changed(int cat) { if (category < 0 || cat == category) AddOne(); }
    }

    /// <summary>Amulets of one shop type used, only those named when a name is given.</summary>
    public abstract class AmuletUseQuestTask : CounterAbstractQuestTask
    {
        readonly string type;
        readonly string name;
        readonly AmuletsManager amuletsManager;

        protected AmuletUseQuestTask(string type, string name, int count, AmuletsManager m) : base(count)
        {
            this.type = type;
            this.name = name;
            amuletsManager = m;
        }

        public override void Start() { amuletsManager.AmuletUsed += Used; }
        public override void Stop() { amuletsManager.AmuletUsed -= Used; }

        void Used(AmuletID id, int count)
        {
            // A given name is normalised by RemoveSpacesAndAposthropes and by dropping
            // underscores, then compared with the AmuletID's text ignoring case. A null or empty
            // name accepts any amulet of the type.
            string key = string.IsNullOrEmpty(name) ? null : name.RemoveSpacesAndAposthropes().Replace("_", "");
            // The type comes from the BoosterData row named by the AmuletID, so its _Type must
            // equal the string the subclass passed, such as "helper" or "booster".
            if (Google2u.BoosterData.Instance.GetRow(id.ToString())._Type == type && (key == null || string.Equals(key, id.ToString(), StringComparison.OrdinalIgnoreCase)))
            {
                // Adds the used count from the event, so using 3 at once adds 3.
                AddProgress(count);
            }
        }
    }

    public class HintUseQuestTask : AmuletUseQuestTask
    {
        public HintUseQuestTask(string hint, int count, AmuletsManager m) : base("helper", hint, count, m) { }
    }

    public class BoosterUseQuestTask : AmuletUseQuestTask
    {
        /// <summary>
        /// With no name, any booster counts.
        /// </summary>
        public BoosterUseQuestTask(int target, AmuletsManager m) : base("booster", null, target, m) { }
        public BoosterUseQuestTask(string name, int count, AmuletsManager m) : base("booster", name, count, m) { }
    }

    public class BoosterRefillEnergyQuestTask : AmuletUseQuestTask
    {
        /// <summary>
        /// Counts any amulet whose row type is "consumable".
        /// </summary>
        public BoosterRefillEnergyQuestTask(int target, AmuletsManager m) : base("consumable", null, target, m) { }
    }

    public class StorageOpenedQuestTask : ActionQuestTask
    {
        public StorageOpenedQuestTask(StorageManager m) : base(1, h => m.StorageOpened += h, h => m.StorageOpened -= h) { }
    }

    public class StorageExpandedQuestTask : CounterAbstractQuestTask
    {
        readonly StorageManager storageManager;
        public StorageExpandedQuestTask(StorageManager m) : base(1) { storageManager = m; }
        public override void Start() { storageManager.StorageExpanded += Expanded; }
        public override void Stop() { storageManager.StorageExpanded -= Expanded; }
        /// <summary>
        /// Any expansion completes the task; the new capacity is not checked.
        /// </summary>
        void Expanded(object sender, int newCapacity) { AddOne(); }
    }

    /// <summary>Items (of the item collections) that come into the storage.</summary>
    public class ItemCollectorQuestTask : CounterAbstractQuestTask
    {
        readonly StorageManager storageManager;
        public ItemCollectorQuestTask(int target, StorageManager m) : base(target) { storageManager = m; }
        public override void Start() { storageManager.StorageItemCountChanged += Changed; }
        public override void Stop() { storageManager.StorageItemCountChanged -= Changed; }
        /// <summary>
        /// Only WishlistItem changes add, by the event's count; other storage item types are
        /// ignored.
        /// </summary>
        void Changed(object sender, StorageItemType type, string name, int count, int result) { if (type == StorageItemType.WishlistItem) AddProgress(count); }
    }

    /// <summary>How many of an item or item collection the player holds.</summary>
    public class ItemCollectionOwnQuestTask : CounterAbstractQuestTask
    {
        public string name;
        readonly StorageManager storageManager;
        readonly HOGameplayManager hoGameplayManager;

        public ItemCollectionOwnQuestTask(string name, int count, StorageManager storageManager, HOGameplayManager hoGameplayManager) : base(count)
        {
            this.name = name;
            this.storageManager = storageManager;
            this.hoGameplayManager = hoGameplayManager;
        }

        public override void Start()
        {
            storageManager.StorageItemCountChanged += Changed;
            // A made-up event carrying the task's own name passes the name check, so progress is
            // set from current holdings at once.
            Changed(null, StorageItemType.WishlistItem, name, 0, 0);
        }

        public override void Stop() { storageManager.StorageItemCountChanged -= Changed; }

        void Changed(object sender, StorageItemType type, string itemName, int count, int result)
        {
            if (string.Equals(itemName, name, StringComparison.OrdinalIgnoreCase))
            {
                // Progress comes from GetRegularOwned for the first entry that ParseRegular yields
                // from name, cast to int; the event's count and result are ignored.
                SetProgress((int)Utilities.GetRegularOwned(Utilities.ParseRegular(name)[0]));
            }
        }
    }

    public class ItemCollectionCraftQuestTask : CounterAbstractQuestTask
    {
        readonly string name;
        readonly ItemCollectionManager itemCollectionManager;

        public ItemCollectionCraftQuestTask(string name, int count, ItemCollectionManager m) : base(count)
        {
            this.name = name;
            itemCollectionManager = m;
        }

        public override void Start() { itemCollectionManager.ItemCrafted += Crafted; }
        public override void Stop() { itemCollectionManager.ItemCrafted -= Crafted; }
        /// <summary>
        /// The literal "any", matched exactly and case-sensitively, accepts every crafted item;
        /// other names match ignoring case.
        /// </summary>
        void Crafted(string crafted) { if (name == "any" || string.Equals(crafted, name, StringComparison.OrdinalIgnoreCase)) AddOne(); }
    }

    public class GroupedItemCollectionFindQuestTask : GroupedQuestTask { }
    public class GroupedItemCollectionOwnQuestTask : GroupedQuestTask { }

    public class GroupedItemCollectionCraftQuestTask : GroupedQuestTask
    {
        public GroupedItemCollectionCraftQuestTask(int target) : base(target) { }
    }

    /// <summary>Completions of the daily quest with this number.</summary>
    public class QuestNoCompletionQuestTask : CounterAbstractQuestTask
    {
        readonly int questNo;
        readonly DailyQuestManager dailyQuestManager;

        /// <summary>
        /// Parameter order: target comes before questNo.
        /// </summary>
        public QuestNoCompletionQuestTask(int target, int questNo, DailyQuestManager m) : base(target)
        {
            this.questNo = questNo;
            dailyQuestManager = m;
        }

        public override void Start() { dailyQuestManager.QuestCompleted += Completed; }
        public override void Stop() { dailyQuestManager.QuestCompleted -= Completed; }
        /// <summary>
        /// Each completion of questNo adds 1, so a target of 3 needs three completions of that
        /// quest.
        /// </summary>
        void Completed(int no) { if (no == questNo) AddOne(); }
    }

    public class AnyQuestCompletionQuestTask : CounterAbstractQuestTask
    {
        readonly DailyQuestManager dailyQuestManager;
        public AnyQuestCompletionQuestTask(DailyQuestManager m) : base(1) { dailyQuestManager = m; }
        public override void Start() { dailyQuestManager.QuestCompleted += Completed; }
        public override void Stop() { dailyQuestManager.QuestCompleted -= Completed; }
        /// <summary>
        /// Any completed quest number completes the target of 1.
        /// </summary>
        void Completed(int no) { AddOne(); }
    }

    public class TreasureChestOpenedQuestTask : CounterAbstractQuestTask
    {
        readonly ChestManager chestManager;
        public TreasureChestOpenedQuestTask(int target, ChestManager m) : base(target) { chestManager = m; }
        /// <summary>
        /// AddProgress is subscribed directly, so the number passed by ChestsAdded is added as is;
        /// Stop removes the same method group.
        /// </summary>
        public override void Start() { chestManager.ChestsAdded += AddProgress; }
        public override void Stop() { chestManager.ChestsAdded -= AddProgress; }
    }

    public class TradeCountQuestTask : CounterAbstractQuestTask
    {
        readonly TradeManager tradeManager;
        public TradeCountQuestTask(int target, TradeManager m) : base(target) { tradeManager = m; }
        public override void Start() { tradeManager.TradePerformed += Traded; }
        public override void Stop() { tradeManager.TradePerformed -= Traded; }
        /// <summary>
        /// Each trade adds 1, whatever the rewards list holds.
        /// </summary>
        void Traded(List<RegularData> rewards) { AddOne(); }
    }

    public class LevelUpQuestTask : CounterAbstractQuestTask
    {
        readonly ExpManager expManager;
        public LevelUpQuestTask(ExpManager m) : base(1) { expManager = m; }
        public override void Start() { expManager.LevelReached += LevelReached; }
        public override void Stop() { expManager.LevelReached -= LevelReached; }
        /// <summary>
        /// Every LevelReached event counts, whatever the level.
        /// </summary>
        void LevelReached(int level) { AddOne(); }
    }

    /// <summary>Coins gained while it runs.</summary>
    public class EarnMoneyQuestTask : CounterAbstractQuestTask
    {
        readonly CoinsManager coinsManager;
        /// <summary>
        /// Coin total at the last reading, taken in Start and refreshed on every update.
        /// </summary>
        double coins;

        public EarnMoneyQuestTask(int target, CoinsManager m) : base(target) { coinsManager = m; }

        public override void Start()
        {
            // Taking the baseline here means coins held before the task started never count.
            coins = coinsManager.GetValue();
            coinsManager.OnValueUpdated += Updated;
        }

        public override void Stop() { coinsManager.OnValueUpdated -= Updated; }

        void Updated()
        {
            double now = coinsManager.GetValue();
            // Adds only the change since the last reading, truncated to int: from 100 to 250.7
            // adds 150, and the next reading is measured from 250.7.
            AddProgress((int)(now - coins));
            coins = now;
        }
    }

    public class AchievementStarCountQuestTask : CounterAbstractQuestTask
    {
        readonly AchievementsManager achievementsManager;
        public AchievementStarCountQuestTask(int target, AchievementsManager m) : base(target) { achievementsManager = m; }
        public override void Start() { achievementsManager.StarReached += Reached; }
        public override void Stop() { achievementsManager.StarReached -= Reached; }
        /// <summary>
        /// Each star reached on any achievement adds 1; it is virtual so subclasses can filter.
        /// </summary>
        protected virtual void Reached(AchievementID id, int star) { AddOne(); }
    }

    /// <summary>Achievements unlocked, that is, given their first star.</summary>
    public class AchievementUnlockedCountQuestTask : AchievementStarCountQuestTask
    {
        public AchievementUnlockedCountQuestTask(int target, AchievementsManager m) : base(target, m) { }
        /// <summary>
        /// Only the first star of an achievement counts, so reaching stars 1, 2 and 3 adds just 1.
        /// </summary>
        protected override void Reached(AchievementID id, int star) { if (star == 1) AddOne(); }
    }

    public class VipCheckoutQuestTask : ActionQuestTask
    {
        public VipCheckoutQuestTask(VipRewardManager m) : base(1, h => m.OnWindowShown += h, h => m.OnWindowShown -= h) { }
    }

    /// <summary>Influence gained while it runs.</summary>
    public class InfluenceCountQuestTask : CounterAbstractQuestTask
    {
        readonly InfluenceManager influenceManager;
        public InfluenceCountQuestTask(int target, InfluenceManager m) : base(target) { influenceManager = m; }
        public override void Start() { influenceManager.ValueChanged += Changed; }
        public override void Stop() { influenceManager.ValueChanged -= Changed; }
        /// <summary>
        /// Adds the change the event reports, e.g. going from 40 to 55 adds 15.
        /// </summary>
        void Changed(object sender, int value, int prevValue) { AddProgress(value - prevValue); }
    }

    public class ScreenshotTakenQuestTask : ActionQuestTask
    {
        public ScreenshotTakenQuestTask(ScreenshotManager m) : base(1, h => m.ScreenshotTaken += h, h => m.ScreenshotTaken -= h) { }
    }

    public class FacebookConnectQuestTask : CounterAbstractQuestTask
    {
        readonly FacebookManager facebookManager;
        public FacebookConnectQuestTask(FacebookManager m) : base(1) { facebookManager = m; }

        public override void Start()
        {
            facebookManager.LoggedIn += LoggedIn;
            // A player already logged in when Start runs completes the task at once, without any
            // event.
            if (facebookManager.IsLoggedIn) AddOne();
        }

        public override void Stop() { facebookManager.LoggedIn -= LoggedIn; }
        void LoggedIn(string userId) { AddOne(); }
    }

    /// <summary>Posts of one kind to Facebook ("ho_play", "level", "achievement", "screenshot").</summary>
    public abstract class FacebookShareQuestTask : CounterAbstractQuestTask
    {
        readonly string kind;
        readonly FacebookManager facebookManager;

        protected FacebookShareQuestTask(string kind, FacebookManager m) : base(1)
        {
            this.kind = kind;
            facebookManager = m;
        }

        public override void Start() { facebookManager.Shared += Shared; }
        public override void Stop() { facebookManager.Shared -= Shared; }
        /// <summary>
        /// Exact, case-sensitive match on the kind string.
        /// </summary>
        void Shared(string sharedKind) { if (sharedKind == kind) AddOne(); }
    }

    public class ShareHOPlayQuestTask : FacebookShareQuestTask { public ShareHOPlayQuestTask(FacebookManager m) : base("ho_play", m) { } }
    public class ShareLevelQuestTask : FacebookShareQuestTask { public ShareLevelQuestTask(FacebookManager m) : base("level", m) { } }
    public class ShareAchievementQuestTask : FacebookShareQuestTask { public ShareAchievementQuestTask(FacebookManager m) : base("achievement", m) { } }
    public class ScreenshotSharedQuestTask : FacebookShareQuestTask { public ScreenshotSharedQuestTask(FacebookManager m) : base("screenshot", m) { } }

    /// <summary>Nothing in the game invites friends, so nothing moves it.</summary>
    public class FacebookInviteQuestTask : CounterAbstractQuestTask
    {
        public FacebookInviteQuestTask(int target, FacebookManager m) : base(target) { }
    }

    /// <summary>Days in a row the game was started on; the count and the last day are its saved progress.</summary>
    public class LoginToGameCountQuestTask : CounterAbstractQuestTask, ICompositeProgressSetForQuestTask
    {
        /// <summary>
        /// Day of the most recent counted start. It stays DateTime.MinValue until restored, so the
        /// first Start begins a streak of 1.
        /// </summary>
        DateTime lastDay;
        public LoginToGameCountQuestTask(int target) : base(target) { }

        public override void Start()
        {
            // Uses the local date. On the same day Start returns at once, on the day after lastDay
            // the streak grows, and after any longer gap it restarts; e.g. progress 3 with lastDay
            // yesterday becomes 4.
            DateTime today = DateTime.Now.Date;
            if (lastDay == today) return;
            SetProgress(lastDay == today.AddDays(-1) ? GetProgress() + 1 : 1);
            lastDay = today;
        }

        public void SetCompositeProgress(JSONNode progress)
        {
            SetProgress(progress["count"].AsInt);
            // A missing day leaves lastDay at DateTime.MinValue, so the streak restarts at the
            // next Start. This must run before Start for a saved streak to continue.
            lastDay = progress["day"] == null ? DateTime.MinValue : DateTime.Parse(progress["day"], System.Globalization.CultureInfo.InvariantCulture);
        }

        public JSONNode GetCompositeProgress()
        {
            JSONObject node = new JSONObject();
            node["count"] = GetProgress();
            // Written as yyyy-MM-dd, the form the parse above reads back.
            node["day"] = lastDay.ToString("yyyy-MM-dd");
            return node;
        }
    }

    /// <summary>Hands over items: its button takes them from the player when all are there.</summary>
    public class ContributeQuestTask : CounterAbstractQuestTask, IQuestTaskWithAction
    {
        readonly List<RegularData> items;
        /// <summary>
        /// Target 1: a single contribution finishes the task.
        /// </summary>
        public ContributeQuestTask(List<RegularData> items) : base(1) { this.items = items; }
        public List<RegularData> GetItems() { return items; }
        public string GetActionLabel() { return "Contribute"; }

        public Action GetAction()
        {
            return () =>
            {
                // Once contributed, the button does nothing, so items are never taken twice.
                if (GetProgress() > 0) return;
                // When the player lacks the items, a localised message is shown and nothing is
                // taken.
                if (!items.HasRegular())
                {
                    Singleton<Core>.Instance.windowManager.ShowInfo(Lean.Localization.LeanLocalization.GetTranslationText("not_enough_items"));
                    return;
                }
                // Items are removed before progress is added, so the task completes only after
                // they are taken.
                Utilities.SubtractRegular(items);
                AddOne();
            };
        }
    }
}
