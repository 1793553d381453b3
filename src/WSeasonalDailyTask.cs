/*
 * Drives the seasonal daily task window: a task tab listing each daily task with its rewards,
 * optional tooltip and event letter, a complete-all section with its own rewards and claim button,
 * and a redeem tab of items paid for with the seasonal item count. Start builds everything from
 * the seasonal daily task manager, then subscribes to its events and to the seasonal manager's
 * item-change event; OnDestroy removes the same handlers. RenderAll rebuilds task rows and
 * complete-all reward icons and ends with RenderOverallSection, which several events also call
 * alone. The countdown text refreshes once per second.
 */
using DG.Tweening;
using Elvevan.HM4.QuestSystem;
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Elvevan.HM4;
using TMPro;

public class WSeasonalDailyTask : MonoBehaviour
{
    public TextMeshProUGUI timeLeftText;
    public TextMeshProUGUI seasonalItemPanelText;
    public GameObject dailyTaskTab;
    public GameObject redeemTab;
    public GameObject tabContentTask;
    public GameObject tabContentRedeem;
    public GameObject taskItemContainer;
    public GameObject completeAllContainer;
    public TextMeshProUGUI completeAllText;
    public GameObject completeAllRewardsContainer;
    public GameObject completeAllClaimButton;
    public GameObject completeAllCheckImage;
    public GameObject redeemItemContainer;
    public TextMeshProUGUI redeemInfoText;
    public GameObject tabsContainer;
    public Transform lettersContainer;

    /// <summary>
    /// Maps task key to its row; filled by RenderAll and read when assigning rewards and when
    /// flying a letter. Entries are overwritten by key and never removed.
    /// </summary>
    private Dictionary<int, GameObject> taskItemsDict = new Dictionary<int, GameObject>();
    private List<SeasonalRedeemItemController> redeemItemControllers = new List<SeasonalRedeemItemController>();
    private bool isProgressFinished = false;

    void Start()
    {
        if (SaveManager.playerData.seasonalConsecutiveDailyTaskFinished >= Core.Instance.seasonalManager.seasonalNeededProgress
                && !Core.Instance.seasonalDailyTaskManager.isCompleteAllClaimed)
        {
            isProgressFinished = true;
        }
        RenderAll();
        RenderRedeemItems();
        UpdateSeasonalItemPanel(SaveManager.playerData.seasonalItemCount, -1);
        // The complete-all container shows with the task tab, which is shown by default; RenderAll
        // may have already switched to the redeem tab when there are no tasks.
        completeAllContainer.SetActive(tabContentTask.activeSelf);
        // Subscriptions come after the first render, so that render is built from the manager's
        // current state.
        Core.Instance.seasonalDailyTaskManager.RewardsClaimed += RewardsClaimedHandler;
        Core.Instance.seasonalDailyTaskManager.OverallTaskCompleted += RenderOverallSection;
        Core.Instance.seasonalDailyTaskManager.OverallTaskDecompleted += RenderOverallSection;
        Core.Instance.seasonalDailyTaskManager.OverallTaskRewardsClaimed += RenderOverallSection;
        Core.Instance.seasonalDailyTaskManager.ResetEnded += ResetEndedHandler;
        Core.Instance.seasonalManager.OnSeasonalItemChanged += UpdateSeasonalItemPanel;
        // Two handlers on the same event: one updates the count text, the other refreshes the
        // redeem items.
        Core.Instance.seasonalManager.OnSeasonalItemChanged += OnSeasonalItemChanged;

        // Zero delay fills the text at once, then every second; the method is found by name, so
        // renaming UpdateTimeLeft silently stops the countdown.
        InvokeRepeating("UpdateTimeLeft", 0f, 1f);
    }

    private void ResetEndedHandler()
    {
        // Only the task side is rebuilt on reset; redeem items are left as they are.
        Core.Instance.windowManager.ShowInfo("Day has changed, daily task has been reset");
        RenderAll();
    }

    void OnDestroy()
    {
        // During application quit the handlers are not removed, so Core.Instance is not touched
        // then.
        if (Core.isQuitting) return;
        Core.Instance.seasonalDailyTaskManager.RewardsClaimed -= RewardsClaimedHandler;
        Core.Instance.seasonalDailyTaskManager.OverallTaskCompleted -= RenderOverallSection;
        Core.Instance.seasonalDailyTaskManager.OverallTaskDecompleted -= RenderOverallSection;
        Core.Instance.seasonalDailyTaskManager.OverallTaskRewardsClaimed -= RenderOverallSection;
        Core.Instance.seasonalDailyTaskManager.ResetEnded -= ResetEndedHandler;
        Core.Instance.seasonalManager.OnSeasonalItemChanged -= UpdateSeasonalItemPanel;
        Core.Instance.seasonalManager.OnSeasonalItemChanged -= OnSeasonalItemChanged;
    }

