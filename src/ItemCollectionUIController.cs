/*
 * Draws one item collection as a pool of item slots built from firstItem. Refresh updates the
 * count, dimming and click handler of every slot and enables the craft button when the manager
 * lists this collection as craftable. Crafting removes owned items, adds the collection to
 * storage, announces it and refreshes the whole window. Init must run first, because every other
 * method reads data.
 */
using System.Collections.Generic;
using System.Linq;
using Google2u;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One item collection in the browser: its items (and extra items) with the counts the player owns, each opening
/// the item's tooltip, and the craft button, which takes CRAFT_ITEMS owned items for one collection.
/// </summary>
public class ItemCollectionUIController : MonoBehaviour
{
    /// <summary>
    /// The most items a craft removes, at most one of each listed name.
    /// </summary>
    public const int CRAFT_ITEMS = 9;

    [HideInInspector] public WItemCollection wItemCollection;
    public TextMeshProUGUI nameText;
    public GameObject firstItem;
    public Button craftButton;

    ItemCollectionDataRow data;
    readonly List<GameObject> itemGOs = new List<GameObject>();

    /// <summary>
    /// Regular items first, then extras. Slot i always shows entry i of this list.
    /// </summary>
    List<string> Items()
    {
        return data._Items.Concat(data._ExtraItems).ToList();
    }

    public void Init(ItemCollectionDataRow data)
    {
        gameObject.SetActive(true);
        this.data = data;
        name = data._Name;
        Refresh();
    }

    public void Refresh()
    {
        Core core = Core.Instance;
        List<string> items = Items();
        nameText.SetText(data._Name);
        // firstItem is both the template and slot 0. The pool only grows, and slots that are not
        // needed are hidden.
        if (itemGOs.Count == 0) itemGOs.Add(firstItem);
        // Runs up to the larger count so the same pass grows and hides slots. With 12 items and
        // one slot, 11 clones are made. With 10 items and 12 slots, slots 10 and 11 are hidden.
        for (int i = 0; i < Mathf.Max(items.Count, itemGOs.Count); i++)
        {
            // Clones go under the template's parent without keeping world position, so the layout
            // places them.
            if (i >= itemGOs.Count) itemGOs.Add(Instantiate(firstItem, firstItem.transform.parent, false));
            itemGOs[i].SetActive(i < items.Count);
            if (i >= items.Count) continue;

            string itemName = items[i];
            int owned = core.storageManager.GetItemCount(StorageItemType.WishlistItem, itemName);
            ItemRarityID rarity = core.itemCollectionManager.GetItemRarity(core.itemCollectionManager.GetItemIdFromName(itemName));
            itemGOs[i].name = itemName;
            Image icon = itemGOs[i].transform.Find("Item Image").GetComponent<Image>();
            icon.sprite = core.iconsAtlas[Utilities.TitleCaseToSnakeCase(itemName)];
            // Items the player does not own are drawn at 40% opacity.
            icon.color = owned > 0 ? Color.white : new Color(1, 1, 1, 0.4f);
            itemGOs[i].transform.Find("Count Text").GetComponent<TextMeshProUGUI>().SetText(ItemCollectionManager.rarityColor[(int)rarity] + "x" + owned + "</color>");
            Button button = itemGOs[i].GetComponent<Button>();
            // Slots are reused on every refresh. Without clearing, each click would also fire the
            // handlers of earlier refreshes for names that may have moved.
            button.onClick.RemoveAllListeners();
            // itemName is declared inside the loop, so each handler captures its own slot's name.
            button.onClick.AddListener(() => OnItemClick(itemName));
        }
        craftButton.interactable = core.itemCollectionManager.GetCraftableItems().Contains(data._No);
    }

    public void OnItemClick(string itemName)
    {
        wItemCollection.tooltipItemCol.Show(itemName, transform.position);
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");
        Core core = Core.Instance;
        // Checks craftability again, because the button's state may be older than the storage.
        if (btnName != "craft" || !core.itemCollectionManager.GetCraftableItems().Contains(data._No)) return;

        // ToList picks every item before any is removed, using the counts as they were, then takes
        // the first nine owned names in list order. With 11 owned names, the last two stay.
        foreach (string itemName in Items().Where(item => core.storageManager.GetItemCount(StorageItemType.WishlistItem, item) > 0).Take(CRAFT_ITEMS).ToList())
        {
            core.storageManager.RemoveItem(StorageItemType.WishlistItem, itemName, 1);
        }
        // The collection is stored under its name. Only after that are listeners told and the
        // whole window redrawn.
        core.storageManager.AddItem(StorageItemType.ItemCollection, data._Name, 1);
        core.itemCollectionManager.TriggerItemCrafted(data._Name);
        wItemCollection.Refresh();
    }
}
