/*
 * Renders one quest task as a description line. For some task types it adds a row of item icons
 * with amounts, and it can add an action button. SetTask draws everything and subscribes a handler
 * for each part that updates live. It also records each subscription as a pair of delegates in
 * binds and unbinds, so OnDisable detaches all of them and OnEnable reattaches them.
 * GetStateOfQuest lets the owner report the parent quest's state, which decides whether progress
 * is appended to the description and whether an action button is shown at all.
 */
using Lean.Localization;
using Elvevan.HM4;
using Elvevan.HM4.QuestSystem;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class QuestTaskItemController : MonoBehaviour
{
    public TextMeshProUGUI textDescription;
    public IQuestTask task;
    /// <summary>
    /// Supplied by the owner; it must be assigned before SetTask when the task has an action,
    /// because SetTask invokes it there without a null check.
    /// </summary>
    public delegate Quest.QuestState GetStateOfQuestHandler();
    public GetStateOfQuestHandler GetStateOfQuest;
    public delegate void BindUnbindHandler();
    /// <summary>
    /// Multicast delegates that gain one entry per subscription made in SetTask; each binds entry
    /// has a matching unbinds entry for the same handler.
    /// </summary>
    public BindUnbindHandler binds;
    public BindUnbindHandler unbinds;

    private void OnEnable()
    {
        // Before SetTask has run this does nothing; afterwards it restores the handlers that the
        // last OnDisable removed.
        if(this.binds != null)
        {
            this.binds();
        }
    }

    private void OnDisable()
    {
        if(this.unbinds != null)
        {
            this.unbinds();
        }
    }

    public void SetTask(IQuestTask task)
    {
        this.task = task;
        // A null task is stored, but nothing is drawn or bound.
        if(task == null) return;

        this.textDescription.text = this.GenerateDescription(task);
        // The handler is kept in a local so the same delegate instance can be both added and
        // removed; a fresh lambda in the removal would not match it.
        ProgressChangedHandler handler = (t, progress) =>
        {
            this.textDescription.text = this.GenerateDescription(task);
        };
        this.binds += () => { task.ProgressChanged += handler; };
        this.unbinds += () => { task.ProgressChanged -= handler; };
        // Subscribed directly as well, since SetTask may run while the object is already enabled,
        // and OnEnable will not fire again.
        task.ProgressChanged += handler;

        // grouped item own
        if(task.GetType() == typeof(GroupedItemCollectionOwnQuestTask))
        {
            var qt = (GroupedItemCollectionOwnQuestTask)task;
            var group = Instantiate(Resources.Load("AllScene/ItemListContainerForQuestTask")) as GameObject;

            // Each sub-task gets its own icon and amount, plus its own handler that redraws only
            // that amount.
            foreach(var each_task_objy in qt.GetTasks())
            {
                var each_task = (ItemCollectionOwnQuestTask)each_task_objy;
                var item = Instantiate(Resources.Load<GameObject>("AllScene/ItemForQuestTask"));
                // The icon key comes from the sub-task name, and a name with no atlas entry throws
                // here.
                item.transform.Find("icon").GetComponent<Image>().sprite = Core.Instance.iconsAtlas[Utilities.TitleCaseToSnakeCase(each_task.name)];
                item.transform.Find("txtAmount").GetComponent<TextMeshProUGUI>().SetText(each_task.GetProgressString());
                item.transform.SetParent(group.transform, false);

                ProgressChangedHandler each_handler = (t, progress) => {
                    item.transform.Find("txtAmount").GetComponent<TextMeshProUGUI>().SetText(each_task.GetProgressString());
                };
                this.binds += () => { each_task.ProgressChanged += each_handler; };
                this.unbinds += () => { each_task.ProgressChanged -= each_handler; };
                each_task.ProgressChanged += each_handler;
            }
            group.transform.SetParent(this.transform, false);
        }
        else if(task.GetType() == typeof(GroupedItemCollectionFindQuestTask))
        {
            var qt = (GroupedItemCollectionFindQuestTask)task;
            var group = Instantiate(Resources.Load("AllScene/ItemListContainerForQuestTask")) as GameObject;

            foreach(var each_task_objy in qt.GetTasks())
            {
                var each_task = (ItemCollectionFindQuestTask)each_task_objy;
                var item = Instantiate(Resources.Load<GameObject>("AllScene/ItemForQuestTask"));
                item.transform.Find("icon").GetComponent<Image>().sprite = Core.Instance.iconsAtlas[Utilities.TitleCaseToSnakeCase(each_task.name)];
                item.transform.Find("txtAmount").GetComponent<TextMeshProUGUI>().SetText(each_task.GetProgressString());
                item.transform.SetParent(group.transform, false);

                ProgressChangedHandler each_handler = (t, progress) =>
                {
                    item.transform.Find("txtAmount").GetComponent<TextMeshProUGUI>().SetText(each_task.GetProgressString());
                };
                this.binds += () => { each_task.ProgressChanged += each_handler; };
                this.unbinds += () => { each_task.ProgressChanged -= each_handler; };
                each_task.ProgressChanged += each_handler;
            }
            group.transform.SetParent(this.transform, false);
        }

        // contribute resources or materials
        else if(task.GetType() == typeof(ContributeQuestTask))
        {
            var qt = (ContributeQuestTask)task;
            var group = Instantiate(Resources.Load("AllScene/ItemListContainerForQuestTask")) as GameObject;

            // Contribution amounts are fixed values read once, so these entries get no progress
            // handler.
            foreach(var each_task in qt.GetItems())
            {
                var item = Instantiate(Resources.Load<GameObject>("AllScene/ItemForQuestTask"));
                item.transform.Find("icon").GetComponent<Image>().sprite = Core.Instance.iconsAtlas[Utilities.TitleCaseToSnakeCase(each_task.name)];
                item.transform.Find("txtAmount").GetComponent<TextMeshProUGUI>().SetText(each_task.amount.ToString());
                item.transform.SetParent(group.transform, false);
            }
            group.transform.SetParent(this.transform, false);
        }

        // Checked separately from the grouped and contribute branches, so a task of those types
        // can also get a button.
        if(task is IQuestTaskWithAction)
        {
            // No button is created when the parent quest is already complete.
            var isStateComplete = Quest.IsStateComplete(this.GetStateOfQuest());

            if(isStateComplete == false)
            {
                var taskWithActionButton = (IQuestTaskWithAction)task;
                var go = Instantiate(Resources.Load("AllScene/ButtonForQuestTaskWithAction")) as GameObject;
                go.transform.SetParent(this.transform, false);
                
                var actionText = taskWithActionButton.GetActionLabel();
                // The label is converted to snake case and used as a localization key; when no
                // translation comes back, the raw label is shown.
                var translatedActionText = LeanLocalization.GetTranslationText(Utilities.TitleCaseToSnakeCase(actionText));
                if(translatedActionText != null)
                {
                    actionText = translatedActionText;
                }
                go.transform.Find("txtAction").GetComponent<TextMeshProUGUI>().text = actionText;


                // The button hides itself once the task counts as complete, either right after the
                // action or on any later progress change.
                go.GetComponent<Button>().onClick.AddListener(() => {
                    taskWithActionButton.GetAction()();
                    if(task.IsComplete(task.GetProgress()))
                    {
                        go.SetActive(false);
                    }
                });

                ProgressChangedHandler actionHandler = (t, progress) => {
                    if(task.IsComplete(task.GetProgress()))
                    {
                        go.SetActive(false);
                    }
                };
                this.binds += () => { task.ProgressChanged += actionHandler; };
                this.unbinds += () => { task.ProgressChanged -= actionHandler; };
                task.ProgressChanged += actionHandler;
            }
        }
    }

    /// <summary>
    /// Progress is appended while the parent quest is active, or when the task itself asks to keep
    /// it. For example, a description "Ship eggs" with progress "3/5" becomes "Ship eggs (3/5)",
    /// and an empty progress string adds nothing.
    /// </summary>
    private string GenerateDescription(IQuestTask task)
    {
        var desc = task.GetDescription();
        var retainProgressOnComplete = false;

        // Without GetStateOfQuest, only the task's own setting decides.
        if(this.GetStateOfQuest != null)
        {
            // Update runtime
            retainProgressOnComplete = Quest.IsStateActive(this.GetStateOfQuest());
        }

        var retainProgressOnIncompleteRequired = task.ShouldRetainInComplete();


        if(retainProgressOnComplete || retainProgressOnIncompleteRequired)
        {
            var progressString = task.GetProgressString();
            if(!string.IsNullOrEmpty(progressString))
            {
                desc = desc + " (" + progressString + ")";
            }
        }

        return desc;
    }
}