    void UpdateTimeLeft()
    {
        // Time from now until the end of the end date, in UTC; it becomes negative once that point
        // has passed.
        var endtime = SeasonalManager.EndOf(Core.Instance.seasonalManager.endDate).Subtract(DateTime.UtcNow);
        string timeString = Core.Instance.cooldownManager.GetCooldownTextFromTimeLeft(endtime);
        timeLeftText.text = "Event will end in " + timeString;
    }

    void RenderAll()
    {
        // PREPARE
        int childCount = taskItemContainer.transform.childCount;
        // Old rows are removed before new ones are created so each rebuild starts from an empty
        // container.
        for (int i = childCount - 1; i >= 0; i--)
        {
            Destroy(taskItemContainer.transform.GetChild(i).gameObject);
        }
        // With no tasks the task tab button is hidden and the redeem tab is forced open, which is
        // why Start checks tabContentTask afterwards.
        if (Core.Instance.seasonalDailyTaskManager.tasks.Count > 0)
        {
            var tooltips = Core.Instance.seasonalDailyTaskManager.tooltip;
            var letters = Core.Instance.seasonalDailyTaskManager.letters;
            var claimedTasks = Core.Instance.seasonalDailyTaskManager.claimedTask;
            // CREATE TASK UI OBJECT
            foreach (var originalTask in Core.Instance.seasonalDailyTaskManager.tasks)
            {
                var item = CreateTaskItem(originalTask.Value);
                taskItemsDict[originalTask.Key] = item;
                item.transform.SetParent(taskItemContainer.transform, false);
                // Only tasks with a tooltip entry get the Info icon switched on and a click
                // tooltip.
                if (tooltips.ContainsKey(originalTask.Key))
                {
                    item.transform.Find("Description/Info").gameObject.SetActive(true);
                    var showTooltipOnClick = item.transform.Find("Description/Info").gameObject.AddComponent<ShowTooltipOnClick>();
                    showTooltipOnClick.isRawText = true;
                    showTooltipOnClick.tooltipTitleText = "Item Collections";
                    showTooltipOnClick.tooltipDescriptionText = tooltips[originalTask.Key];
                }
                // PUT IN THE LETTERS
                if (letters.ContainsKey(originalTask.Key))
                {
                    // A letter whose task is already claimed gets its matching header letter,
                    // found by GameObject name, lit with an opaque white glow.
                    if (claimedTasks.Contains(originalTask.Key))
                    {
                        foreach (Transform child in lettersContainer)
                        {
                            if (child.name == letters[originalTask.Key])
                            {
                                child.Find("Glow").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                            }
                        }
                    }
                    var letterItem = item.transform.Find("Letter");
                    letterItem.gameObject.SetActive(true);
                    // The row copies the sprites of the header letter with the same name; if no
                    // child has that name, Find returns null and this line throws, so letter
                    // values must match child names in lettersContainer.
                    letterItem.GetComponent<Image>().sprite = lettersContainer.Find(letters[originalTask.Key]).GetComponent<Image>().sprite;
                    letterItem.Find("Glow").GetComponent<Image>().sprite = lettersContainer.Find(letters[originalTask.Key] + "/Glow").GetComponent<Image>().sprite;
                    var showTooltipOnClick = letterItem.gameObject.AddComponent<ShowTooltipOnClick>();
                    showTooltipOnClick.isRawText = true;
                    showTooltipOnClick.tooltipTitleText = "Event";
                    showTooltipOnClick.tooltipDescriptionText = "Letter \"" + letters[originalTask.Key] + "\"";
                }
            }
        }
        else
        {
            tabsContainer.transform.Find("tabTasks").gameObject.SetActive(false);
            OnButtonClick("redeemTab");
        }

        // EVERY TASK ITEM GETS REWARDS
        foreach (var rewardPair in Core.Instance.seasonalDailyTaskManager.rewards)
        {
            // The indexer throws if rewards holds a key that has no row in taskItemsDict.
            var taskItem = taskItemsDict[rewardPair.Key];
            taskItem.GetComponent<SeasonalDailyTaskItemController>().SetRewards(rewardPair.Value);
        }
        // OVERALL TASK - PREPARE
        childCount = completeAllRewardsContainer.transform.childCount;
        for (int i = childCount - 1; i >= 0; i--)
        {
            Destroy(completeAllRewardsContainer.transform.GetChild(i).gameObject);
        }
        // OVERALL TASK - PREPARE ITEM
        foreach (var reward in Core.Instance.seasonalDailyTaskManager.completeAllRewards)
        {
            // Exact type match, so only RegularDataQuestReward instances get an icon; other reward
            // types are left out of this section.
            if (reward.GetType() == typeof(RegularDataQuestReward))
            {
                var itemGO = Instantiate(Resources.Load<GameObject>("Seasonal/" + Core.Instance.seasonalManager.currentSeasonalID + "/SeasonalDailyTask/SeasonalDailyTaskRegularIcon"), completeAllRewardsContainer.transform, false);
                itemGO.transform.Find("txtAmount").GetComponent<TextMeshProUGUI>().text = reward.GetAmountString();
                var regularReward = (RegularDataQuestReward)reward;
                var icon = itemGO.transform.Find("Icon").GetComponent<Image>();
                // There is no ContainsKey check here, so every reward texture must exist in the
                // icons atlas.
                icon.sprite = Core.Instance.iconsAtlas[regularReward.GetTexture()];
                var showTooltipOnClick = itemGO.AddComponent<ShowTooltipOnClick>();
                switch (regularReward.GetTexture())
                {
                    case "unlimited_energy":
                        int timeHour = int.MinValue;
                        // The amount is divided by 60 with integer division: "180" gives 3 hours,
                        // "90" gives 1 hour. If parsing fails TryParse sets 0, so the tooltip
                        // reads 0 hours.
                        int.TryParse(reward.GetAmountString(), out timeHour);
                        timeHour /= 60;
                        itemGO.transform.Find("txtAmount").GetComponent<TextMeshProUGUI>().text = string.Empty;
                        showTooltipOnClick.isRawText = true;
                        showTooltipOnClick.tooltipTitleText = "Unlimited Energy";
                        showTooltipOnClick.tooltipDescriptionText = "Grant unlimited energy for " + timeHour + (timeHour == 1 ? " hour" : " hours");
                        break;
                    default:
                        // Other rewards build their tooltip from the icon image itself.
                        showTooltipOnClick.imageContainingTextureForTooltip = icon;
                        break;
                }
            }
        }
        RenderOverallSection();
    }

