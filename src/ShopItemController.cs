/*
 * Drives one shop entry that sells either a booster paid with coins or gems, or a real-money store
 * product. Each Init overload fills the shared UI fields for its kind, records shopItemType, and
 * rebinds the buy button to OnButtonClick with "buy", "locked" or "purchased". The quantity arrows
 * go through OnButtonClick, which runs the booster Init again with the new count. Buying a booster
 * reaches BuyItem after a confirmation window. A store product goes through iapManager, whose
 * success event comes back through ProductPurchaseSuccessHandler to BuyItem. BuyItem relies on
 * maxBuyCount, buyCount, multiplier and the data row stored by the last Init.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lean.Localization;

public class ShopItemController : MonoBehaviour
{
    /// <summary>
    /// Amulet marks the booster path paid with coins or gems, and IAP marks the store product path;
    /// OnButtonClick and BuyItem branch on it.
    /// </summary>
    public enum ShopItemType { Amulet, IAP }

    public TMPro.TextMeshProUGUI itemNameText;

    public GameObject boosterInfoPanel;
    public TMPro.TextMeshProUGUI boosterPriceText;
    public TMPro.TextMeshProUGUI boosterCountText;
    public GameObject boosterLeftButton;
    public GameObject boosterRightButton;

    public Image itemImageBG;
    public Image itemImage;

    public GameObject infoButton;

    public Button buyButton;
    public TMPro.TextMeshProUGUI buyButtonText;

    public GameObject descPanel;
    public TMPro.TextMeshProUGUI descText;

    public Transform tagDummyTr;

    public GameObject valueBG;
    public TMPro.TextMeshProUGUI valueText;

    /// <summary>
    /// Owner window, assigned from outside. The IAP Init moves its shared mostPopularTag and
    /// bestValueTag, so it must be set before a row with a sticker is shown.
    /// </summary>
    [HideInInspector]
    public WShop wShop;
    /// <summary>
    /// Reward scale for store products. Above 1 it shows as a badge such as x2, and BuyItem
    /// multiplies every reward amount by it.
    /// </summary>
    public float multiplier;

    public GameObject coret;
    public TMPro.TextMeshProUGUI discountPrice;
    public GameObject discountSticker;
    public TMPro.TextMeshProUGUI discountText;
    /// <summary>
    /// Percent off, set from outside before Init: 20 multiplies the price by 0.8. Zero hides the
    /// struck-through mark.
    /// </summary>
    [HideInInspector]
    public float discountPercentage;
    /// <summary>
    /// Sticker template: {discount} is replaced with discountPercentage, and {limited} with the
    /// remaining stock over the total.
    /// </summary>
    [HideInInspector]
    public string stickerText;

    ShopItemType shopItemType;

    /// <summary>
    /// Booster quantity currently chosen. Init overwrites it, and the arrow handlers change it by
    /// one.
    /// </summary>
    public int buyCount = 1;
    /// <summary>
    /// Largest affordable quantity, computed by the booster Init and checked by BuyItem. Below 1
    /// the buy button turns red, and buying shows the not-enough notice.
    /// </summary>
    int maxBuyCount = 1;

    Google2u.BoosterDataRow boosterData;
    Google2u.IAPDataRow iapData;

    void Awake()
    {
        // Every entry subscribes, booster or not; the handler ignores the event unless an IAP row
        // with the same product ID is loaded.
        Singleton<Core>.Instance.iapManager.OnProductPurchaseSuccess += ProductPurchaseSuccessHandler;
    }

    void OnDestroy()
    {
        // While the application quits, Core is not touched, so the unsubscribe is skipped.
        if (Core.isQuitting) return;

        Singleton<Core>.Instance.iapManager.OnProductPurchaseSuccess -= ProductPurchaseSuccessHandler;
    }

    /// <summary>
    /// Shows a booster at the given quantity and recomputes the price, the affordable maximum and
    /// the button state. The arrow and purchase paths call it again to redraw.
    /// </summary>
    public void Init(Google2u.BoosterDataRow data, int buyCount = 1)
    {
        boosterData = data;

        // Hardcoded button name for Rory's Sandwich purchase
        if (Singleton<Core>.Instance.dialogueManager.currentDialogueId == (int)DialogueID.Sandwich_Tutorial)
        {
            if (data._Name == "Rory's Sandwich") buyButton.name = "Buy Button (Rory's Sandwich)";
        }

        // Undiscounted total for the chosen quantity; this is what the main price label shows.
        var totalPrice = buyCount * data._Price;
        if (data._PriceType == "money")
        {
            itemImageBG.sprite = Singleton<Core>.Instance.windowAtlas["slot1"];
            // Affordable count at the discounted unit price, rounded down: 1000 coins, a price of
            // 150 and 20 percent off give 1000 / 120 = 8.33, so 8.
            maxBuyCount = (int)Math.Floor(Singleton<Core>.Instance.coinsManager.GetValue() / (data._Price * ((100 - discountPercentage) / 100)));
        }
        else
        {
            // Any price type other than money is paid in gems.
            maxBuyCount = Mathf.FloorToInt(Singleton<Core>.Instance.gemsManager.GetValue() / (data._Price * ((100 - discountPercentage) / 100)));
            itemImageBG.sprite = Singleton<Core>.Instance.windowAtlas["slot6"];
        }

        // A requirement containing limited carries a stock key after the colon. That stock's
        // remaining count also caps the quantity, so with 8 affordable and 3 left the cap is 3.
        for (int i = 0; i < boosterData._ShopRequirement.Count; i++)
        {
            var req = boosterData._ShopRequirement[i];
            if (req.Contains("limited"))
            {
                var key = req.Split(':')[1];
                var amount = Singleton<Core>.Instance.limitedItemManager.GetAvailableCount(key);
                maxBuyCount = Mathf.Min(maxBuyCount, amount);
            }
        }

        // Crates are bought one at a time; an unaffordable crate keeps a cap of 0.
        if (boosterData._Type == "crate")
        {
            maxBuyCount = Mathf.Min(maxBuyCount, 1);
        }

        shopItemType = ShopItemType.Amulet;

        itemNameText.text = data._Name;

        boosterInfoPanel.SetActive(true);
        infoButton.SetActive(true);
        boosterPriceText.text = Utilities.GetIcon(data._PriceType) + Utilities.AddCommas(totalPrice);
        boosterCountText.text = buyCount.ToString();
        // An arrow shows only where a step is possible: left from a count of 2 upward, right while
        // the count is below the cap.
        boosterLeftButton.SetActive(buyCount > 1);
        boosterRightButton.SetActive(buyCount < maxBuyCount);

        if (data._Type == "event")
        {
            // Event boosters take their picture from the window atlas and all others from the
            // icons atlas, keyed by the name converted from title case to snake case.
            itemImage.sprite = Singleton<Core>.Instance.windowAtlas[Utilities.TitleCaseToSnakeCase(data._Name)];
        }
        else itemImage.sprite = Singleton<Core>.Instance.iconsAtlas[Utilities.TitleCaseToSnakeCase(data._Name)];
        itemImage.SetNativeSize();

        var sizeDelta = itemImage.rectTransform.sizeDelta;
        // The native size is enlarged by a fifth before it is fitted into a 130 by 130 box.
        itemImage.rectTransform.sizeDelta = new Vector2(sizeDelta.x * 1.2f, sizeDelta.y * 1.2f);

        Utilities.FitImageIntoRect(itemImage, 130, 130);

        descPanel.SetActive(false);
        valueBG.SetActive(false);

        this.buyCount = buyCount;
        // Listeners are cleared first because Init runs again on each quantity change and after a
        // purchase; without this, each run would add another handler.
        buyButton.onClick.RemoveAllListeners();
        if (Utilities.CheckRequirements(boosterData._ShopRequirement))
        {
            // A red buy button still opens the purchase flow, and BuyItem then shows the
            // not-enough notice.
            buyButton.image.sprite = Singleton<Core>.Instance.windowAtlas[(maxBuyCount < 1 ? "btn_red" : "btn_blue")];
            buyButtonText.text = LeanLocalization.GetTranslationText("buy");
            buyButton.onClick.AddListener(() => OnButtonClick("buy"));
        }
        else
        {
            // Only the first unmet requirement decides the label: sold-out limited stock shows
            // purchased, and any other requirement shows locked.
            var req = Utilities.GetNotPassedRequirement(boosterData._ShopRequirement);
            if (req.Contains("limited")) // CHECK IF LIMITED KEY
            {
                var type = Singleton<Core>.Instance.limitedItemManager.GetLimitedType(req.Substring(req.IndexOf(':') + 1));
                var stockAvailable = Singleton<Core>.Instance.limitedItemManager.IsStockAvailable(req.Substring(req.IndexOf(':') + 1));

                if (!stockAvailable)
                {
                    buyButton.onClick.AddListener(() => OnButtonClick("purchased"));
                    buyButtonText.text = LeanLocalization.GetTranslationText("purchased");
                }
            }
            else
            {
                buyButtonText.text = LeanLocalization.GetTranslationText("locked");
                buyButton.onClick.AddListener(() => OnButtonClick("locked"));
            }

            buyButton.image.sprite = Singleton<Core>.Instance.windowAtlas["btn_red"];
        }

        // Discounts are displayed only while WShop reports one. The struck-through mark appears
        // for any positive percentage.
        if (WShop.HasDiscount())
        {
            coret.SetActive(discountPercentage > 0);
            discountText.gameObject.SetActive(discountPercentage > 0);

            if (discountPercentage > 0)
            {
                // The discounted total is rounded up: 3 at 25 with 10 percent off is 75 × 0.9 =
                // 67.5, shown as 68.
                discountPrice.text = Utilities.GetIcon(data._PriceType) + Math.Ceiling(buyCount * data._Price * ((100 - discountPercentage) / 100)) + string.Empty;
            }

            // The discounted price text appears only together with a sticker.
            discountPrice.gameObject.SetActive(!string.IsNullOrEmpty(stickerText));
            discountSticker.SetActive(!string.IsNullOrEmpty(stickerText));

            if (!string.IsNullOrEmpty(stickerText))
            {
                discountText.text = stickerText;
                discountText.text = discountText.text.Replace("{discount}", discountPercentage.ToString());

                // If several requirements mention limited, the last one supplies the stock key.
                string limitedKey = null;
                for (int i = 0; i < boosterData._ShopRequirement.Count; i++)
                {
                    if (boosterData._ShopRequirement[i].Contains("limited"))
                    {
                        limitedKey = boosterData._ShopRequirement[i];
                    }
                }

                if (!string.IsNullOrEmpty(limitedKey))
                {
                    var key = limitedKey.Substring(limitedKey.IndexOf(':') + 1);
                    var total = Singleton<Core>.Instance.limitedItemManager.GetLimitedTotalCount(key);
                    var current = Singleton<Core>.Instance.limitedItemManager.GetCurrentCount(key);
                    // {limited} becomes remaining over total, so a total of 5 with 2 counted gives
                    // 3/5.
                    discountText.text = discountText.text.Replace("{limited}", (total - current) + "/" + total);
                }
            }
        }

        // Rows marked hidden are still fully set up, but they stay inactive.
        gameObject.SetActive(!boosterData._HideInShop);
    }

    /// <summary>
    /// Shows a store product. The quantity controls are hidden, and the multiplier is stored for
    /// BuyItem and the value badge.
    /// </summary>
    public void Init(Google2u.IAPDataRow data, float multiplier = 1)
    {
        iapData = data;
        this.multiplier = multiplier;

        itemImageBG.sprite = Singleton<Core>.Instance.windowAtlas["slot6"];

        shopItemType = ShopItemType.IAP;
        itemNameText.text = data._Name;

        boosterInfoPanel.SetActive(false);
        infoButton.SetActive(false);

        itemImage.sprite = Singleton<Core>.Instance.windowAtlas[data._ProductID];
        itemImage.SetNativeSize();
        Utilities.FitImageIntoRect(itemImage, 150, 150);

        descPanel.SetActive(true);

        // The discount widgets start hidden and are shown again only by the seasonal event block
        // below.
        coret.SetActive(false);
        discountText.gameObject.SetActive(false);
        discountPrice.gameObject.SetActive(false);
        discountSticker.SetActive(false);

        string desc;
        // Event and promo products with a description show it unchanged; every other product
        // builds its text from the Info entries.
        if ((data._Type == "event" || data._Type == "promo") && !string.IsNullOrEmpty(data._Description))
        {
            desc = data._Description;
        }
        else
        {
            var split = data._Info.ToArray();
            var amounts = new int[split.Length];
            for (int i = 0; i < split.Length; i++)
            {
                // Each Info entry is a name and an amount separated by a space and a plus: "Gems
                // +500" becomes the gems icon followed by +500. An entry without that separator,
                // or with a non-numeric amount, makes this step throw.
                var splitTemp = split[i].Split(new string[] { " +" }, StringSplitOptions.None);
                var tempValue = int.Parse(splitTemp[1]);
                amounts[i] = tempValue;
                tempValue = Mathf.FloorToInt(tempValue);
                split[i] = Utilities.GetIcon(splitTemp[0].ToLower().Replace(' ', '_')) + "+" + Utilities.AddCommas(tempValue);
            }
            desc = string.Join("  ", split);


            // A bonus adds a second, smaller line with the extra amounts: a bonus of 0.25 on 500
            // gives +125 and "(25% more)".
            if (iapData._Bonus > 0)
            {
                desc += "\n";
                for (int i = 0; i < split.Length; i++)
                {
                    // Splits the already formatted text on "+" to reuse the icon prefix. The
                    // amount itself comes from amounts, not from the comma-formatted text.
                    var splitTemp = split[i].Split(new string[] { "+" }, StringSplitOptions.None);
                    var amount = amounts[i];

                    amount = Mathf.FloorToInt(amount * iapData._Bonus);
                    split[i] = splitTemp[0] + "+" + Utilities.AddCommas(amount);
                }

                desc += "<size=80%>" + string.Join("  ", split) + " (" + (iapData._Bonus * 100f) + "% more)</size>";
            }
        }
        descText.text = desc;

        bool isUnlocked = true;
        buyButton.onClick.RemoveAllListeners();
        if (Utilities.CheckRequirements(iapData._Requirement))
        {
            buyButton.onClick.AddListener(() => OnButtonClick("buy"));
            // The label is the row's price after a dollar sign.
            buyButtonText.text = "$" + data._Price;
            buyButton.image.sprite = Singleton<Core>.Instance.windowAtlas[(isUnlocked ? "btn_blue" : "btn_red")];
        }
        else
        {
            var req = Utilities.GetNotPassedRequirement(iapData._Requirement);
            if (req.Contains("limited"))
            {
                var type = Singleton<Core>.Instance.limitedItemManager.GetLimitedType(req.Substring(req.IndexOf(':') + 1));
                var stockAvailable = Singleton<Core>.Instance.limitedItemManager.IsStockAvailable(req.Substring(req.IndexOf(':') + 1));

                if (!stockAvailable)
                {
                    buyButton.onClick.AddListener(() => OnButtonClick("purchased"));
                    buyButtonText.text = LeanLocalization.GetTranslationText("purchased");
                }
            }
            else
            {
                buyButton.onClick.AddListener(() => OnButtonClick("locked"));
                buyButtonText.text = LeanLocalization.GetTranslationText("locked");
            }
            buyButton.image.sprite = Singleton<Core>.Instance.windowAtlas["btn_red"];
        }

        // Tag stuff
        if (!string.IsNullOrEmpty(data._Sticker))
        {
            switch (data._Sticker)
            {
                case "Most Popular!":
                    wShop.mostPopularTag.SetActive(true);
                    wShop.mostPopularTag.transform.SetParent(tagDummyTr, false);
                    wShop.mostPopularTag.transform.localPosition = Vector3.zero;
                    break;
                case "Best Value!":
                    wShop.bestValueTag.SetActive(true);
                    wShop.bestValueTag.transform.SetParent(tagDummyTr, false);
                    wShop.bestValueTag.transform.localPosition = Vector3.zero;
                    break;
            }
        }

        // Multipliers above 1 show as a badge rounded to one decimal.
        if (multiplier > 1)
        {
            valueBG.SetActive(true);
            valueText.text = "x" + Math.Round(multiplier, 1);
        }
        else
        {
            valueBG.SetActive(false);
        }

        // Store discounts follow the seasonal event flag, not WShop.HasDiscount. The discounted
        // price is rounded up to whole dollars, so 4.99 at 50 percent shows $3.
        if (SeasonalManager.HasEvent)
        {
            coret.SetActive(discountPercentage > 0);
            discountPrice.gameObject.SetActive(discountPercentage > 0);

            if (discountPercentage > 0)
            {
                discountPrice.text = "$" + Math.Ceiling(buyCount * data._Price * ((100 - discountPercentage) / 100)) + string.Empty;
            }

            discountSticker.SetActive(!string.IsNullOrEmpty(stickerText));
            discountText.gameObject.SetActive(!string.IsNullOrEmpty(stickerText));

            if (!string.IsNullOrEmpty(stickerText))
            {
                discountText.text = stickerText;
                discountText.text = discountText.text.Replace("{discount}", discountPercentage.ToString());

                string limitedKey = null;
                for (int i = 0; i < data._Requirement.Count; i++)
                {
                    if (data._Requirement[i].Contains("limited"))
                    {
                        limitedKey = data._Requirement[i];
                    }
                }

                if (!string.IsNullOrEmpty(limitedKey))
                {
                    var key = limitedKey.Substring(limitedKey.IndexOf(':') + 1);
                    var total = Singleton<Core>.Instance.limitedItemManager.GetLimitedTotalCount(key);
                    var current = Singleton<Core>.Instance.limitedItemManager.GetCurrentCount(key);
                    discountText.text = discountText.text.Replace("{limited}", (total - current) + "/" + total);
                }
            }
        }
    }

    /// <summary>
    /// Routes UI clicks by name, and every click first plays the button sound.
    /// </summary>
    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");

        switch (btnName)
        {
            case "right":
                // The += updates the field before Init receives it; Init then stores the same
                // value and redraws the price and arrows.
                Init(boosterData, buyCount += 1);
                break;
            case "left":
                Init(boosterData, buyCount -= 1);
                break;
            case "buy":
                var confirmDescription = string.Empty;
                if (shopItemType == ShopItemType.Amulet)
                {
                    // The confirmation uses the discounted price text when a percentage is set,
                    // and the full total otherwise.
                    confirmDescription = LeanLocalization.GetTranslationText("buy_info").Replace("{0}", buyCount + " " + itemNameText.text).Replace("{1}", discountPercentage > 0 ? discountPrice.text : boosterPriceText.text);
                    Singleton<Core>.Instance.windowManager.ShowWindow("AllScene/WConfirmation", new WConfirmationData(LeanLocalization.GetTranslationText("confirm"), confirmDescription, () =>
                    {
                        BuyItem();
                    }, null));
                }
                else if (Elvevan.HM4.Settings.testIapAndAds)
                {
                    // With the test setting on, rewards are granted without going through the
                    // store.
                    BuyItem();
                }
                else
                {
                    // Nothing is granted here; BuyItem runs once iapManager raises its success
                    // event for this product ID.
                    Singleton<Core>.Instance.iapManager.BuyIAP(iapData._ProductID);
                }
                break;
            case "locked":
                string lockedContent;
                if (shopItemType == ShopItemType.Amulet)
                {
                    // The tooltip lists the unmet requirements of the row that is loaded and
                    // appears at the buy button.
                    lockedContent = LeanLocalization.GetTranslationText("requirement") + ": " + Utilities.GetRequirementNeededDescription(boosterData._ShopRequirement);
                }
                else
                {
                    lockedContent = LeanLocalization.GetTranslationText("requirement") + ": " + Utilities.GetRequirementNeededDescription(iapData._Requirement);
                }
                Singleton<Core>.Instance.tooltipManager.ShowTooltip(LeanLocalization.GetTranslationText("locked"), lockedContent, buyButton.transform.position);
                break;
            case "purchased":
                Singleton<Core>.Instance.tooltipManager.ShowTooltip(LeanLocalization.GetTranslationText("purchased"), string.Empty, buyButton.transform.position);
                break;
        }
    }

    /// <summary>
    /// Takes payment and grants the goods for the row stored by the last Init, using the buyCount,
    /// maxBuyCount and multiplier from that call.
    /// </summary>
    public void BuyItem()
    {
        if (shopItemType == ShopItemType.Amulet)
        {
            var setPrice = buyCount * boosterData._Price;
            if (WShop.HasDiscount())
            {
                // The discounted total is rounded up once over the whole amount, as it is shown.
                setPrice = (int)Math.Ceiling(setPrice * ((100 - discountPercentage) / 100));
            }

            if (boosterData._PriceType == "money")
            {
                // maxBuyCount reflects the wallet at the last Init; below 1 nothing is charged and
                // the not-enough notice appears.
                if (maxBuyCount < 1)
                {
                    Singleton<Core>.Instance.coinsManager.ShowNotEnoughInfo(false);
                    return;
                }

                Singleton<Core>.Instance.coinsManager.Subtract(setPrice);
            }
            else
            {
                if (maxBuyCount < 1)
                {
                    Singleton<Core>.Instance.gemsManager.ShowNotEnoughInfo();
                    return;
                }

                Singleton<Core>.Instance.gemsManager.Subtract(setPrice);
            }

            // Each limited stock key is counted up by the quantity bought, which lowers the cap
            // that later Init calls compute.
            for (int i = 0; i < boosterData._ShopRequirement.Count; i++)
            {
                var req = boosterData._ShopRequirement[i];
                if (req.Contains("limited"))
                {
                    var key = req.Split(':')[1];
                    Singleton<Core>.Instance.limitedItemManager.TryAddCounter(key, buyCount);
                }
            }

            if (boosterData._Type == "crate")
            {
                // A crate is granted through the regular reward path as one unit, named by its
                // lowercase name.
                Utilities.AddRegular(Utilities.ParseRegular("1 " + boosterData._Name.ToLower(), ParseRegularFormat.NormalWithAmount));
            }
            else if (boosterData._Type == "event")
            {
                List<RegularData> rewards = new List<RegularData>();
                // The description holds comma-separated rewards in the amount-plus format, parsed
                // into one list.
                var splitRewards = boosterData._Description.Split(',');
                for (int i = 0; i < splitRewards.Length; i++)
                {
                    rewards.AddRange(Utilities.ParseRegular(splitRewards[i], ParseRegularFormat.NormalWithAmountPlus));
                }
                // The rewards are granted once for each booster bought.
                for (int n = 0; n < buyCount; n++)
                    Utilities.AddRegular(rewards);
                // Event and amulet purchases reset the entry to quantity 1 and redraw it with the
                // new wallet; crates are not redrawn.
                Init(boosterData, 1);
            }
            else
            {
                // Other boosters go to storage under the AmuletID equal to their index. A SHOP_BUY
                // message then carries the lowercase name and the count.
                var amulet = (AmuletID)boosterData._Idx;
                Singleton<Core>.Instance.storageManager.AddItem(amulet, buyCount);
                Init(boosterData);
                Singleton<Core>.Instance.messageBus.Send("SHOP_BUY", boosterData._Name.ToLower(), buyCount);
            }
        }
        else
        if (shopItemType == ShopItemType.IAP)
        {
            // A store purchase counts one unit against each limited stock key.
            for (int i = 0; i < iapData._Requirement.Count; i++)
            {
                var req = iapData._Requirement[i];
                if (req.Contains("limited"))
                {
                    var key = req.Split(':')[1];
                    Singleton<Core>.Instance.limitedItemManager.TryAddCounter(key, 1);
                }
            }

            List<RegularData> rewards = new List<RegularData>();

            for (int i = 0; i < iapData._Info.Count; i++)
            {
                rewards.AddRange(Utilities.ParseRegular(iapData._Info[i], ParseRegularFormat.NormalWithAmountPlus));
            }
            // Bonus and multiplier stack, and each step rounds down: 500 with a 0.25 bonus becomes
            // 625, and a multiplier of 2 then makes 1250.
            if (iapData._Bonus > 0)
            {
                for (int i = 0; i < rewards.Count; i++)
                {
                    rewards[i] = new RegularData
                    {
                        type = rewards[i].type,
                        amount = Mathf.FloorToInt(rewards[i].amount + (rewards[i].amount * iapData._Bonus)),
                        name = rewards[i].name,
                        texture = rewards[i].texture
                    };
                }
            }

            if (multiplier > 1)
            {
                for (int i = 0; i < rewards.Count; i++)
                {
                    rewards[i] = new RegularData
                    {
                        type = rewards[i].type,
                        amount = Mathf.FloorToInt(rewards[i].amount * multiplier),
                        name = rewards[i].name,
                        texture = rewards[i].texture
                    };
                }
            }

            // The success window receives the final reward list; afterwards, the catalog price is
            // added to the VIP spending total.
            Singleton<Core>.Instance.windowManager.ShowWindow("AllScene/WPurchaseSuccess", new WPurchaseSuccessData
            {
                productID = iapData._ProductID,
                imgTextureName = iapData._ProductID,
                title = null,
                infoDescription = null,
                itemName = iapData._Name,
                rewards = rewards
            });

            Singleton<Core>.Instance.vipRewardManager.AddTotalSpending(iapData._Price);
        }
    }

    void ProductPurchaseSuccessHandler(string productID)
    {
        // Booster entries have no iapData, so only an entry showing the purchased product grants
        // rewards.
        if (iapData != null && productID == iapData._ProductID)
        {
            BuyItem();
        }
    }
}
