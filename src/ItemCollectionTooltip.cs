/*
 * Shows one item's tooltip and handles its buttons. Show fills in the name and the text, moves the
 * tooltip and remembers the item. Then "wishlist" logs in if needed, opens a message dialog and
 * asks the server to add that item. The dialog gets a success message or an error message once the
 * server replies.
 */
using Lean.Localization;
using TMPro;
using UnityEngine;

/// <summary>
/// The item tooltip of the item-collection browser: the item's name in its rarity's colour, where it can be found,
/// and "wishlist", which puts it on the player's wishlist for friends to send.
/// </summary>
public class ItemCollectionTooltip : MonoBehaviour
{
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI descText;

    /// <summary>
    /// Set by Show and read when the wishlist button is pressed.
    /// </summary>
    string itemName;

    public void Show(string itemName, Vector3 position)
    {
        ItemCollectionManager manager = Core.Instance.itemCollectionManager;
        this.itemName = itemName;
        ItemRarityID rarity = manager.GetItemRarity(manager.GetItemIdFromName(itemName));
        // rarityColor is indexed by the rarity's enum value and holds an opening colour tag, which
        // the trailing "</color>" closes.
        nameText.SetText(ItemCollectionManager.rarityColor[(int)rarity] + itemName + "</color>");
        descText.SetText(manager.GetCanBeFoundAtDescription(itemName).desc);
        transform.position = position;
        gameObject.SetActive(true);
    }

    public void HideTooltipImmediately()
    {
        gameObject.SetActive(false);
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");
        // The tooltip hides before any action, so it is gone when the dialog opens.
        HideTooltipImmediately();
        if (btnName == "wishlist") TryAddWishlist();
    }

    void TryAddWishlist()
    {
        // Copied into a local so the callbacks keep the item that was clicked, even if Show sets a
        // different itemName before the server replies.
        string item = itemName;
        Core.Instance.playfabManager.EnsureLoggedIn(() =>
        {
            WInfo winfo = Core.Instance.windowManager.CreateAndShowMessageDialog(null, false, true);
            Core.Instance.playfabManager.AddToWishlist(item, result =>
            {
                winfo.SetIsLoading(false);
                // "{0}" in the localized text is replaced with the item's name.
                winfo.SetMessage(LeanLocalization.GetTranslationText("wishlist_added").Replace("{0}", item));
                winfo.SetCloseable();
            }, error =>
            {
                Debug.LogWarning("ItemCollectionTooltip.TryAddWishlist() Error : " + error.GenerateErrorReport());
                winfo.SetIsLoading(false);
                // Only PlayFabErrorCode.Unknown is reported as a full wishlist. Every other error
                // is shown as a failure to reach the server.
                winfo.SetMessage(LeanLocalization.GetTranslationText(error.Error == PlayFab.PlayFabErrorCode.Unknown ? "wishlist_full" : "playfab_connecting_server_fail"));
                winfo.SetCloseable();
            });
        });
    }
}
