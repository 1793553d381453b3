/*
 * The contracts the quest system builds on: requirements, tasks, rewards and optional task extras,
 * each with the events they raise. Quest moves through its states in one order. Activate starts
 * the tasks. Each progress change checks whether every task is done, and if so Complete stops them
 * and detaches. SetAsRead marks the current stage read. ClaimRewards grants the rewards once.
 * RegularDataQuestReward grants one item parsed from a text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;

namespace Elvevan.HM4.QuestSystem
{
    public delegate void ProgressChangedHandler(IQuestTask task, int prevProgress);
    public delegate void RequirementPassedHandler(IQuestRequirement requirement);

    public interface IQuestProvider
    {
        List<int> GetQuestNumbers();
        List<int> GetInitialQuestNumbers();
        Quest GetQuest(int no);
    }

    public interface IQuestRequirement
    {
        event RequirementPassedHandler RequirementPassed;
        void Start();
        void Stop();
        bool IsRequirementPassed();
    }

    public interface IQuestTask
    {
        event ProgressChangedHandler ProgressChanged;
        string GetDescription();
        string GetProgressString();
        float GetProgressRatio();
        int GetProgress();
        bool IsComplete(int progress);
        bool ShouldRetainInComplete();
        void Start();
        void Stop();
    }

    public interface IQuestReward
    {
        void ClaimReward();
        string GetAmountString();
    }

    public interface IQuestTaskWithAction
    {
        string GetActionLabel();
        Action GetAction();
    }

    public interface IProgressSetForQuestTask
    {
        void SetProgress(int progress);
    }

    public interface ICompositeProgressSetForQuestTask
    {
        void SetCompositeProgress(JSONNode progress);
        JSONNode GetCompositeProgress();
    }

    public interface IGroupedQuestTask
    {
        List<IQuestTask> GetTasks();
    }

    /// <summary>
    /// A quest: locked until its requirements pass, then active while its tasks run, complete once every task is,
    /// and claimed when its rewards are taken. Opening it marks it read.
    /// </summary>
    public class Quest
    {
        /// <summary>
        /// The order of values matters: the checks below compare with &gt;=, so COMPLETE_READ and
        /// CLAIMED also count as complete, and CLAIMED also counts as read.
        /// </summary>
        public enum QuestState { LOCKED, ACTIVE, ACTIVE_READ, COMPLETE, COMPLETE_READ, CLAIMED }
        public delegate void StateChangedHandler(Quest quest, QuestState prevState);
        public event StateChangedHandler StateChanged;

        public int no;
        public string questName;
        public QuestState questState;
        public List<IQuestRequirement> requirements = new List<IQuestRequirement>();
        public List<IQuestTask> tasks = new List<IQuestTask>();
        public List<IQuestReward> rewards = new List<IQuestReward>();
        public List<int> chainToQuests = new List<int>();

        public Quest(int no, string questName)
        {
            this.no = no;
            this.questName = questName;
        }

        public static bool IsStateActive(QuestState state) { return state == QuestState.ACTIVE || state == QuestState.ACTIVE_READ; }
        public static bool IsStateComplete(QuestState state) { return state >= QuestState.COMPLETE; }
        public static bool IsStateRead(QuestState state) { return state == QuestState.ACTIVE_READ || state >= QuestState.COMPLETE_READ; }

        public void addRequirement(IQuestRequirement requirement) { requirements.Add(requirement); }
        public void addTask(IQuestTask task) { tasks.Add(task); }
        public void AddReward(IQuestReward reward) { rewards.Add(reward); }

        public bool IsRequirementPassed()
        {
            // A quest with no requirements always passes.
            return requirements.All(r => r.IsRequirementPassed());
        }

        public void Activate()
        {
            // The state is set before the tasks start, so an event raised while starting already
            // finds the quest active.
            SetState(QuestState.ACTIVE);
            StartTasks();
        }

        /// <summary>Runs the tasks of an active quest; it completes as soon as they all are.</summary>
        public void StartTasks()
        {
            foreach (IQuestTask task in tasks)
            {
                task.ProgressChanged += TaskProgressChanged;
                task.Start();
            }
            // Checks once right away, so tasks that already meet their targets, or an empty task
            // list, complete the quest without waiting for an event.
            TaskProgressChanged(null, 0);
        }

        void TaskProgressChanged(IQuestTask task, int prevProgress)
        {
            // Which task changed doesn't matter; every task is checked each time.
            if (IsStateActive(questState) && tasks.All(t => t.IsComplete(t.GetProgress()))) Complete();
        }

        public void Complete()
        {
            // Only an active quest completes, so a second call does nothing.
            if (!IsStateActive(questState)) return;
            foreach (IQuestTask task in tasks)
            {
                task.Stop();
                task.ProgressChanged -= TaskProgressChanged;
            }
            SetState(QuestState.COMPLETE);
        }

        public void SetAsRead()
        {
            // Locked and claimed quests are left as they are.
            if (questState == QuestState.ACTIVE) SetState(QuestState.ACTIVE_READ);
            else if (questState == QuestState.COMPLETE) SetState(QuestState.COMPLETE_READ);
        }

        /// <summary>Grants the rewards of a complete quest once; refused otherwise.</summary>
        public void ClaimRewards()
        {
            // CLAIMED passes the completeness check because of the enum order, so it is refused
            // separately to stop a second grant.
            if (!IsStateComplete(questState) || questState == QuestState.CLAIMED) return;
            foreach (IQuestReward reward in rewards) reward.ClaimReward();
            SetState(QuestState.CLAIMED);
        }

        void SetState(QuestState state)
        {
            QuestState prev = questState;
            questState = state;
            // Listeners get the previous state to tell which transition happened.
            if (StateChanged != null) StateChanged(this, prev);
        }
    }

    /// <summary>A reward given as regular text ("100 money", "1 cat_item bowl").</summary>
    public class RegularDataQuestReward : IQuestReward
    {
        readonly RegularData data;

        public RegularDataQuestReward(string regular)
        {
            // Only the first parsed entry is kept; any further entries in the text are ignored.
            data = Utilities.ParseRegular(regular, ParseRegularFormat.NormalWithAmount)[0];
        }

        public void ClaimReward() { new List<RegularData> { data }.AddRegular(true); }
        public string GetAmountString() { return Utilities.AddCommas(data.amount); }
        public string GetTexture() { return data.texture; }
        public RegularType GetRewardType() { return data.type; }
    }
}
