/*
 * Loads the main quests from a text asset, restores each one's state and task progress from the
 * save, and hooks their events so that every change is saved again. A second pass starts the tasks
 * of active quests and reaches the quests chained from claimed ones, and then the initial quests
 * are reached. Reaching a locked quest starts its requirements, which activate it once they all
 * pass. Claiming a quest later reaches its chain the same way. Everything is wired in LoadQuests,
 * which must run once before the quests are used.
 */
using System.Collections.Generic;
using System.Linq;
using Elvevan.HM4;
using Elvevan.HM4.QuestSystem;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// The main quests: read from Resources/Quests/MainQuests, started from the initial ones, and followed along their
/// chains as quests are claimed. States and task progress are kept in the save.
/// </summary>
public class QuestManager
{
    /// <summary>
    /// Raised after the quest has been saved, with the state it had before the change.
    /// </summary>
    public event Quest.StateChangedHandler QuestStateChanged;
    public Dictionary<int, Quest> RegisteredQuestList = new Dictionary<int, Quest>();
    /// <summary>
    /// Holds each reached number once, in ascending order. Add returning false is what stops Unlock
    /// from wiring a quest twice.
    /// </summary>
    readonly SortedSet<int> unlocked = new SortedSet<int>();

    /// <summary>The quests reached so far (the initial ones and those chained from claimed ones) and not yet claimed.</summary>
    public IEnumerable<int> unlockedQuestNumbers { get { return unlocked.Where(no => RegisteredQuestList[no].questState != Quest.QuestState.CLAIMED).ToList(); } }

    /// <summary>
    /// A number that is not registered counts as not active, and the same holds for IsLocked.
    /// </summary>
    public bool IsActive(int no)
    {
        Quest quest;
        return RegisteredQuestList.TryGetValue(no, out quest) && Quest.IsStateActive(quest.questState);
    }

    public bool IsLocked(int no)
    {
        Quest quest;
        return RegisteredQuestList.TryGetValue(no, out quest) && quest.questState == Quest.QuestState.LOCKED;
    }

    /// <summary>Builds the quests (after the managers their tasks use) and starts them where the save left them.</summary>
    public void LoadQuests()
    {
        PlayerData data = SaveManager.playerData;
        MainQuestReader reader = new MainQuestReader();
        reader.questList = MainQuestReader.GenerateQuestListFromText(Resources.Load<TextAsset>("Quests/MainQuests").text);
        foreach (int no in reader.GetQuestNumbers())
        {
            Quest quest = reader.GetQuest(no);
            RegisteredQuestList[no] = quest;
            Quest.QuestState state;
            // A saved state replaces the one the reader built. Without a saved entry, the reader's
            // state stays.
            if (data.questStates.TryGetValue(no, out state)) quest.questState = state;
            string progress;
            if (data.questProgress.TryGetValue(no, out progress))
            {
                JSONNode node = JSON.Parse(progress);
                // The saved progress is a JSON array with one entry per task, in task order.
                for (int i = 0; i < quest.tasks.Count; i++) SetProgress(quest.tasks[i], node[i]);
            }
            // Handlers are added only after the restore, so restoring state and progress never
            // triggers a save.
            foreach (IQuestTask task in quest.tasks) task.ProgressChanged += (t, prev) => Save(quest);
            quest.StateChanged += StateChangedHandler;
        }
        // Runs only after every quest is registered, so a chain can name a quest that is read
        // later.
        foreach (Quest quest in RegisteredQuestList.Values.ToList())
        {
            if (Quest.IsStateActive(quest.questState)) quest.StartTasks();
            else if (quest.questState == Quest.QuestState.CLAIMED) quest.chainToQuests.ForEach(Unlock);
        }
        // The initial quests are reached last. Those already reached through a chain are skipped
        // by the set.
        reader.GetInitialQuestNumbers().ForEach(Unlock);
    }

    /// <summary>Reaches a quest: a locked one starts as soon as its requirements pass.</summary>
    void Unlock(int no)
    {
        Quest quest;
        // An unknown number is ignored. A quest that is not locked is recorded as reached but gets
        // no requirement handlers.
        if (!RegisteredQuestList.TryGetValue(no, out quest) || !unlocked.Add(no) || quest.questState != Quest.QuestState.LOCKED) return;
        foreach (IQuestRequirement requirement in quest.requirements)
        {
            // Any requirement passing triggers a check of all of them, and TryActivate decides.
            requirement.RequirementPassed += r => TryActivate(quest);
            requirement.Start();
        }
        // Catches requirements that already pass, which would never raise the event.
        TryActivate(quest);
    }

    void TryActivate(Quest quest)
    {
        // Several requirements can pass one after another. Checking that the quest is still locked
        // keeps it from being activated twice.
        if (quest.questState != Quest.QuestState.LOCKED || !quest.IsRequirementPassed()) return;
        quest.requirements.ForEach(r => r.Stop());
        quest.Activate();
    }

    /// <summary>
    /// Saves first, then notifies listeners, then reaches the chained quests, so listeners always
    /// see the stored state.
    /// </summary>
    void StateChangedHandler(Quest quest, Quest.QuestState prevState)
    {
        Save(quest);
        if (QuestStateChanged != null) QuestStateChanged(quest, prevState);
        if (quest.questState == Quest.QuestState.CLAIMED) quest.chainToQuests.ForEach(Unlock);
    }

    /// <summary>
    /// Called on every state or progress change. It writes both maps and saves the whole game each
    /// time.
    /// </summary>
    void Save(Quest quest)
    {
        SaveManager.playerData.questStates[quest.no] = quest.questState;
        JSONArray progress = new JSONArray();
        quest.tasks.ForEach(t => progress.Add(GetProgress(t)));
        SaveManager.playerData.questProgress[quest.no] = progress.ToString();
        SaveManager.SaveGame();
    }

    /// <summary>
    /// A composite task gives its own value. A grouped task gives an array of its children's
    /// progress, built recursively. Any other task gives its plain progress, so a quest with a
    /// grouped task holding 3 and 1 and a plain task at 5 saves [[3,1],5].
    /// </summary>
    static JSONNode GetProgress(IQuestTask task)
    {
        if (task is ICompositeProgressSetForQuestTask) return ((ICompositeProgressSetForQuestTask)task).GetCompositeProgress();
        JSONArray children = new JSONArray();
        if (!(task is IGroupedQuestTask)) return task.GetProgress();
        ((IGroupedQuestTask)task).GetTasks().ForEach(t => children.Add(GetProgress(t)));
        return children;
    }

    /// <summary>
    /// Reads back what GetProgress wrote. A missing value is skipped. A plain task reads an int,
    /// and a grouped task gets each child's entry by position. A task of any other type is left
    /// unchanged.
    /// </summary>
    static void SetProgress(IQuestTask task, JSONNode progress)
    {
        if (progress == null) return;
        if (task is ICompositeProgressSetForQuestTask) ((ICompositeProgressSetForQuestTask)task).SetCompositeProgress(progress);
        else if (task is IProgressSetForQuestTask) ((IProgressSetForQuestTask)task).SetProgress(progress.AsInt);
        else if (task is IGroupedQuestTask)
        {
            List<IQuestTask> children = ((IGroupedQuestTask)task).GetTasks();
            for (int i = 0; i < children.Count; i++) SetProgress(children[i], progress[i]);
        }
    }
}
