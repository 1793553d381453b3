/*
 * Fills a purchase-result window from a WPurchaseSuccessData and finishes the purchase when the
 * window closes. InitWithData sets the item image, title and info text, each with a fallback. It
 * then lays out one entry per reward, reusing the prefab's first entry and cloning it for the
 * rest. OnWindowClosed uses the rewards and productID kept by InitWithData, so that call must have
 * run first. Afterwards it refreshes an open shop window and tells an open promo window that its
 * promo was bought.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows what was bought. It grants the rewards and takes the purchase off the pending list when it closes.
/// </summary>
public class WPurchaseSuccess : MonoBehaviour
{
    public Image itemImg;
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI infoText;
    public GameObject firstRewardItem;
    public RectTransform rewardList;
    
    /// <summary>
    /// Kept from InitWithData so that OnWindowClosed can grant these rewards.
    /// </summary>
    private List<RegularData> rewards;
    private string productID;

    void InitWithData(WPurchaseSuccessData data)
    {
        rewards = data.rewards;
        productID = data.productID;

        // Setting item
        itemImg.sprite = Core.Instance.windowAtlas[data.imgTextureName];
        itemImg.SetNativeSize();
        Utilities.FitImageIntoRect(itemImg, 80, 80);

        // Setting title
        if(data.title == null)
        {
            // Only a null title falls back to this fixed English string; an empty string is shown
            // as given.
            titleText.text = "Purchase Success";
        }
        else
        {
            titleText.text = data.title;
        }

        // Setting info
        if (data.infoDescription == null)
        {
            // Without a custom description, the localized success line and the item name appear on
            // two separate lines.
            infoText.text = Lean.Localization.LeanLocalization.GetTranslationText("purchase_success_info") + "\n" + data.itemName;
        }
        else
        {
            infoText.text = data.infoDescription;
        }

        // Setting rewards
        for (int i = 0; i < rewards.Count; i++)
        {
            // The first reward with no texture hides the whole reward row (the entries' parent)
            // and stops the loop. Later rewards are then not shown, even if they have textures.
            if (rewards[i].texture == null)
            {
                firstRewardItem.transform.parent.gameObject.SetActive(false);                
                break;
            }
            GameObject go;

            // Index 0 reuses the entry already in the layout; each later reward gets a clone
            // placed under the same parent.
            if (i > 0)
            {
                // Instantiate new
                go = Instantiate(firstRewardItem, firstRewardItem.transform.parent);
            }
            else
            {
                // Use existing
                go = firstRewardItem;
            }

            Image img = go.transform.Find("Image").GetComponent<Image>();
            TextMeshProUGUI count = go.transform.Find("Count").GetComponent<TextMeshProUGUI>();
            
            Debug.Log("The texture name : " + rewards[i].texture);
            img.sprite = Core.Instance.iconsAtlas[rewards[i].texture];
            img.SetNativeSize();
            Utilities.FitImageIntoRect(img, 70, 70);
            count.text = "x" + Utilities.AddCommas(rewards[i].amount);

            // Daily gem and daily platinum chest rewards use their name as raw tooltip text
            // instead of a tooltip built from the image.
            if (rewards[i].type == RegularType.DailyGem)
            {
                ShowTooltipOnClick tooltip = go.GetComponent<ShowTooltipOnClick>();
                tooltip.imageContainingTextureForTooltip = null;
                tooltip.tooltipTitleText = rewards[i].name;
                tooltip.isRawText = true;
            }

            if (rewards[i].type == RegularType.DailyPlatinumChest)
            {
                ShowTooltipOnClick tooltip = go.GetComponent<ShowTooltipOnClick>();
                tooltip.imageContainingTextureForTooltip = null;
                tooltip.tooltipTitleText = rewards[i].name;
                tooltip.isRawText = true;
            }
        }
        // The width is 80 per reward, plus 10 between neighbours, plus 20 of padding. Three
        // rewards give 240 + 20 + 20 = 280. The count includes every reward in the list.
        rewardList.sizeDelta = new Vector2(80 * rewards.Count + (10 * (rewards.Count - 1) + 20), rewardList.sizeDelta.y);

        float parentWidth = rewardList.transform.Find("..").GetComponent<RectTransform>().sizeDelta.x;
        // When the list is wider than its parent, its x anchor is set to half its own width, for
        // example 140 for a 280-wide list.
        if(rewardList.sizeDelta.x > parentWidth)
        {
            rewardList.anchoredPosition = new Vector2(rewardList.sizeDelta.x / 2, rewardList.anchoredPosition.y);
        }
    }

    void OnWindowClosed()
    {
        if (Elvevan.HM4.Settings.testIapAndAds == false)
        {
            // Outside test mode, this window's purchase is taken off the pending list and the change
            // is saved before rewards are added.
            Debug.LogFormat("{0} is no longer pending", productID);
            // Find returns null when no pending entry has this id, and Remove(null) then removes
            // nothing.
            SaveManager.playerData.pendingIAPs.Remove(SaveManager.playerData.pendingIAPs.Find(p => p.id == productID));
            SaveManager.SaveGame(cloudSave: false);
        }
        // Rewards are granted in both modes, after any removal of the pending entry has been
        // saved.
        Utilities.AddRegular(rewards);

        WShop wShop = Core.Instance.windowManager.GetWindowController<WShop>();
        // Each follow-up runs only if the window manager returns that window.
        if (wShop != null)
        {
            wShop.Refresh();
        }
        Windows.AllScene.WPromoIAP wpromoIAP = Core.Instance.windowManager.GetWindowController<Windows.AllScene.WPromoIAP>();
        if (wpromoIAP != null)
        {
            wpromoIAP.OnPromoBought();
        }
    }
}
