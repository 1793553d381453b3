/*
 * Defines quest requirements that each watch one game manager and report through RequirementPassed
 * once a threshold is met. Start subscribes a private handler to the manager's event and Stop
 * removes that same handler, so every Start must be paired with a Stop or the subscription stays
 * behind. Each event only triggers Check, which reads the current state again through
 * IsRequirementPassed and does not rely on the event's arguments. Start makes no check of its own,
 * so a requirement that already holds is first reported on the manager's next event.
 */
using System;
using System.Linq;

namespace Elvevan.HM4.QuestSystem
{
    /// <summary>A requirement that passes once a check holds, checked again whenever its manager reports a change.</summary>
    public abstract class CheckedQuestRequirement : IQuestRequirement
    {
        public event RequirementPassedHandler RequirementPassed;
        public abstract void Start();
        public abstract void Stop();
        public abstract bool IsRequirementPassed();

        /// <summary>
        /// Raises RequirementPassed on every call while the condition holds, not only the first, so
        /// a passed requirement reports again on each later event until Stop unsubscribes it. With
        /// no subscribers nothing is raised.
        /// </summary>
        protected void Check()
        {
            if (IsRequirementPassed() && RequirementPassed != null) RequirementPassed(this);
        }
    }

    public class QuestClaimedQuestRequirement : CheckedQuestRequirement
    {
        readonly int questNo;
        readonly QuestManager questManager;

        public QuestClaimedQuestRequirement(int questNo, QuestManager questManager)
        {
            this.questNo = questNo;
            this.questManager = questManager;
        }

        public override void Start() { questManager.QuestStateChanged += StateChanged; }
        public override void Stop() { questManager.QuestStateChanged -= StateChanged; }
        /// <summary>
        /// Only changes to the watched quest number trigger a check; the previous state passed by
        /// the event is ignored.
        /// </summary>
        void StateChanged(Quest quest, Quest.QuestState prev) { if (quest.no == questNo) Check(); }

        public override bool IsRequirementPassed()
        {
            Quest quest;
            // A quest number missing from RegisteredQuestList counts as not passed, and only the
            // CLAIMED state passes.
            return questManager.RegisteredQuestList.TryGetValue(questNo, out quest) && quest.questState == Quest.QuestState.CLAIMED;
        }
    }

    /// <summary>Passes once the player holds this many mastery stars over all scenes.</summary>
    public class MasteryStarCountQuestRequirement : CheckedQuestRequirement
    {
        readonly int stars;
        readonly HOGameplayManager hoGameplayManager;

        public MasteryStarCountQuestRequirement(int stars, HOGameplayManager hoGameplayManager)
        {
            this.stars = stars;
            this.hoGameplayManager = hoGameplayManager;
        }

        public override void Start() { hoGameplayManager.MasteryStarAchieved += StarAchieved; }
        public override void Stop() { hoGameplayManager.MasteryStarAchieved -= StarAchieved; }
        /// <summary>
        /// The scene and counts in the event are ignored and IsRequirementPassed sums again, e.g.
        /// stars 3, 2 and 0 give 5, which passes a requirement of 5.
        /// </summary>
        void StarAchieved(object sender, int sceneIdx, int count, int prev) { Check(); }
        public override bool IsRequirementPassed() { return SaveManager.playerData.sceneCurrentStars.Sum() >= stars; }
    }

    /// <summary>Passes once the player has played this many hidden-object rounds.</summary>
    public class GameLevelQuestRequirement : CheckedQuestRequirement
    {
        readonly int level;
        readonly HOGameplayManager hoGameplayManager;

        public GameLevelQuestRequirement(int level, HOGameplayManager hoGameplayManager)
        {
            this.level = level;
            this.hoGameplayManager = hoGameplayManager;
        }

        public override void Start() { hoGameplayManager.PlayResultAssigned += Played; }
        public override void Stop() { hoGameplayManager.PlayResultAssigned -= Played; }
        void Played(HOGameplayData data) { Check(); }
        /// <summary>
        /// Compares with &gt;=, so a played count equal to level already passes.
        /// </summary>
        public override bool IsRequirementPassed() { return hoGameplayManager.GetHOPlayedCount() >= level; }
    }

    public class LevelQuestRequirement : CheckedQuestRequirement
    {
        readonly int playerLevel;
        readonly ExpManager expManager;

        public LevelQuestRequirement(int playerLevel, ExpManager expManager)
        {
            this.playerLevel = playerLevel;
            this.expManager = expManager;
        }

        public override void Start() { expManager.LevelReached += LevelReached; }
        public override void Stop() { expManager.LevelReached -= LevelReached; }
        void LevelReached(int level) { Check(); }
        public override bool IsRequirementPassed() { return expManager.GetLevel() >= playerLevel; }
    }

    /// <summary>Passes once the player has spent this much in the store.</summary>
    public class InAppPurchaseQuestRequirement : CheckedQuestRequirement
    {
        readonly float spending;
        readonly VipRewardManager vipRewardManager;

        public InAppPurchaseQuestRequirement(float spending, VipRewardManager vipRewardManager)
        {
            this.spending = spending;
            this.vipRewardManager = vipRewardManager;
        }

        /// <summary>
        /// Check is subscribed directly, so any spending report triggers a fresh comparison of
        /// totalSpending with the threshold, e.g. a total of 9.99 passes a threshold of 9.99.
        /// </summary>
        public override void Start() { vipRewardManager.OnSpendingAdded += Check; }
        public override void Stop() { vipRewardManager.OnSpendingAdded -= Check; }
        public override bool IsRequirementPassed() { return SaveManager.playerData.totalSpending >= spending; }
    }
}
