/*
 * Shows one list item for each unlocked main quest that is not locked, and keeps the list current
 * as quest states change. Start builds the first items and subscribes to state changes.
 * QuestStateChangedHandler adds items for quests that become visible and removes claimed ones.
 * Keying questListItemsDict by quest number stops the two paths from creating duplicates. The
 * no-quest text is refreshed after each change.
 */
using System.Collections.Generic;
using Lean.Localization;
using Elvevan.HM4;
using Elvevan.HM4.QuestSystem;
using TMPro;
using UnityEngine;

public class WQuestListView : MonoBehaviour
{
    public GameObject questListItemsContainer;
    public TextMeshProUGUI txtNoQuest;

    /// <summary>
    /// Keyed by quest number. It is created in Start before the handler subscribes, so it always
    /// exists when the handler runs.
    /// </summary>
    public Dictionary<int, GameObject> questListItemsDict;

    private void Start()
    {
        questListItemsDict = new Dictionary<int, GameObject>();

        foreach(int number in Core.Instance.questManager.unlockedQuestNumbers)
        {
            // Unlocked numbers with no registered quest are skipped. Each registered quest is cast
            // to MainQuest, which throws if it is another Quest type.
            if (Core.Instance.questManager.RegisteredQuestList.ContainsKey(number))
            {
                Quest quest = Core.Instance.questManager.RegisteredQuestList[number];
                if(quest.questState != Quest.QuestState.LOCKED)
                {
                    CreateAndAddQuestListItemToList((MainQuest)quest);
                }
            }
        }

        txtNoQuest.gameObject.SetActive(questListItemsDict.Count <= 0);

        Core.Instance.questManager.QuestStateChanged += QuestStateChangedHandler;
    }

    void OnDestroy()
    {
        if (Core.isQuitting)
        {
            return;
        }
        
        Core.Instance.questManager.QuestStateChanged -= QuestStateChangedHandler;
    }
    private GameObject CreateAndAddQuestListItemToList(MainQuest quest)
    {
        GameObject questListItem = CreateQuestListItem(quest);

        questListItemsDict[quest.no] = questListItem;

        questListItem.transform.SetParent(questListItemsContainer.transform, false);

        // A completed quest shows the complete icon even if it is unread. The new icon appears
        // only on incomplete quests that have not been read.
        if (Quest.IsStateComplete(quest.questState))
        {
            questListItem.transform.Find("CharIcon/Status/IconComplete").gameObject.SetActive(true);
        }
        else if (Quest.IsStateRead(quest.questState) == false)
        {
            questListItem.transform.Find("CharIcon/Status/IconNew").gameObject.SetActive(true);
        }

        return questListItem;
    }

    private GameObject CreateQuestListItem(MainQuest quest)
    {
        GameObject questListItem = Instantiate(Resources.Load<GameObject>("AllScene/QuestListItem"));
        questListItem.GetComponent<QuestListItemController>().AssignQuest(quest);        

        return questListItem;
    }

    void ShowQuest(MainQuest quest)
    {
        SoundManager.PlaySFX("button_click");
        Core.Instance.windowManager.ShowWindow("AllScene/WQuestView", quest);
        // Only unread quests are marked, so SetAsRead runs at most once per quest from here.
        if (Quest.IsStateRead(quest.questState) == false)
        {
            quest.SetAsRead();
        }
    }

    void QuestStateChangedHandler(Quest quest, Quest.QuestState prevState)
    {
        // Claimed quests leave the list, and any other state except LOCKED makes sure an item
        // exists. An item that already exists is kept as it is.
        if (quest.questState == Quest.QuestState.CLAIMED)
        {
            // remove quest
            if (questListItemsDict.ContainsKey(quest.no))
            {
                GameObject questListItem = questListItemsDict[quest.no];
                questListItemsDict.Remove(quest.no);
                Destroy(questListItem);

                txtNoQuest.gameObject.SetActive(questListItemsDict.Count <= 0);
            }
        }
        else if (quest.questState != Quest.QuestState.LOCKED)
        {
            // add quest
            if (questListItemsDict.ContainsKey(quest.no) == false)
            {
                CreateAndAddQuestListItemToList((MainQuest)quest);
            }

            txtNoQuest.gameObject.SetActive(questListItemsDict.Count <= 0);
        }
    }
}
