/*
 * Quest tasks that count. The base class keeps an integer progress and raises ProgressChanged with
 * the old value whenever it changes. ActionQuestTask adds one per event through bind and unbind
 * delegates. MessageBusQuestTask adds what Count makes of each message on its key. Both only
 * listen between Start and Stop. GroupedQuestTask counts its completed sub-tasks and re-raises its
 * own event whenever any of them changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elvevan.HM4.QuestSystem;

namespace Elvevan.HM4
{
    /// <summary>
    /// A task that counts up to a target; subclasses listen for what they count between Start and Stop.
    /// </summary>
    public abstract class CounterAbstractQuestTask : IQuestTask, IProgressSetForQuestTask
    {
        public event ProgressChangedHandler ProgressChanged;
        public string description;
        protected int target;
        int progress;

        protected CounterAbstractQuestTask(int target)
        {
            this.target = target;
        }

        public virtual void Start() { }
        public virtual void Stop() { }

        public int GetProgress() { return progress; }

        public void SetProgress(int progress)
        {
            int prev = this.progress;
            this.progress = progress;
            // Listeners are told only of real changes; setting the same value raises nothing.
            if (prev != progress && ProgressChanged != null) ProgressChanged(this, prev);
        }

        protected void AddProgress(int amount)
        {
            // Zero or negative amounts are ignored, so counting never lowers progress; only
            // SetProgress can.
            if (amount > 0) SetProgress(progress + amount);
        }

        protected void AddOne() { AddProgress(1); }

        public string GetDescription() { return description; }
        /// <summary>
        /// The display is clamped: progress 7 with target 5 shows "5/5".
        /// </summary>
        public virtual string GetProgressString() { return Math.Min(progress, target) + "/" + target; }
        /// <summary>
        /// A target of 0 or less counts as done; the ratio is not clamped, so 7 of 5 gives 1.4.
        /// </summary>
        public float GetProgressRatio() { return target <= 0 ? 1f : (float)progress / target; }
        /// <summary>
        /// Judges the value passed in, not the stored progress.
        /// </summary>
        public bool IsComplete(int progress) { return progress >= target; }
        public virtual bool ShouldRetainInComplete() { return false; }
    }

    /// <summary>Counts each time a manager's event (with no arguments) is raised, bound by the subclass's lambdas.</summary>
    public abstract class ActionQuestTask : CounterAbstractQuestTask
    {
        readonly Action<Action> bind;
        readonly Action<Action> unbind;

        protected ActionQuestTask(int target, Action<Action> bind, Action<Action> unbind) : base(target)
        {
            this.bind = bind;
            this.unbind = unbind;
        }

        /// <summary>
        /// Both calls use the method group AddOne of the same instance, and such delegates compare
        /// equal, so unbind removes what bind added.
        /// </summary>
        public override void Start() { bind(AddOne); }
        public override void Stop() { unbind(AddOne); }
    }

    /// <summary>Counts what the messages of one message-bus key report.</summary>
    public abstract class MessageBusQuestTask : CounterAbstractQuestTask
    {
        protected readonly MessageBus messageBus;
        protected readonly string key;

        protected MessageBusQuestTask(int target, string key, MessageBus messageBus) : base(target)
        {
            this.key = key;
            this.messageBus = messageBus;
        }

        /// <summary>
        /// The same Handler method group is registered and unregistered, so Stop detaches exactly
        /// what Start attached.
        /// </summary>
        public override void Start() { messageBus.Register(key, Handler); }
        public override void Stop() { messageBus.Unregister(key, Handler); }
        void Handler(object[] args) { AddProgress(Count(args)); }

        /// <summary>How much one message adds (one by default).</summary>
        protected virtual int Count(object[] args) { return 1; }
    }

    /// <summary>A task made of sub-tasks, complete when target of them are (all, when target is 0).</summary>
    public abstract class GroupedQuestTask : IQuestTask, IGroupedQuestTask
    {
        public event ProgressChangedHandler ProgressChanged;
        public string description;
        readonly int target;
        readonly List<IQuestTask> tasks = new List<IQuestTask>();
        int progress;

        protected GroupedQuestTask(int target = 0)
        {
            this.target = target;
        }

        /// <summary>
        /// With target 0 every sub-task must finish: three tasks give a target of 3.
        /// </summary>
        int Target { get { return target > 0 ? target : tasks.Count; } }

        public void AddTask(IQuestTask task)
        {
            tasks.Add(task);
            // The handler recounts the completed children on every child change and passes its own
            // previous count, so it can fire even when the count stays the same.
            task.ProgressChanged += (t, childPrev) =>
            {
                int prev = progress;
                progress = GetProgress();
                if (ProgressChanged != null) ProgressChanged(this, prev);
            };
        }

        public List<IQuestTask> GetTasks() { return tasks; }
        public void Start() { tasks.ForEach(t => t.Start()); }
        public void Stop() { tasks.ForEach(t => t.Stop()); }
        /// <summary>
        /// Counted live on each call from the children's current state.
        /// </summary>
        public int GetProgress() { return tasks.Count(t => t.IsComplete(t.GetProgress())); }
        public string GetDescription() { return description; }
        public string GetProgressString() { return Math.Min(GetProgress(), Target) + "/" + Target; }
        public float GetProgressRatio() { return Target == 0 ? 1f : (float)GetProgress() / Target; }
        public bool IsComplete(int progress) { return progress >= Target; }
        public bool ShouldRetainInComplete() { return false; }
    }
}
