/*
 * Draws one storage grid cell and decides which actions it offers. Init fills the cell from a
 * StorageItem, or shows an empty slot for null, picking a background per item type and setting
 * canSell and canUse. OnClick moves the window's single use and sell buttons onto this cell,
 * positions them by which actions are allowed, and records the item as the window's selection.
 */
using System;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Lean.Localization;

public class StorageItemController : MonoBehaviour
{
    [HideInInspector]
    public WStorage wStorage;

    public TextMeshProUGUI itemName;
    public Image bgImage;
    public Image itemImage;
    public TextMeshProUGUI countText;


    public StorageItem item;

    /// <summary>
    /// Count shown in this cell, passed in separately from the item.
    /// </summary>
    public int thisCellCount;

    public bool canUse;
    public bool canSell;

    public void Init(StorageItem itemData, int thisCellCount)
    {
        gameObject.SetActive(true);
        item = itemData;
        this.thisCellCount = thisCellCount;

        // Both flags are reset on every Init, so a cell drawn again starts with no actions.
        canSell = canUse = false;

        if (itemData != null)
        {
            itemName.gameObject.SetActive(true);
            itemImage.gameObject.SetActive(true);
            countText.gameObject.SetActive(true);

            itemName.SetText(item.name);
            switch (item.type)
            {
                case StorageItemType.Material:
                    bgImage.sprite = Singleton<Core>.Instance.windowAtlas["slot8"];
                    canSell = true;
                    break;
                case StorageItemType.WishlistItem:
                // Wishlist and collection items share this case; only the background differs.
                case StorageItemType.ItemCollection:
                    if (item.type.Equals(StorageItemType.ItemCollection))
                        bgImage.sprite = Singleton<Core>.Instance.windowAtlas["slot2"];
                    else bgImage.sprite = Singleton<Core>.Instance.windowAtlas["slot3"];

                    canSell = true;
                    break;
                case StorageItemType.Hint:
                    bgImage.sprite = Singleton<Core>.Instance.windowAtlas["slot6"];
                    canSell = true;
                    break;
                case StorageItemType.Booster:
                    bgImage.sprite = Singleton<Core>.Instance.windowAtlas["slot4"];
                    canSell = true;
                    // Boosters are the only type that can be used.
                    canUse = true;
                    break;
                case StorageItemType.EventItem:
                    bgImage.sprite = Singleton<Core>.Instance.windowAtlas["slot5"];
                    canSell = true;
                    break;
                case StorageItemType.PetItem:
                    bgImage.sprite = Singleton<Core>.Instance.windowAtlas["slot7"];
                    
                    // A pet item is sellable only when a matching outfit row exists and its bought
                    // bit is set. The row's 1-based category picks the entry in catCostumeBought
                    // and its 1-based option picks the bit, so category 2, option 3 tests bit 2 of
                    // entry 1.
                    var itemOutfit = Google2u.CatOutfit.Instance.Rows.FirstOrDefault(dat => dat._Name == item.name);
                    if (itemOutfit != null)
                    {
                        if (Utilities.TestBinaryIntValue(SaveManager.playerData.catCostumeBought[itemOutfit._CategoryIdx - 1], itemOutfit._OptionsIdx - 1))
                        {
                            canSell = true;
                        }
                    }
                    break;
            }
            
            itemImage.sprite = Singleton<Core>.Instance.iconsAtlas[Singleton<Core>.Instance.storageManager.GetStorageItemTextureName(item)];
            itemImage.SetNativeSize();
            Utilities.FitImageIntoRect(itemImage, 65, 65);

            countText.SetText("x" + thisCellCount);
        }
        else
        {
            bgImage.sprite = Singleton<Core>.Instance.windowAtlas["slot_empty"];
            itemName.gameObject.SetActive(false);
            itemImage.gameObject.SetActive(false);
            countText.gameObject.SetActive(false);
        }
    }

    public void OnClick()
    {
        if (item == null) return;

        // With both buttons shown, use sits at -40 and sell at -65 below the cell; a single button
        // sits at -52.5.
        if (canUse)
        {
            wStorage.useButton.transform.SetParent(transform, false);
            wStorage.useButton.transform.localPosition = new Vector2(0, canSell ? -40 : -52.5f);
            wStorage.useButton.SetActive(true);
        }
        else wStorage.useButton.SetActive(false);

        if (canSell)
        {
            wStorage.sellButton.transform.SetParent(transform, false);
            wStorage.sellButton.transform.localPosition = new Vector2(0, canUse ? -65 : -52.5f);
            wStorage.sellButton.SetActive(true);
        }
        else wStorage.sellButton.SetActive(false);

        wStorage.selectedItem = item;

        // Raises storage_item_clicked on the dialogue event after the selection is recorded.
        Singleton<Core>.Instance.dialogueManager.DialogueEvent.Invoke("storage_item_clicked");
    }
}