    void RenderRedeemItems()
    {
        int no = 0;
        // Only the controller list is cleared; existing children of redeemItemContainer are not
        // destroyed, and here the method is only called from Start.
        redeemItemControllers.Clear();
        foreach (var redeemItemNode in Core.Instance.seasonalDailyTaskManager.redeemItemsNode.AsArray)
        {
            var itemGO = Instantiate(Resources.Load<GameObject>("Seasonal/" + Core.Instance.seasonalManager.currentSeasonalID + "/SeasonalDailyTask/SeasonalRedeemItem"), redeemItemContainer.transform, false);
            var item = itemGO.GetComponent<SeasonalRedeemItemController>();
            // no is the zero-based position of the node in the redeem array.
            item.Init(redeemItemNode.Value, no);
            redeemItemControllers.Add(item);
            no += 1;
        }
    }

    void OnSeasonalItemChanged(int currentValue, int previousValue)
    {
        // Each controller re-reads its own state; the current and previous values are not needed
        // here.
        RefreshRedeemItems();
    }

    void RefreshRedeemItems()
    {
        foreach (var controller in redeemItemControllers)
        {
            controller.Refresh();
        }
    }

    GameObject CreateTaskItem(IQuestTask task)
    {
        // The prefab path includes currentSeasonalID, so each season needs its own prefab folder
        // under Resources.
        var itemGO = Instantiate(Resources.Load<GameObject>("Seasonal/" + Core.Instance.seasonalManager.currentSeasonalID + "/SeasonalDailyTask/SeasonalDailyTaskItem"));
        var item = itemGO.GetComponent<SeasonalDailyTaskItemController>();
        item.SetTask(task);
        return itemGO;
    }

