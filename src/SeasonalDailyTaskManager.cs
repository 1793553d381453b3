/*
 * Runs a season's set of daily tasks. It loads task, reward, tooltip and letter definitions from a
 * per-season JSON resource, restores each task's progress and state from saved player data, and
 * starts the unfinished tasks with a progress listener. Every progress change rewrites the saved
 * JSON and updates the completed set, and raises the overall completed or decompleted event when
 * the whole set changes. RunInitialSetup is the entry point and reruns on each seasonal day
 * change; definitions must be built before saved progress is applied, because restoring looks
 * tasks up by number. Claims grant rewards and are saved, and the class also spawns the season's
 * window, button and promo purchase button.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Google2u;
using Elvevan.HM4;
using Elvevan.HM4.QuestSystem;
using SimpleJSON;
using UnityEngine;
using Windows.AllScene;

public class SeasonalDailyTaskManager
{
    /// <summary>
    /// States are saved as ints in player data, so the numeric values must stay fixed. LOCKED is
    /// returned only for numbers with no built task.
    /// </summary>
    public enum TaskState {LOCKED = 0, ACTIVE = 1, COMPLETE = 2, CLAIMED = 3};

    public delegate void ResetStartedHandler();
    public delegate void ResetEndedHandler();
    public delegate void RewardsClaimedHandler(int no);
    public delegate void OverallTaskCompletedHandler();
    public delegate void OverallTaskDecompletedHandler();
    public delegate void OverallTaskRewardsClaimedHandler();
    
    /// <summary>
    /// Mirrors the saved complete-all claimed flag. RunInitialSetup loads it from the save, and
    /// ClaimOverallRewards sets it to true.
    /// </summary>
    public bool isCompleteAllClaimed;
    public JSONNode redeemItemsNode;
    /// <summary>
    /// Set to false when there is no current season or no task resource. Set to true only at the
    /// end of a full RunInitialSetup.
    /// </summary>
    public bool isActive;
    
    /// <summary>
    /// Raw JSON text of the season's task definitions. PersistTasks reparses it on every save.
    /// Empty means this season has no daily tasks.
    /// </summary>
    public string tasksStringsInUse = string.Empty;
    
    // instantiated tasks
    public Dictionary<int, IQuestTask> tasks = new Dictionary<int, IQuestTask>();
    // launched task states
    public Dictionary<int, TaskState> states = new Dictionary<int, TaskState>();
    // tooltip for each task number
    public Dictionary<int, string> tooltip = new Dictionary<int, string>();
    // letter for each task number
    public Dictionary<int, string> letters = new Dictionary<int, string>();
    // rewards for each task number
    public Dictionary<int, List<IQuestReward>> rewards = new Dictionary<int, List<IQuestReward>>();
    // tasks claimed
    public HashSet<int> claimedTask = new HashSet<int>();
    
    /// <summary>
    /// Reverse map from a task instance to its number, used by the progress handler and the
    /// task-based overloads. A task missing here throws KeyNotFoundException.
    /// </summary>
    public Dictionary<IQuestTask, int> taskNos = new Dictionary<IQuestTask, int>();
    
    public List<IQuestReward> completeAllRewards = new List<IQuestReward>();
    /// <summary>
    /// Numbers of tasks whose progress has reached completion, claimed ones included. Its size
    /// compared with tasks.Count decides overall completion.
    /// </summary>
    public HashSet<int> completedTasks = new HashSet<int>();
    
    /// <summary>
    /// Redeemable entries with a positive limit, keyed as seasonal_redeem_ plus the entry's
    /// position in redeemableRewards. Entries without a limit are skipped but still counted, so
    /// keys can have gaps.
    /// </summary>
    public List<KeyValuePair<string, int>> limitedRedeems = new List<KeyValuePair<string,int>>();
    
    public event ResetStartedHandler ResetStarted;
    public event ResetEndedHandler ResetEnded;
    public event RewardsClaimedHandler RewardsClaimed;
    public event OverallTaskCompletedHandler OverallTaskCompleted;
    public event OverallTaskDecompletedHandler OverallTaskDecompleted;
    public event OverallTaskRewardsClaimedHandler OverallTaskRewardsClaimed;

    
    /// <summary>
    /// Fixed product row passed to the promo window by ShowIAPWindow.
    /// </summary>
    public IAPDataRow promoIAP = new IAPDataRow(string.Empty, "expert_ticket_pack", "Consumable", "Expert Ticket Pack", "Expert Ticket +3", "7.99", "0.00", "limited:AnniversaryPack", string.Empty, "event", string.Empty);

    /// <summary>
    /// Rebuilds all state from scratch. ResetStarted fires first, saved progress is wiped on a
    /// season change, and the day-change hook is removed before being added so reruns keep a single
    /// subscription. Old tasks are then stopped and cleared before the definitions load. With no
    /// season, the button and window are removed and ResetEnded fires.
    /// </summary>
    public void RunInitialSetup()
    {
        
        if (ResetStarted != null)
            ResetStarted();
        
        
        if (Core.Instance.seasonalManager.isSeasonChanged)
        {
            ClearAllSavedData();
        }
        Core.Instance.seasonalManager.OnDayChanged -= OnDayChangedHandler;
        Core.Instance.seasonalManager.OnDayChanged += OnDayChangedHandler;
        
        ResetAllTaskAndRewards();
        
        if (string.IsNullOrEmpty(Core.Instance.seasonalManager.currentSeasonName))
        {
            isActive = false;
            if (ResetEnded != null)
                ResetEnded();
            
            RemoveGameObjects();
            return;
        }
            
        
        AddAllTasksAndRewards();
        // If no task resource was found, AddAllTasksAndRewards has already fired ResetEnded and
        // left isActive false.
        if (string.IsNullOrEmpty(tasksStringsInUse))
            return;

        // In daily mode, a saved date earlier than today's UTC date discards the previous day's
        // progress and flags. For example, saved on the 3rd and run on the 4th, CompareTo is
        // negative, and the save is rewritten from the freshly built tasks.
        if (SeasonalManager.isDaily)
        {
            DateTime savedDate = SaveManager.playerData.seasonalDailyTasksDate.Date;
            if (savedDate.CompareTo(DateTime.UtcNow.Date) < 0)
            {
                SaveManager.playerData.seasonalDailyTasksDate = DateTime.UtcNow.Date;
                SaveManager.playerData.isSeasonalDailyTasksCompleteAllClaimed = false;
                SaveManager.playerData.isSeasonalDailyTasksCompleted = false;
                SaveManager.playerData.seasonalDailyTasks = string.Empty;
                PersistTasks();
            }
        }
        
        // Each saved entry is matched to a task by its no, so a saved number with no built task
        // throws KeyNotFoundException.
        string saveData = SaveManager.playerData.seasonalDailyTasks;
        if (!string.IsNullOrEmpty(saveData))
        {

            Debug.Log("SeasonalDailyTaskManager.RunInitialSetup() : read from current saved data");
            JSONArray taskArray = JSON.Parse(saveData).AsArray;
            
            foreach(JSONNode currTaskNode in taskArray)
            {
                int no = currTaskNode["no"];
                // Progress is restored in the same shape PersistTasks writes it: an int, a
                // composite node, or per-child progress under items by child position.
                if (tasks[no] is IProgressSetForQuestTask)
                {
                    ((IProgressSetForQuestTask)tasks[no]).SetProgress(currTaskNode["progress"].AsInt);

                }
                else if (tasks[no] is ICompositeProgressSetForQuestTask)
                {
                    ((ICompositeProgressSetForQuestTask)tasks[no]).SetCompositeProgress(currTaskNode["progress"]);
                }
                else if (tasks[no] is IGroupedQuestTask)
                {
                    IGroupedQuestTask groupTask = ((IGroupedQuestTask)tasks[no]);
                    List<IQuestTask> childTasks = groupTask.GetTasks();

                    foreach(IQuestTask childTask in childTasks)
                    {
                        if (childTask is IProgressSetForQuestTask)
                        {
                            IProgressSetForQuestTask childProgressTask = (IProgressSetForQuestTask)childTask;
                            // IndexOf gives the child's position, which is the same index
                            // PersistTasks used when writing items.
                            int index = childTasks.IndexOf(childTask);

                            childProgressTask.SetProgress(currTaskNode["items"][index]["progress"].AsInt);
                        }
                    }
                }
                
                // The saved state is copied into states, but only CLAIMED affects later behaviour,
                // because GetState derives ACTIVE and COMPLETE from live progress.
                TaskState state = (TaskState)currTaskNode["state"].AsInt;
                states[no] = state;

                if (state == TaskState.CLAIMED)
                    claimedTask.Add(no);

                // Seeding completedTasks here stops the progress handler from reporting completion
                // again for tasks already done before the reload.
                if (state == TaskState.COMPLETE || state == TaskState.CLAIMED)
                {
                    completedTasks.Add(no);
                }
            }
        }
        
        isCompleteAllClaimed = SaveManager.playerData.isSeasonalDailyTasksCompleteAllClaimed;
        // Tasks are subscribed only here, after progress is restored, so the SetProgress calls
        // above do not trigger the handler or a resave.
        StartAllTask();
        isActive = true;
        
        
        if (ResetEnded != null)
            ResetEnded();
        
    }

    
    /// <summary>
    /// Stops and unsubscribes the current tasks before clearing the maps, because StopAllTask walks
    /// tasks. Clearing first would leave the old tasks running with the handler attached.
    /// limitedRedeems and redeemItemsNode are not cleared here; AddAllTasksAndRewards replaces
    /// them.
    /// </summary>
    public void ResetAllTaskAndRewards()
    {
        StopAllTask();
        
        tasks.Clear();
        taskNos.Clear();
        rewards.Clear();
        states.Clear();
        claimedTask.Clear();
        tooltip.Clear();
        letters.Clear();
        completeAllRewards.Clear();
        completedTasks.Clear();
        tasksStringsInUse = string.Empty;
        
        isCompleteAllClaimed = false;
    }
    
    
    /// <summary>
    /// Builds one task and its reward list for each dailyTasks entry. Entries whose task cannot be
    /// created are logged and skipped, so tasks.Count can be smaller than the number of entries.
    /// Rewards that fail to build are dropped without logging.
    /// </summary>
    public void AddAllTasksAndRewards()
    {
        TextAsset tasksResource = Resources.Load<TextAsset>("Seasonal/" + Core.Instance.seasonalManager.currentSeasonalID + "/SeasonalDailyTask/SeasonalDailyTasks");
        tasksStringsInUse = tasksResource != null ? tasksResource.text : string.Empty;

        if (string.IsNullOrEmpty(tasksStringsInUse))
        {
            isActive = false;
            if (ResetEnded != null)
                ResetEnded();
            return;
        }
        JSONNode tasksNode = JSON.Parse(tasksStringsInUse);
        
        foreach(JSONNode taskNode in tasksNode["dailyTasks"])
        {
            IQuestTask task = MainQuestReader.CreateTask(taskNode["task"]);
            if (task == null)
            {
                Debug.LogError("SeasonalDailyTaskManager, cant create task for : " + taskNode["task"].ToString());
                continue;
            }
            
            // A later entry with the same no replaces the earlier one in tasks, but the earlier
            // task stays in taskNos.
            int no = taskNode["no"].AsInt;
            tasks[no] = task;
            taskNos[task] = no;
            List<IQuestReward> taskRewards = new List<IQuestReward>();
            foreach(JSONNode rewardNode in taskNode["rewards"].AsArray)
            {
                IQuestReward reward = MainQuestReader.CreateReward(rewardNode);
                if (reward != null)
                    taskRewards.Add(reward);
            }
            rewards[no] = taskRewards;

            if (taskNode["tooltip"] != null)
            {
                tooltip[no] = taskNode["tooltip"];
            }

            if (taskNode["letter"] != null)
            {
                letters[no] = taskNode["letter"];
            }
        }
        
        
        // With more than one complete-all reward set, the set is picked by days since the season
        // started. For example, a start on the 1st and today the 3rd give index 2. With a single
        // set, the index stays 0.
        int index = 0;
        if (tasksNode["completeAllRewards"].AsArray.Count > 1)
        {
            index = DateTime.UtcNow.Date.Subtract(Core.Instance.seasonalManager.startDate.Date).Days;
        }
        
        foreach(JSONNode rewardNode in tasksNode["completeAllRewards"].AsArray[index].AsObject["rewards"].AsArray)
        {
            IQuestReward reward = MainQuestReader.CreateReward(rewardNode);
            if (reward != null)
                completeAllRewards.Add(reward);
        }

        redeemItemsNode = tasksNode["redeemableRewards"];

        int j = 0;
        limitedRedeems.Clear();
        foreach(KeyValuePair<string, JSONNode> pair in redeemItemsNode.AsArray)
        {
            int limit = pair.Value["limit"].AsInt;
            if (limit > 0)
            {
                limitedRedeems.Add(new KeyValuePair<string, int>("seasonal_redeem_" + j, limit));
            }
            
            j++;
        }
    }

    
    /// <summary>
    /// Skips claimed tasks, and complete tasks unless they ask to stay running. Skipped tasks
    /// report no progress until the next setup.
    /// </summary>
    private void StartAllTask()
    {
        foreach (KeyValuePair<int, IQuestTask> pair in tasks)
        {
            int no = pair.Key;
            IQuestTask task = pair.Value;
            TaskState state = GetState(no);
            if (state == TaskState.CLAIMED)
                continue;
            
            if (task.IsComplete(task.GetProgress()) && !task.ShouldRetainInComplete())
                continue;
            
            task.Start();
            task.ProgressChanged += TaskProgressChangedHandler;
        }
    }

    
    /// <summary>
    /// Stops and detaches every task whatever its state. Removing a handler that was never added
    /// has no effect on a C# event.
    /// </summary>
    private void StopAllTask()
    {
        foreach (IQuestTask task in tasks.Values)
        {
            task.Stop();
            task.ProgressChanged -= TaskProgressChangedHandler;
        }
    }
    
    
    
    /// <summary>
    /// Runs on every progress change of a started task, and saves first. A newly complete task is
    /// reported once to the daily quest manager; a task that falls back below completion is removed
    /// from the set. Going from not all done to all done increments the consecutive count and sets
    /// the saved flag before OverallTaskCompleted fires. The reverse only raises
    /// OverallTaskDecompleted and leaves the saved flag and count unchanged.
    /// </summary>
    private void TaskProgressChangedHandler(IQuestTask task, int prevProgress)
    {
        PersistTasks(); 
        
        bool prevCompleted = IsOverallCompleted();
        
        int no = taskNos[task];
        if (task.IsComplete(task.GetProgress()))
        {
            if (!completedTasks.Contains(no))
            {
                completedTasks.Add(no);
                Core.Instance.dailyQuestManager.TriggerQuestCompleted(no);
            }
        }
        else
        {
            if (completedTasks.Contains(no))
                completedTasks.Remove(no);
        }

        bool overallCompleted = IsOverallCompleted();
        if (overallCompleted && !prevCompleted)
        {
            SaveManager.playerData.seasonalConsecutiveDailyTaskFinished++;
            SaveManager.playerData.isSeasonalDailyTasksCompleted = true;
            if (OverallTaskCompleted != null)
                OverallTaskCompleted();
        }
        else if (!overallCompleted && prevCompleted)
        {
            if (OverallTaskDecompleted != null)
                OverallTaskDecompleted();
        }
    }
    
    
    
    
    /// <summary>
    /// Writes one entry per dailyTasks definition with its number, label, derived state and
    /// progress, then saves the game. It looks up tasks[no] for every definition, so a definition
    /// whose task was skipped at build time throws KeyNotFoundException here.
    /// </summary>
    void PersistTasks()
    {
        JSONNode taskNode = JSON.Parse(tasksStringsInUse);
        JSONArray currTasks = new JSONArray();
        
        foreach (JSONNode dayTaskNode in taskNode["dailyTasks"])
        {
            JSONNode currTask = JSON.Parse("{}");
            int no = dayTaskNode["no"];
            currTask["no"] = no;
            currTask["label"] = dayTaskNode["task"]["label"];
            currTask["state"] = (int)GetState(no);

            IQuestTask cTask = tasks[no];

            if (cTask is IProgressSetForQuestTask)
            {
                currTask["progress"] = cTask.GetProgress();
            }
            else if (cTask is ICompositeProgressSetForQuestTask)
            {
                currTask["progress"] = ((ICompositeProgressSetForQuestTask)cTask).GetCompositeProgress();
            }
            else if (cTask is IGroupedQuestTask)
            {
                IGroupedQuestTask groupTask = ((IGroupedQuestTask)cTask);
                List<IQuestTask> childTasks = groupTask.GetTasks();
                
                foreach(IQuestTask childTask in childTasks)
                {
                    // Item-collection children are saved under "items" with their names. Other
                    // progress children go under "items" too, by position only.
                    if (childTask is ItemCollectionFindQuestTask || childTask is ItemCollectionCraftQuestTask)
                    {
                        int index = childTasks.IndexOf(childTask);
                        
                        // The item name is copied from the definition at the same child position.
                        currTask["items"][index]["name"] = dayTaskNode["task"]["items"][index]["name"];
                        currTask["items"][index]["progress"] = childTask.GetProgress();
                    }
                    else if (childTask is IProgressSetForQuestTask)
                    {
                        int index = childTasks.IndexOf(childTask);
                        currTask["items"][index]["progress"] = childTask.GetProgress();
                    }
                }
            }
            
            currTasks.Add(currTask);
        }
        
        SaveManager.playerData.seasonalDailyTasks = currTasks.ToString();
        SaveManager.SaveGame();
    }

    /// <summary>
    /// Only ever sets the flag to true. It is reset to false by the daily rollover in
    /// RunInitialSetup.
    /// </summary>
    void PersistCompleteAllClaimed()
    {
        SaveManager.playerData.isSeasonalDailyTasksCompleteAllClaimed = true;
        SaveManager.SaveGame();
    }
    
    
    /// <summary>
    /// True when every built task is in completedTasks. With no tasks, 0 equals 0 and this returns
    /// true.
    /// </summary>
    public bool IsOverallCompleted()
    {
        return completedTasks.Count == tasks.Count;
    }
    
    /// <summary>
    /// Sends the analytics event on every call made while all tasks are claimed, not only the first
    /// time.
    /// </summary>
    public bool IsOverallClaimed()
    {
        if (claimedTask.Count == tasks.Count)
            Core.Instance.analyticsManager.TrackEvent("Complete All Event Tasks");
        return claimedTask.Count == tasks.Count;
    }
    
    
    /// <summary>
    /// Any day change reruns the full setup, which rebuilds the tasks and applies the daily reset.
    /// </summary>
    private void OnDayChangedHandler(string currentSeason, string prevSeason)
    {
        RunInitialSetup();
    }
    
    
    /// <summary>
    /// Clears only the saved task JSON. The date and the claim and completed flags are left as they
    /// are.
    /// </summary>
    private void ClearAllSavedData()
    {
        SaveManager.playerData.seasonalDailyTasks = string.Empty;
    }
    
    
    /// <summary>
    /// A claim takes priority. Otherwise the state comes from live progress, so it can go from
    /// COMPLETE back to ACTIVE if progress drops.
    /// </summary>
    public TaskState GetState(int no)
    {
        if (claimedTask.Contains(no))
            return TaskState.CLAIMED; // no more active or complete state
        
        if (tasks.ContainsKey(no))
        {
            bool complete = tasks[no].IsComplete(tasks[no].GetProgress());
            if (complete)
                return TaskState.COMPLETE;
            return TaskState.ACTIVE;
        }
        
        return TaskState.LOCKED;
    }
    
    public TaskState GetState(IQuestTask task)
    {
        return GetState(taskNos[task]);
    }
    
    /// <summary>
    /// Returns false for a number already claimed, so rewards are not granted twice. Completion is
    /// not checked here, and an unknown number throws from rewards. The claim is saved before
    /// RewardsClaimed fires.
    /// </summary>
    public bool ClaimRewards(int no)
    {
        if (claimedTask.Contains(no))
            return false;
        
        List<IQuestReward> taskRewards = rewards[no];
        foreach(IQuestReward reward in taskRewards)
        {
            reward.ClaimReward();
        }
        claimedTask.Add(no);
        PersistTasks();
        
        if (RewardsClaimed != null)
            RewardsClaimed(no);
        
        return true;
    }
    
    public bool ClaimRewards(IQuestTask task)
    {
        // The analytics event fires when the task's number equals the count of mapped tasks. For
        // example, with five tasks numbered 1 to 5, it fires when task 5 is claimed.
        int no = taskNos[task];
        if (no == taskNos.Count)
            Core.Instance.analyticsManager.TrackEvent("Claimed special decor");
        return ClaimRewards(no);
    }
    
    
    /// <summary>
    /// Grants the complete-all rewards only when every task is complete; isCompleteAllClaimed is
    /// not consulted. While granting, it notes any costume reward, and any pet clothes reward if
    /// the player owns a cat.
    /// </summary>
    public bool ClaimOverallRewards()
    {
        if (IsOverallCompleted())
        {
            bool hasCat = false;
            bool hasCostume = false;
            Core.Instance.analyticsManager.TrackEvent("Claimed special decor and completed all event tasks");
            
            foreach(IQuestReward reward in completeAllRewards)
            {
                if (reward.GetType() == typeof(RegularDataQuestReward))
                {
                    RegularDataQuestReward rdReward = ((RegularDataQuestReward)reward);
                    if (rdReward.GetRewardType() == RegularType.Costume)
                        hasCostume = true;
                    else if (rdReward.GetRewardType() == RegularType.PetClothes && SaveManager.playerData.catOwned)
                        hasCat = true;
                }
                
                reward.ClaimReward();
            }
            
            isCompleteAllClaimed = true;
            PersistCompleteAllClaimed();
            
            if (OverallTaskRewardsClaimed != null)
                OverallTaskRewardsClaimed();

            // If a noted reward is set to be worn immediately, the home scene reloads after half a
            // second.
            if ((hasCostume && SeasonalManager.dressUpEmmaImmediately) || (hasCat && SeasonalManager.dressUpCatImmediately))
            {
                DOVirtual.DelayedCall(0.5f, () =>
                {
                    Core.Instance.LoadScene(SceneID.HomeScene, null);
                });
            }
            
            return true;
        }
        return false;
    }

    
    /// <summary>
    /// Kept so that RemoveGameObjects can close the window.
    /// </summary>
    private WindowController window;
    public void ShowWindow()
    {
        window = GameObject.Instantiate(Resources.Load<GameObject>("Seasonal/" + Core.Instance.seasonalManager.currentSeasonalID + "/SeasonalDailyTask/WSeasonalDailyTask")).GetComponent<WindowController>();
        Core.Instance.windowManager.ShowWindow(window);
    }
    
    public void ShowIAPWindow()
    {
        Core.Instance.windowManager.ShowWindow("AllScene/WPromoIAP", new WPromoIAPData() { dataRow = promoIAP });
    }

    /// <summary>
    /// Holds the last button instantiated. Each call replaces the reference, so RemoveGameObjects
    /// destroys only the latest one.
    /// </summary>
    private GameObject lsButton = null;
    public GameObject InstantiateButton()
    {
        lsButton = GameObject.Instantiate(Resources.Load<GameObject>("Seasonal/" + Core.Instance.seasonalManager.currentSeasonalID + "/SeasonalDailyTask/BtnSeasonalDailyTask"));
        return lsButton;
    }

    private GameObject iapButton;
    public GameObject InstantiateIAPButton()
    {
        iapButton = GameObject.Instantiate(Resources.Load<GameObject>("Seasonal/" + Core.Instance.seasonalManager.currentSeasonalID + "/SeasonalDailyTask/BtnSeasonalIAP"));
        return iapButton;
    }

    public void OnPromoIAPBought()
    {
        // Unity's object bool check is false for a destroyed button as well as a null one. The
        // button is hidden, not destroyed.
        if (iapButton)
        {
            iapButton.SetActive(false);
        }
    }

    /// <summary>
    /// Called when there is no current season. The IAP button is not removed here.
    /// </summary>
    public void RemoveGameObjects()
    {
        if (lsButton != null)
            GameObject.Destroy(lsButton);
        
        if (window != null)
        {
            Core.Instance.windowManager.CloseWindow(window, true, true);
        }
    }
}
