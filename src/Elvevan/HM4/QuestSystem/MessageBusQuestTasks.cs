/*
 * Concrete message-bus tasks. Each fixes its key and how much one message adds. The default Count
 * adds one per message. The others read fixed argument positions and cast them, so a message must
 * carry those arguments in that order and with those types. Filters return 0 for messages that
 * don't match, and AddProgress ignores 0.
 */
using System;

namespace Elvevan.HM4.QuestSystem
{
    public class DailyBonusClaimedQuestTask : MessageBusQuestTask
    {
        public DailyBonusClaimedQuestTask(MessageBus messageBus) : base(1, "DAILY_BONUS_CLAIMED", messageBus) { }
    }

    /// <summary>Ori logos found ("ORI_LOGO_FOUND" with the scene index) at one scene, any when below 0.</summary>
    public class OriLogoFoundQuestTask : MessageBusQuestTask
    {
        readonly int sceneIdx;
        public OriLogoFoundQuestTask(int sceneIdx, int target, MessageBus messageBus) : base(target, "ORI_LOGO_FOUND", messageBus) { this.sceneIdx = sceneIdx; }
        /// <summary>
        /// A negative sceneIdx counts logos found in any scene.
        /// </summary>
        protected override int Count(object[] args) { return sceneIdx < 0 || (int)args[0] == sceneIdx ? 1 : 0; }
    }

    public class CollectHoneyQuestTask : MessageBusQuestTask
    {
        public CollectHoneyQuestTask(int target, MessageBus messageBus) : base(target, "COLLECT_HONEY", messageBus) { }
        /// <summary>
        /// Adds the amount the message carries.
        /// </summary>
        protected override int Count(object[] args) { return (int)args[0]; }
    }

    /// <summary>Shop purchases ("SHOP_BUY" with the item's name and count), only of the named item when one is given.</summary>
    public class ShopBuyQuestTask : MessageBusQuestTask
    {
        readonly string name;
        public ShopBuyQuestTask(int target, MessageBus messageBus) : base(target, "SHOP_BUY", messageBus) { }
        public ShopBuyQuestTask(string name, int count, MessageBus messageBus) : this(count, messageBus) { this.name = name; }
        /// <summary>
        /// Without a name, every purchase counts. With ("bowl", 3), a message ("Bowl", 2) adds 2,
        /// because names compare ignoring case.
        /// </summary>
        protected override int Count(object[] args) { return name == null || string.Equals(name, (string)args[0], StringComparison.OrdinalIgnoreCase) ? (int)args[1] : 0; }
    }

    public class SolitairePlayQuestTask : MessageBusQuestTask
    {
        public SolitairePlayQuestTask(int target, MessageBus messageBus) : base(target, "SOLITAIRE_PLAY", messageBus) { }
    }

    public class SolitaireWinQuestTask : MessageBusQuestTask
    {
        public SolitaireWinQuestTask(int target, MessageBus messageBus) : base(target, "SOLITAIRE_WIN", messageBus) { }
    }

    /// <summary>Visits ("VISIT_PLAYER" with PlayFab id, Facebook id, is-friend): to one player, or any (or friends') visits.</summary>
    public class VisitPlayerQuestTask : MessageBusQuestTask
    {
        readonly string playfabId;
        readonly bool anyPlayer;
        public VisitPlayerQuestTask(string playfabId, MessageBus messageBus) : base(1, "VISIT_PLAYER", messageBus) { this.playfabId = playfabId; }
        public VisitPlayerQuestTask(bool anyPlayer, int target, MessageBus messageBus) : base(target, "VISIT_PLAYER", messageBus) { this.anyPlayer = anyPlayer; }

        protected override int Count(object[] args)
        {
            // Visiting one given player counts once, on an exact match of the first argument.
            if (playfabId != null) return (string)args[0] == playfabId ? 1 : 0;
            // With anyPlayer set, every visit counts; otherwise only those flagged as a friend's
            // in the third argument.
            return anyPlayer || (bool)args[2] ? 1 : 0;
        }
    }