    void RenderOverallSection()
    {
        if (Core.Instance.seasonalDailyTaskManager.completeAllRewards.Count > 0)
        {
            completeAllText.gameObject.SetActive(true);
            completeAllRewardsContainer.gameObject.SetActive(true);
            // The claim button shows only while the complete-all rewards are unclaimed and
            // IsOverallClaimed returns true; once they are claimed the check image replaces it.
            completeAllClaimButton.gameObject.SetActive(
                !Core.Instance.seasonalDailyTaskManager.isCompleteAllClaimed
                && Core.Instance.seasonalDailyTaskManager.IsOverallClaimed());
            completeAllCheckImage.gameObject.SetActive(Core.Instance.seasonalDailyTaskManager.isCompleteAllClaimed);
        }
        else
        {
            completeAllText.gameObject.SetActive(false);
            completeAllRewardsContainer.gameObject.SetActive(false);
            completeAllClaimButton.gameObject.SetActive(false);
            completeAllCheckImage.gameObject.SetActive(false);
        }
    }

    void RewardsClaimedHandler(int no)
    {
        RenderOverallSection();
        // The letter flight plays only while letters are being collected; otherwise only the
        // overall section refreshes.
        if (SeasonalManager.isCollectingLetters)
        {
            // CLONE PARENT LETTER ON THE ITEM OBJECT TO LETTER CONTAINER
            foreach (Transform child in lettersContainer)
            {
                // THE CIRCLE OF TARGET
                if (child.name == Core.Instance.seasonalDailyTaskManager.letters[no])
                {
                    var targetPosition = child.position;
                    // no must be a key in both taskItemsDict and letters for the clone to be made.
                    var letterParent = taskItemsDict[no].transform.Find("Letter");
                    var cloneParent = Instantiate(letterParent.gameObject, letterParent.position, Quaternion.identity, Core.Instance.overlayCanvas.transform);
                    // The curve bends sideways through this point: 1 unit right of a target with
                    // positive x, else 2 units left, at half the height between the two. Example:
                    // target (3, 5) and clone y 1 give midpoint (4, 3, 0).
                    var midPoint = new Vector3((targetPosition.x > 0 ? targetPosition.x + 1f : targetPosition.x - 2f), (targetPosition.y + cloneParent.transform.position.y) / 2, 0);
                    float flyDuration = 0.4f;
                    StartCoroutine(Utilities.EzBezierLerpCor(cloneParent, new List<Vector3>
                        {
                            cloneParent.transform.position,
                            midPoint,
                            targetPosition
                        }, flyDuration));
                    // The clone grows or shrinks to the target letter's size over the same flight
                    // time.
                    cloneParent.GetComponent<RectTransform>().DOSizeDelta(child.GetComponent<RectTransform>().sizeDelta, flyDuration);
                    // The clone lives 0.05 s past the 0.4 s flight, and the header glow is lit at
                    // the 0.4 s mark, so the glow appears as the letter lands.
                    Destroy(cloneParent, flyDuration + 0.05f);
                    DOVirtual.DelayedCall(flyDuration, () => child.Find("Glow").GetComponent<Image>().color = new Color32(255, 255, 255, 255));
                }
            }
        }
    }

    void UpdateSeasonalItemPanel(int currentAmount, int previousAmount)
    {
        seasonalItemPanelText.text = currentAmount.ToString();
    }

    public void OnButtonClick(string message)
    {
        switch (message)
        {
            case "dailyTaskTab":
                dailyTaskTab.SetActive(true);
                tabContentTask.SetActive(true);
                // The complete-all section follows the task tab and is hidden with it on the
                // redeem tab.
                completeAllContainer.SetActive(true);
                redeemTab.SetActive(false);
                tabContentRedeem.SetActive(false);
                redeemInfoText.gameObject.SetActive(false);
                break;
            case "redeemTab":
                dailyTaskTab.SetActive(false);
                tabContentTask.SetActive(false);
                completeAllContainer.SetActive(false);
                redeemTab.SetActive(true);
                tabContentRedeem.SetActive(true);
                redeemInfoText.gameObject.SetActive(true);
                break;
            case "claim_overall_rewards":
                if (SeasonalManager.showDecorImmediately
                    || SeasonalManager.dressUpCatImmediately
                    || SeasonalManager.dressUpEmmaImmediately)
                {
                    // The static flag is set on the item controller before the claim when any of
                    // the three immediate-display flags is on.
                    SeasonalDailyTaskItemController.justClaimed = true;
                }
                Core.Instance.seasonalDailyTaskManager.ClaimOverallRewards();
                break;
        }
    }
}
