/*
 * Shows one main quest: speaker, title, portrait, tasks and rewards, with buttons that depend on
 * whether the quest is active or complete. InitWithData fills all of this and subscribes to the
 * quest's StateChanged, so text and buttons switch when the quest becomes active or complete. Skip
 * pays gems to complete the quest at once. Claim plays a sound, closes the window and leaves
 * ClaimRewards to OnWindowClosed, so rewards are granted only after the window has closed.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Elvevan.HM4.QuestSystem;
using Elvevan.HM4;

public class WQuestView : MonoBehaviour
{
    public TextMeshProUGUI textName;
    public TextMeshProUGUI textTitle;
    public TextMeshProUGUI textDescription;
    public GameObject buttonOk;
    public GameObject buttonClaim;
    public GameObject buttonSkip;
    public TextMeshProUGUI textSkip;
    public GameObject dpbigMask;
    public GameObject taskContent;
    public GameObject rewardContent;

    /// <summary>
    /// Only Claim sets this, and OnWindowClosed runs it, so closing through close or ok leaves the
    /// quest unclaimed.
    /// </summary>
    private UnityEngine.Events.UnityAction closeAction;
    private MainQuest quest = null;

    private void InitWithData(MainQuest quest)
    {
        this.quest = quest;

        textName.SetText(quest.charName);
        textTitle.SetText(quest.questName);
        textSkip.SetText("-" + quest.skipGem.ToString());

        CHAR charId = Utilities.GetCharacterIDbyName(quest.charName);
        // The portrait prefab name ends in the numeric value of the CHAR enum, for example dpbig_3
        // for a value of 3.
        GameObject dpBig = Instantiate(Resources.Load<GameObject>("AllScene/CharacterIcons/dpbig_" + (int)charId));
        dpBig.transform.SetParent(dpbigMask.transform, false);


        // A quest that is neither active nor complete leaves the description and buttons as the
        // prefab set them.
        if (Quest.IsStateActive(quest.questState))
        {
            DisplayActivatedView();
        }
        else if (Quest.IsStateComplete(quest.questState))
        {
            DisplayCompletedView();
        }

        GenerateTasks(quest.tasks);
        GenerateRewards(quest.rewards);

        // OnEnable subscribes only once quest is set. If the window is enabled before InitWithData
        // runs, this line is the one that subscribes.
        quest.StateChanged += StateChangeHandler;
    }

    private void OnEnable()
    {
        if(quest != null)
        {
            quest.StateChanged += StateChangeHandler;
        }
    }

    private void OnDisable()
    {
        if (quest != null)
        {
            quest.StateChanged -= StateChangeHandler;
        }
    }
    
    public void DisplayActivatedView()
    {
        // Both placeholders are replaced with the saved player and pet names before the text is
        // shown.
        string text = quest.descriptionText.Replace("(player_name)", SaveManager.playerData.playerName).Replace("(cat_name)", SaveManager.playerData.petName);
        textDescription.text = text;

        buttonOk.SetActive(true);
        buttonClaim.SetActive(false);
        buttonSkip.SetActive(true);
    }

    public void DisplayCompletedView()
    {
        string text = quest.completeText.Replace("(player_name)", SaveManager.playerData.playerName).Replace("(cat_name)", SaveManager.playerData.petName);
        textDescription.text = text;

        buttonOk.SetActive(false);
        buttonClaim.SetActive(true);
        buttonSkip.SetActive(false);
    }

    public void Claim()
    {
        SoundManager.PlaySFX("quest_complete");
        // The claim is deferred: the lambda captures this window's quest and runs later from
        // OnWindowClosed.
        closeAction = () =>
        {
            quest.ClaimRewards();
        };
        OnButtonClick("close");
    }

    public void Skip()
    {
        // If the gem subtraction fails, nothing changes. On success the quest completes and the
        // view switches at once; the StateChanged handler may switch it again to the same content.
        if (Core.Instance.gemsManager.TrySubtract(quest.skipGem))
        {
            quest.Complete();
            DisplayCompletedView();
        }
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");
        switch (btnName)
        {
            // Both close and ok close the active window; any other name only plays the click
            // sound.
            case "close":
            case "ok":
                Core.Instance.windowManager.CloseActiveWindow();
                break;
        }
    }

    void OnWindowClosed()
    {
        if (closeAction != null)
            closeAction();
    }

    #region Task
    private void GenerateTasks(List<IQuestTask> tasks)
    {
        foreach (IQuestTask task in tasks)
        {
            GameObject taskItem = CreateTaskItem(task);
            taskItem.transform.SetParent(taskContent.transform, false);
        }
    }

    private GameObject CreateTaskItem(IQuestTask task)
    {
        GameObject taskItem = Instantiate(Resources.Load("AllScene/QuestTaskItem")) as GameObject;
        QuestTaskItemController controller = taskItem.GetComponent<QuestTaskItemController>();
        // The delegate reads the quest state each time it is called, so task items see later
        // changes rather than the state at creation.
        controller.GetStateOfQuest = () => { return quest.questState; };
        controller.SetTask(task);

        return taskItem;
    }
    #endregion

    #region Reward
    private void GenerateRewards(List<IQuestReward> rewards)
    {
        foreach (IQuestReward reward in rewards)
        {
            // Only rewards whose exact runtime type is RegularDataQuestReward are shown;
            // subclasses and other reward types are skipped.
            if (reward.GetType() == typeof(RegularDataQuestReward))
            {
                GameObject rewardItem = Instantiate(Resources.Load<GameObject>("AllScene/QuestRewardItem"));
                rewardItem.transform.Find("TextAmount").GetComponent<TextMeshProUGUI>().text = reward.GetAmountString();
                rewardItem.transform.SetParent(rewardContent.transform, false);

                RegularDataQuestReward regularDataReward = (RegularDataQuestReward)reward;
                UnityEngine.UI.Image icon = rewardItem.transform.Find("Icon").GetComponent<UnityEngine.UI.Image>();
                icon.sprite = Core.Instance.iconsAtlas[regularDataReward.GetTexture()];

                // The tooltip is added at runtime and takes its content from the reward icon's
                // image.
                ShowTooltipOnClick showTooltip = rewardItem.AddComponent<ShowTooltipOnClick>();
                showTooltip.imageContainingTextureForTooltip = icon;
            }
        }
    }
    #endregion
    void StateChangeHandler(Elvevan.HM4.QuestSystem.Quest quest, Elvevan.HM4.QuestSystem.Quest.QuestState prevState)
    {
        // Only a change into an active or complete state redraws the view. Changes within the same
        // group, or into other states, leave it as it was.
        if (!Quest.IsStateActive(prevState) && Quest.IsStateActive(quest.questState))
        {
            DisplayActivatedView();
        }
        else if (!Quest.IsStateComplete(prevState) && Quest.IsStateComplete(quest.questState))
        {
            DisplayCompletedView();
        }
    }
}
