/*
 * Binds one list row to a MainQuest, showing a character portrait, a title, a description with
 * player and pet names filled in, and a progress percentage. AssignQuest draws the row once. It
 * then subscribes to the quest's state changes and to every task's progress changes, so the row
 * redraws itself. OnDestroy removes those same subscriptions. State changes swap the New and
 * Complete status icons, and a click opens the quest window and marks an unread quest as read.
 */
using Lean.Localization;
using Elvevan.HM4;
using Elvevan.HM4.QuestSystem;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class QuestListItemController : MonoBehaviour
{
    public GameObject charIcon;
    public TextMeshProUGUI txtTitle;
    public TextMeshProUGUI txtDescription;
    public TextMeshProUGUI txtProgress;

    /// <summary>
    /// Kept so OnDestroy can unsubscribe from the same quest, and so task progress events know
    /// which quest to measure.
    /// </summary>
    private MainQuest quest;

    public void AssignQuest(MainQuest quest)
    {
        this.quest = quest;
        GetComponent<Button>().onClick.AddListener(() => { ShowQuest(quest); });

        // char icon
        var charName = quest.charName;
        // Anything that throws while resolving the name or while loading and parenting the
        // portrait is caught and logged, leaving the row without a portrait.
        try
        {
            var characterID = (int) Utilities.GetCharacterIDbyName(charName);
            // Portrait prefabs are looked up by numeric id; for example, id 7 loads
            // "AllScene/CharacterIcons/dp_7".
            var character = Instantiate(Resources.Load<GameObject>("AllScene/CharacterIcons/dp_" + characterID));
            character.transform.SetParent(charIcon.transform.Find("Character").transform, false);
        }
        catch
        {
            Debug.LogError("QuestPanelController.CreateIcon : Quest no " + quest.no +
                           " error creating displayPic with charName " + charName);
        }

        // title
        txtTitle.text = quest.questName;

        // description
        if (quest.questState < Quest.QuestState.COMPLETE)
        {
            var descriptionText =
                quest.descriptionText.Replace("(player_name)", SaveManager.playerData.playerName)
                    .Replace("(cat_name)", SaveManager.playerData.petName);
            txtDescription.text = descriptionText;
        }
        else
        {
            var description_text =
                quest.descriptionText.Replace("(player_name)", SaveManager.playerData.playerName)
                    .Replace("(cat_name)", SaveManager.playerData.petName);
            txtDescription.text = description_text;
        }

        // progress
        txtProgress.text = GenerateProgressPercentageString(quest);
    
        // Subscriptions are made after the first draw; OnDestroy undoes exactly these so the
        // handlers stop touching this row once it is gone.
        quest.StateChanged += QuestStateChangedHandler;
        foreach(var each in quest.tasks)
        {
            each.ProgressChanged += TaskProgressChangedHandler;
        }
    }

    private void OnDestroy()
    {
        // Skips unsubscribing while the application quits, and also when AssignQuest never ran.
        if(Core.isQuitting) return;
        if(quest == null) return;

        quest.StateChanged -= QuestStateChangedHandler;
        foreach(var each in quest.tasks)
        {
            each.ProgressChanged -= TaskProgressChangedHandler;
        }
    }

    private void ShowQuest(MainQuest quest)
    {
        SoundManager.PlaySFX("button_click");
        Core.Instance.windowManager.ShowWindow("AllScene/WQuestView", quest);
        // SetAsRead is called only on the first view, while the quest is still unread.
        if(!Quest.IsStateRead(quest.questState))
        {
            quest.SetAsRead();
        }
    }

    #region QuestProgressUpdater
    /// <summary>
    /// Complete quests show no percentage. Otherwise each task's ratio is capped at 1, the capped
    /// ratios are averaged, and the result is floored: ratios 1.4 and 0.5 give (1 + 0.5) / 2 =
    /// 0.75, shown as "75%".
    /// </summary>
    private string GenerateProgressPercentageString(Quest quest)
    {
        var questComplete = Quest.IsStateComplete(quest.questState);
        if(questComplete)
        {
            return string.Empty;
        }
        else
        {
            float progress = 0f;
            foreach(var quest_task in quest.tasks)
            {
                float task_progress = quest_task.GetProgressRatio();
                if(task_progress > 1f)
                {
                    task_progress = 1f;
                }
                progress += task_progress;
            }
            float progressPercentage = progress / quest.tasks.Count;
            return (Mathf.FloorToInt(progressPercentage * 100)) + "%";
        }
    }

    /// <summary>
    /// Activation and completion are exclusive within one event and are checked in that order; the
    /// read check is separate, so one transition can both complete the quest and hide the New icon.
    /// </summary>
    private void QuestStateChangedHandler(Quest quest, Quest.QuestState prevState)
    {
        if(Quest.IsStateActive(quest.questState) && !Quest.IsStateActive(prevState))
        {
            this.QuestActivatedHandler(quest);
        }
        else if(Quest.IsStateComplete(quest.questState) && !Quest.IsStateComplete(prevState))
        {
            this.QuestCompletedHandler(quest);
        }

        if(Quest.IsStateRead(quest.questState) && !Quest.IsStateRead(prevState))
        {
            this.QuestReadHandler(quest);
        }
    }

    /// <summary>
    /// Shows the New icon and refreshes the description and progress. The cast assumes a MainQuest,
    /// which holds for events raised by the quest passed to AssignQuest.
    /// </summary>
    public void QuestActivatedHandler(Quest quest)
    {
        this.charIcon.transform.Find("Status/IconComplete").gameObject.SetActive(false);
        this.charIcon.transform.Find("Status/IconNew").gameObject.SetActive(true);

        var description_text =
            ((MainQuest)quest).descriptionText.Replace("(player_name)", SaveManager.playerData.playerName)
                .Replace("(cat_name)", SaveManager.playerData.petName);
        this.txtDescription.text = description_text;

        this.txtProgress.text = this.GenerateProgressPercentageString(quest);
    }

    private void QuestCompletedHandler(Quest quest)
    {
        this.charIcon.transform.Find("Status/IconNew").gameObject.SetActive(false);
        this.charIcon.transform.Find("Status/IconComplete").gameObject.SetActive(true);

        var description_text =
            ((MainQuest)quest).descriptionText.Replace("(player_name)", SaveManager.playerData.playerName)
                .Replace("(cat_name)", SaveManager.playerData.petName);
        this.txtDescription.text = description_text;

        this.txtProgress.text = this.GenerateProgressPercentageString(quest);
    }

    private void QuestReadHandler(Quest quest)
    {
        this.charIcon.transform.Find("Status/IconNew").gameObject.SetActive(false);
    }

    /// <summary>
    /// Ignores which task changed and recomputes the whole quest's percentage from the stored
    /// quest.
    /// </summary>
    private void TaskProgressChangedHandler(IQuestTask task, int prevProgress)
    {
        this.txtProgress.text = this.GenerateProgressPercentageString(quest);
    }
    #endregion

}