    public class HarvestFlowerQuestTask : MessageBusQuestTask
    {
        public HarvestFlowerQuestTask(int target, MessageBus messageBus) : base(target, "HARVEST_FLOWER", messageBus) { }
        /// <summary>
        /// A message with no arguments counts as one.
        /// </summary>
        protected override int Count(object[] args) { return args.Length > 0 ? (int)args[0] : 1; }
    }

    /// <summary>Help given to friends ("SOCIAL_HELP" with its kind), only of one kind when given.</summary>
    public class SocialHelpQuestTask : MessageBusQuestTask
    {
        readonly string kind;
        public SocialHelpQuestTask(int target, MessageBus messageBus) : base(target, "SOCIAL_HELP", messageBus) { }
        public SocialHelpQuestTask(int target, string kind, MessageBus messageBus) : this(target, messageBus) { this.kind = kind; }
        /// <summary>
        /// Without a kind, every help counts.
        /// </summary>
        protected override int Count(object[] args) { return kind == null || (string)args[0] == kind ? 1 : 0; }
    }

    /// <summary>A button that does its action and sends its key; the task is done when the key comes.</summary>
    public class ClickedButtonQuestTask : MessageBusQuestTask, IQuestTaskWithAction
    {
        readonly Action onClick;
        readonly string buttonText;

        public ClickedButtonQuestTask(Action onClick, string buttonText, string key, MessageBus messageBus) : base(1, key, messageBus)
        {
            this.onClick = onClick;
            this.buttonText = buttonText;
        }

        public string GetActionLabel() { return buttonText; }
        /// <summary>
        /// A one-click task shows no progress text.
        /// </summary>
        public override string GetProgressString() { return string.Empty; }

        public Action GetAction()
        {
            // The action runs onClick, then sends the task's own key. While the task is started
            // this raises its progress to 1, which completes it.
            return () =>
            {
                onClick();
                messageBus.Send(key);
            };
        }
    }

    public class Match3CoinPlayQuestTask : MessageBusQuestTask
    {
        public Match3CoinPlayQuestTask(int target, MessageBus messageBus) : base(target, "MATCH3_COIN_PLAY", messageBus) { }
    }

    /// <summary>Coin sacks dropped in the match-3 coin mode, over all games.</summary>
    public class Match3CoinDroppedQuestTask : MessageBusQuestTask
    {
        public Match3CoinDroppedQuestTask(int target, MessageBus messageBus) : base(target, "MATCH3_TOTAL_COIN_DROPPED_ON_GAME_COMPLETE", messageBus) { }
        /// <summary>
        /// Adds every game's drop, so progress is the total.
        /// </summary>
        protected override int Count(object[] args) { return (int)args[0]; }
    }

    /// <summary>The most coin sacks dropped in one match-3 game.</summary>
    public class Match3CoinDroppedInOneGoQuestTask : MessageBusQuestTask
    {
        public Match3CoinDroppedInOneGoQuestTask(int target, MessageBus messageBus) : base(target, "MATCH3_TOTAL_COIN_DROPPED_ON_GAME_COMPLETE", messageBus) { }
        /// <summary>
        /// Adds only the excess over the best so far. From 4, a game dropping 7 adds 3, giving 7; a
        /// later game dropping 5 gives -2, which is ignored, so progress stays at the best single
        /// game.
        /// </summary>
        protected override int Count(object[] args) { return (int)args[0] - GetProgress(); }
    }

    public class OnetPlayQuestTask : MessageBusQuestTask
    {
        public OnetPlayQuestTask(int target, MessageBus messageBus) : base(target, "ONET_PLAY", messageBus) { }
    }

    public class HoneyTradeGemQuestTask : MessageBusQuestTask
    {
        public HoneyTradeGemQuestTask(int target, MessageBus messageBus) : base(target, "HONEY_TRADE_GEM", messageBus) { }
    }
}
