/*
 * Shows the player's storage as a grid of slots, each holding up to STACK_SIZE of one item, with a
 * dropdown filter by item type. OnFilterChanged picks the items and UpdateDisplay starts
 * UpdateDisplayCor, which reuses or creates StorageItemController slots by index, ten per frame,
 * then fills the rest up to capacity with empty slots when unfiltered or hides the spare slots
 * when filtered. Storage count and expansion events from the storage manager reapply the current
 * filter. Buttons expand storage, sell the selected item or use a selected booster.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WStorage : MonoBehaviour
{

    public Transform content;
    public TextMeshProUGUI capacityText;
    public GameObject useButton;
    public GameObject sellButton;
    public ScrollRect scrollRect;

    public TMP_Dropdown filterDropdown;
    public GameObject storageItemPF;
    /// <summary>
    /// The slot chosen by the player; the sell and use buttons act on it.
    /// </summary>
    public StorageItem selectedItem;

    /// <summary>
    /// Pool of slot controllers indexed by slot position, reused across refreshes and never
    /// destroyed here.
    /// </summary>
    private List<StorageItemController> stControllers = new List<StorageItemController>();

    /// <summary>
    /// True before the first filter change and after each refresh, so only player-driven dropdown
    /// changes play a click sound.
    /// </summary>
    bool firstFilterChange = true;

    /// <summary>
    /// At most this many slots are built per frame before the coroutine yields.
    /// </summary>
    const int ITEMS_PER_FRAME = 10;

    /// <summary>
    /// Set when the storage tutorial dialogue was shown; it gives newly created Maneki Neko slots a
    /// fixed GameObject name.
    /// </summary>
    private bool isStorageTutorial;


    void OnEnable()
    {
        Core.Instance.storageManager.StorageItemCountChanged += StorageItemCountChanged;
        Core.Instance.storageManager.StorageExpanded += StorageExpanded;
    }

    void OnDisable()
    {
        if (Core.isQuitting)
            return;
        
        Core.Instance.storageManager.StorageItemCountChanged -= StorageItemCountChanged;
        Core.Instance.storageManager.StorageExpanded -= StorageExpanded;
    }

    void Start()
    {
        useButton.SetActive(false);
        sellButton.SetActive(false);

        capacityText.SetText("Capacity : " + Core.Instance.storageManager.SlotsUsed() + " / " + SaveManager.playerData.storageCapacity);
    }

    public void OnWindowOpened()
    {
        Core.Instance.storageManager.TriggerStorageOpened();
        // The tutorial is tried only if the player owns at least one Maneki Neko amulet.
        if (Core.Instance.amuletsManager.GetOwnedCount(AmuletID.ManekiNeko) > 0 && Core.Instance.dialogueManager.ShowDialogueIfMetRequirement(DialogueID.Storage_Tutorial))
        {
            isStorageTutorial = true;
        }

        UpdateDisplay();
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");
        switch (btnName)
        {
            case "close":
                Core.Instance.windowManager.CloseActiveWindow();
                break;
            case "expand":
                // The expansion step is capped at EXPAND_STEP (10) and at the remaining room
                // below 500. For example, capacity 495 gives 5.
                if (!Core.Instance.storageManager.IsStorageMaxed())
                {
                    Core.Instance.windowManager.ShowWindow("LevelSelect/WExpandStorage", new WExpandStorageData(Mathf.Min(StorageManager.EXPAND_STEP, StorageManager.MAX_CAPACITY - Core.Instance.storageManager.GetCapacity()), false));
                }
                break;
            case "sell":
                Core.Instance.windowManager.ShowWindow("LevelSelect/WSellStorageItem", selectedItem);
                break;
            case "use":
                // Only boosters do anything here; the item's idx is cast straight to an AmuletID.
                if (selectedItem.type == StorageItemType.Booster)
                {
                    Core.Instance.amuletsManager.ValidateThenApplyEffect((AmuletID)selectedItem.idx);
                }
                break;
        }

        Core.Instance.tooltipManager.HideTooltipImmediately();
    }

    public void OnFilterChanged(bool scrollToTop = true)
    {
        if (!firstFilterChange)
        {
            SoundManager.PlaySFX("button_click");
        }
        firstFilterChange = false;

        // Both coroutines are stopped by name, which only works for coroutines started with the
        // string form of StartCoroutine, as UpdateDisplay does.
        StopCoroutine("AddItemsCor");
        StopCoroutine("UpdateDisplayCor");

        // Value 0 shows every item sorted by type; values 1 to 7 each show one item type.
        switch (filterDropdown.value)
        {
            case 0://type
                UpdateDisplay(SaveManager.playerData.storageItems.OrderBy(item => item.type).ToList(), scrollToTop);
                break;
            case 1://material
                UpdateDisplay(SaveManager.playerData.storageItems.Where(item => item.type == StorageItemType.Material).ToList(), scrollToTop);
                break;
            case 2://pet item
                UpdateDisplay(SaveManager.playerData.storageItems.Where(item => item.type == StorageItemType.PetItem).ToList(), scrollToTop);
                break;
            case 3://item collection
                UpdateDisplay(SaveManager.playerData.storageItems.Where(item => item.type == StorageItemType.ItemCollection).ToList(), scrollToTop);
                break;
            case 4://wishlist item
                UpdateDisplay(SaveManager.playerData.storageItems.Where(item => item.type == StorageItemType.WishlistItem).ToList(), scrollToTop);
                break;
            case 5://hint
                UpdateDisplay(SaveManager.playerData.storageItems.Where(item => item.type == StorageItemType.Hint).ToList(), scrollToTop);
                break;
            case 6://booster
                UpdateDisplay(SaveManager.playerData.storageItems.Where(item => item.type == StorageItemType.Booster).ToList(), scrollToTop);
                break;
            case 7://event item
                UpdateDisplay(SaveManager.playerData.storageItems.Where(item => item.type == StorageItemType.EventItem).ToList(), scrollToTop);
                break;
        }
    }

    public void OnScrollChanged(float value)
    {
        if (Core.Instance.tooltipManager.tooltipWidget.activeSelf)
        {
            Core.Instance.tooltipManager.HideTooltipImmediately();
        }
    }

    public void UpdateDisplay(List<StorageItem> itemList = null, bool scrollToTop = false)
    {
        // A null list means "reapply the current filter", which is how the event handlers refresh
        // the display; such a refresh plays no click sound, as the player changed no filter.
        if (itemList == null)
        {//refreshUI
            firstFilterChange = true;
            OnFilterChanged(scrollToTop);
            return;
        }

        if (scrollToTop)
        {
            scrollRect.verticalNormalizedPosition = 1f;
        }

        StartCoroutine("UpdateDisplayCor", itemList);

        capacityText.SetText("Capacity : " + Core.Instance.storageManager.SlotsUsed() + " / " + SaveManager.playerData.storageCapacity);
    }

    IEnumerator UpdateDisplayCor(List<StorageItem> itemList)
    {
        int itemsPerFrameCounter = ITEMS_PER_FRAME;
        // Treated as filtered when the list has fewer entries than storage; a type filter that
        // matches every entry therefore counts as unfiltered and shows empty slots too.
        bool filtered = itemList.Count != SaveManager.playerData.storageItems.Count;


        useButton.SetActive(false);
        sellButton.SetActive(false);

        int slotsUsed = 0;
        foreach (StorageItem item in itemList)
        {
            int count = item.count;
            // Splits a count into full stacks plus a remainder, so with a stack size of S a count
            // of 2S+3 fills slots of S, S and 3.
            while (count > 0)
            {
                int amount = Mathf.Min(count, StorageManager.STACK_SIZE);
                count -= amount;

                StorageItemController stController;
                // Slots that already have a controller reuse it; a new prefab instance is made
                // only past the end of the pool.
                if (slotsUsed < stControllers.Count)
                {
                    stController = stControllers[slotsUsed];
                }
                else
                {
                    GameObject itemGo = Instantiate(storageItemPF);
                    itemGo.transform.SetParent(content, false);
                    stController = itemGo.GetComponent<StorageItemController>();
                    stController.wStorage = this;
                    stControllers.Add(stController);

                    // Fixed names are given only to newly created objects, so reused slots keep
                    // whatever name they had.
                    if(isStorageTutorial && item.name == "Maneki Neko")
                    {
                        itemGo.name = "Storage Item (Maneki Neko)";
                    }
                    if(Core.Instance.dialogueManager.currentDialogueId == (int)DialogueID.Sandwich_Tutorial && item.name == "Rory's Sandwich")
                    {
                        itemGo.name = "Storage Item (Rory's Sandwich)";
                    }
                }

                // The StorageItem object is the same one held in playerData.storageItems, so the
                // corrected name is written to the saved item too.
                item.name = GetSuitableItemName(item.name);

                stController.Init(item, amount);

                slotsUsed++;

                itemsPerFrameCounter--;
                if (itemsPerFrameCounter == 0)
                {
                    itemsPerFrameCounter = ITEMS_PER_FRAME;
                    yield return null;
                }
            }
        }

        // Walks the remaining slot positions up to the saved capacity.
        while (slotsUsed < SaveManager.playerData.storageCapacity)
        {
            StorageItemController stController = null;
            if (slotsUsed < stControllers.Count)
            {
                stController = stControllers[slotsUsed];
            }
            else if(!filtered)
            {
                GameObject itemGo = Instantiate(storageItemPF);
                itemGo.transform.SetParent(content, false);
                stController = itemGo.GetComponent<StorageItemController>();
                stController.wStorage = this;
                stControllers.Add(stController);
            }
            else
            {
                // Only this branch counts toward the per-frame limit in this loop; reused and
                // newly created slots do not.
                itemsPerFrameCounter--;
                if (itemsPerFrameCounter == 0)
                {
                    itemsPerFrameCounter = ITEMS_PER_FRAME;
                    yield return null;
                }
            }

            // Unfiltered views show existing spare controllers as empty slots, while filtered
            // views hide them.
            if(stController != null)
            {
                if(!filtered)
                {
                    stController.Init(null, 0);
                }
                else
                {
                    stController.gameObject.SetActive(false);
                }
            }

            slotsUsed++;
        }

        // Waits one more frame before announcing that the refresh is complete to the dialogue
        // system.
        yield return null;
        Core.Instance.dialogueManager.DialogueEvent.Invoke("storage_refresh_complete");
    }

    void StorageItemCountChanged(object sender, StorageItemType type, string name, int count, int result)
    {
        UpdateDisplay();
    }

    void StorageExpanded(object sender, int newCapacity)
    {
        // The new capacity argument is unused; the refresh reads capacity from playerData.
        UpdateDisplay();
    }

    string GetSuitableItemName(string name)
    {
        string result = string.Empty;

        switch (name)
        {
            case "Kids Dream":
                result = "Kid\'s Dream";
                break;
            default:
                result = name;
                break;
        }

        return result;
    }

    void OnWindowClosed()
    {
        Core.Instance.tooltipManager.HideTooltipImmediately();
    }
}
