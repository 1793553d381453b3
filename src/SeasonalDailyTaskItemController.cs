/*
 * Shows one seasonal daily task row: its description, progress text, a claim button or claimed
 * mark chosen by the task's state, and icons for its rewards. SetTask renders the task and
 * subscribes to the task's ProgressChanged and the manager's RewardsClaimed events so the row
 * redraws itself, and OnDestroy removes both handlers unless the app is quitting. ClaimRewards
 * asks the manager to claim and, while temporary decor is in use, sets the static justClaimed flag
 * and reloads the home scene.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Elvevan.HM4;
using Elvevan.HM4.QuestSystem;
using System.Collections.Generic;

public class SeasonalDailyTaskItemController : MonoBehaviour
{

    public GameObject rewardContent;
    public TextMeshProUGUI txtDescription;
    public TextMeshProUGUI txtProgress;
    public Button btnClaim;
    public Image imgClaimed;
    public IQuestTask task;

    void OnDestroy()
    {
        // While quitting, the handlers are left attached and Core.Instance is not touched.
        if (Core.isQuitting)
            return;
        if (task != null)
        {
            task.ProgressChanged -= ProgressChangedHandler;
        }
        Core.Instance.seasonalDailyTaskManager.RewardsClaimed -= RewardsClaimedHandler;
    }

    public void SetTask(IQuestTask task)
    {
        RenderTask(task);
    }

    public void SetRewards(List<IQuestReward> rewards)
    {
        RenderRewards(rewards);
    }

    void RenderTask(IQuestTask task)
    {
        // Both handlers are removed before being added again at the end, so repeated renders,
        // including ones started from a handler, never leave two copies attached.
        if (this.task != null)
        {
            this.task.ProgressChanged -= ProgressChangedHandler;
        }
        Core.Instance.seasonalDailyTaskManager.RewardsClaimed -= RewardsClaimedHandler;

        this.task = task;
        txtDescription.text = task.GetDescription();
        txtProgress.text = task.GetProgressString();
        
        // The button shows only in COMPLETE and the claimed image only in CLAIMED; any other state
        // hides both.
        SeasonalDailyTaskManager.TaskState taskState = Core.Instance.seasonalDailyTaskManager.GetState(task);
        btnClaim.gameObject.SetActive(taskState == SeasonalDailyTaskManager.TaskState.COMPLETE);
        imgClaimed.gameObject.SetActive(taskState == SeasonalDailyTaskManager.TaskState.CLAIMED);

        task.ProgressChanged += ProgressChangedHandler;
        Core.Instance.seasonalDailyTaskManager.RewardsClaimed += RewardsClaimedHandler;
    }

    void RenderRewards(List<IQuestReward> rewards)
    {
        foreach (IQuestReward reward in rewards)
        {
            // Exact type comparison: only plain RegularDataQuestReward gets an icon, while other
            // reward types and any subclasses are skipped.
            if (reward.GetType() == typeof(RegularDataQuestReward))
            {

                // The prefab path includes the current seasonal ID, so each season needs its own
                // copy of the icon prefab.
                GameObject instance = Instantiate(Resources.Load<GameObject>($"Seasonal/{Core.Instance.seasonalManager.currentSeasonalID}/SeasonalDailyTask/SeasonalDailyTaskRegularIcon"));
                instance.transform.Find("txtAmount").GetComponent<TextMeshProUGUI>().text = reward.GetAmountString();
                instance.transform.SetParent(rewardContent.transform, false);

                RegularDataQuestReward regularDataQuestReward = (RegularDataQuestReward)reward;
                Image image = instance.transform.Find("Icon").GetComponent<Image>();
                image.sprite = Core.Instance.iconsAtlas[regularDataQuestReward.GetTexture()];

                ShowTooltipOnClick showTooltipOnClick = instance.AddComponent<ShowTooltipOnClick>();
                switch (regularDataQuestReward.GetTexture())
                {
                    case "unlimited_energy":
                        {
                            // The amount is read as minutes and shown as whole hours: 90 gives h =
                            // 1 and "1 hour", 150 gives 2 "hours"; if parsing fails, minute stays
                            // 0 and the text says 0 hours.
                            int.TryParse(reward.GetAmountString(), out int minute);
                            int h = minute / 60;
                            instance.transform.Find("txtAmount").GetComponent<TextMeshProUGUI>().text = string.Empty;
                            showTooltipOnClick.isRawText = true;
                            showTooltipOnClick.tooltipTitleText = "Unlimited Energy";
                            showTooltipOnClick.tooltipDescriptionText = $"Grant unlimited energy for {h} {(h == 1 ? "hour" : "hours")}";
                            break;
                        }
                    default:
                        showTooltipOnClick.imageContainingTextureForTooltip = image;
                        break;
                }
            }
        }
    }

    void ProgressChangedHandler(IQuestTask task, int prevProgress)
    {
        RenderTask(task);
    }

    public void ClaimRewards()
    {
        bool result = Core.Instance.seasonalDailyTaskManager.ClaimRewards(task);
        // This runs whether or not the claim succeeded.
        if (SeasonalManager.isUsingTemporaryDecor)
        {
            justClaimed = true;
            Core.Instance.LoadScene(SceneID.HomeScene, null, null);
        }
        if (!result)
        {
            // taskNos maps the task back to its number, used here only for the log message.
            int taskNo = Core.Instance.seasonalDailyTaskManager.taskNos[task];
            Debug.LogError($"SeasonalDailyTaskItemController was trying to claim rewards for task no : {taskNo}, but claim returns false");
        }
    }

    void RewardsClaimedHandler(int no)
    {
        // Every row receives every claim, so each compares the claimed task with its own and
        // rerenders only on a match.
        IQuestTask taskToRerender = Core.Instance.seasonalDailyTaskManager.tasks[no];
        if (task == taskToRerender)
        {
            RenderTask(taskToRerender);
        }
    }

    /// <summary>
    /// Static, so it is shared by all rows and outlives the scene reload started in ClaimRewards.
    /// </summary>
    public static bool justClaimed = false;
}
