/*
 * Lets the player pick how many of one storage item to sell, from 1 up to the number owned, and
 * shows the total price. Selling removes the items, pays coins and closes the window.
 */
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sells some of a storage item for coins: "plus" and "minus" choose how many, "sell" sells them.
/// </summary>
public class WSellStorageItem : MonoBehaviour
{
    public TextMeshProUGUI descText;
    public TextMeshProUGUI countText;
    public Image itemImage;

    StorageItem item;
    /// <summary>
    /// Starts at 1 for every window.
    /// </summary>
    int count = 1;

    void InitWithData(StorageItem item)
    {
        this.item = item;
        itemImage.sprite = Core.Instance.iconsAtlas[Core.Instance.storageManager.GetStorageItemTextureName(item)];
        itemImage.SetNativeSize();
        Utilities.FitImageIntoRect(itemImage, 90, 90);
        UpdateView();
    }

    void UpdateView()
    {
        // The unit price times the count, so 3 items at 20 show 60.
        int price = Core.Instance.storageManager.GetSellPrice(item) * count;
        countText.SetText(count.ToString());
        descText.SetText(LeanLocalization.GetTranslationText("sell_item_info").Replace("{0}", count + " " + item.name).Replace("{1}", Utilities.GetIcon("money") + Utilities.AddCommas(price)));
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");
        int owned = Core.Instance.storageManager.GetItemCount(item.type, item.name);
        switch (btnName)
        {
            case "close":
                GetComponent<WindowController>().CloseWindow();
                break;
            case "plus":
            case "minus":
                // Kept between 1 and the number owned. With 3 owned, "plus" at 3 stays at 3. With
                // none owned, the count is held at 1.
                count = Mathf.Clamp(count + (btnName == "plus" ? 1 : -1), 1, Mathf.Max(owned, 1));
                UpdateView();
                break;
            case "sell":
                // The count is limited by what is owned now, which can be less than when it was
                // chosen. With none owned, nothing is removed and 0 coins are paid.
                int sold = Mathf.Min(count, owned);
                int price = Core.Instance.storageManager.GetSellPrice(item) * sold;
                // The window closes before storage and coins change.
                GetComponent<WindowController>().CloseWindow();
                Core.Instance.storageManager.RemoveItem(item.type, item.name, sold);
                Core.Instance.coinsManager.Add(price);
                break;
        }
    }
}
