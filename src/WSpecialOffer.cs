/*
 * Shows a time-limited special offer whose rows share one _OfferID, one buy button per row.
 * InitWithData fills each row's image, price text, buy label and reward icons, then starts a
 * once-per-second countdown that closes the window when the offer expires. BuyItem goes to the IAP
 * manager, or straight to the success handler in test mode. The success handler closes the window
 * and, in the close callback, shows the purchase-success window, records spending and marks the
 * offer bought. During the IAP promo dialogue, parts of the window start hidden and "next_action"
 * dialogue events reveal them one by one.
 */
using DG.Tweening;
using Google2u;
using Lean.Localization;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class WSpecialOffer : MonoBehaviour
{
    public Image charImg;
    public GameObject descriptionContainer;

    public TMPro.TextMeshProUGUI descriptionText;
    public TMPro.TextMeshProUGUI offerNameText;
    public TMPro.TextMeshProUGUI timeRemainingText;

    /// <summary>
    /// The per-row arrays are indexed by offer row, so each needs at least as many entries as there
    /// are rows with this offer ID.
    /// </summary>
    public Image[] itemImage;
    public TMPro.TextMeshProUGUI[] itemPriceText;

    public GridLayoutGroup[] rewardsPanelLayout;
    public GameObject[] firstItem;
    public TMPro.TextMeshProUGUI[] rewardText;
    public TMPro.TextMeshProUGUI[] buyButtonText;

    /// <summary>
    /// All rows sharing the current offer's ID; the countdown and the failure handler read only row
    /// 0 for the time left.
    /// </summary>
    private List<SpecialOfferDataRow> offerData;
    private SpecialOfferDataRow data;

    /// <summary>
    /// Set while a store purchase is pending, so OfferEnded leaves the window open until a purchase
    /// handler clears it.
    /// </summary>
    private bool isPurchasing;

    /// <summary>
    /// Every reward icon from all rows, in creation order; the promo dialogue reveals entries 0, 1
    /// and 2 by index.
    /// </summary>
    private List<GameObject> rewardGameObjects = new List<GameObject>();

    private void OnEnable()
    {
        Core.Instance.dialogueManager.DialogueActionEvent.AddListener(OnDialogueActionTriggered);

        Core.Instance.iapManager.OnProductPurchaseSuccess += ProductPurchaseSuccessHandler;
        Core.Instance.iapManager.OnProductPurchaseFailed += ProductPurchaseFailedHandler;
    }

    private void OnDisable()
    {
        // Skipped on quit, when Core may already be torn down.
        if (Core.isQuitting)
            return;

        Core.Instance.dialogueManager.DialogueActionEvent.RemoveListener(OnDialogueActionTriggered);

        Core.Instance.iapManager.OnProductPurchaseSuccess -= ProductPurchaseSuccessHandler;
        Core.Instance.iapManager.OnProductPurchaseFailed -= ProductPurchaseFailedHandler;
    }

    private void InitWithData(SpecialOfferDataRow data)
    {
        this.data = data;
        offerData = SpecialOfferData.Instance.Rows.Where(dat => dat._OfferID == data._OfferID).ToList();

        // The description can contain a literal "\n" escape, which is turned into a real newline.
        descriptionText.text = data._Description.Replace("(player_name)", SaveManager.playerData.playerName).Replace("\\n", "\n");
        offerNameText.text = data._Headline;

        for (int i = 0; i < offerData.Count; i++)
        {
            itemImage[i].sprite = Core.Instance.windowAtlas[offerData[i]._TextureName];
            itemImage[i].SetNativeSize();
            itemImage[i].transform.localScale = Vector3.one * 1.2f;

            bool special = offerData[i]._Price < offerData[i]._PriceBefore;
            // A row is special when _Price is below _PriceBefore; its "-" placeholder is replaced
            // with a struck-out price in OnWindowOpened.
            if(special)
            {
                itemPriceText[i].text = "-";
            }
            else
            {
                itemPriceText[i].text = LeanLocalization.GetTranslationText("special_offer_price").Replace("{0}", "$" + offerData[i]._Price);
            }

            buyButtonText[i].text = "$" + offerData[i]._Price;

            GameObject[] items = new GameObject[offerData[i]._Rewards.Count];
            for (int j = 0; j < items.Length; j++)
            {
                // Only the first entry parsed from each reward string is displayed here, while the
                // success handler grants every parsed entry.
                var reward = Utilities.ParseRegular(offerData[i]._Rewards[j], ParseRegularFormat.NormalWithAmount)[0];
                // A reward with no icon hides the row's icon template and shows the row's _Name as
                // plain text instead.
                if (reward.texture == null)
                {
                    if(firstItem.Length > 0)
                    {
                        firstItem[i].gameObject.SetActive(false);
                    }
                    rewardText[i].text = offerData[i]._Name;
                }
                else
                {
                    rewardText[i].gameObject.SetActive(false);
                    // The first reward reuses the row's template; later ones are clones under the
                    // same parent.
                    items[j] = j > 0 ? Instantiate(firstItem[i], firstItem[i].transform.parent) : firstItem[i];

                    rewardGameObjects.Add(items[j]);

                    Image img = items[j].GetComponent<Image>();
                    img.sprite = Core.Instance.iconsAtlas[reward.texture];
                    img.SetNativeSize();

                    TMPro.TextMeshProUGUI count = items[j].transform.Find("Amount Text").GetComponent<TMPro.TextMeshProUGUI>();
                    count.text = "x" + reward.amount;
                }
            }

            // Three or fewer rewards are centered in the row's grid instead of using its default
            // alignment.
            if(items.Length <= 3 && rewardsPanelLayout.Length > 0)
            {
                rewardsPanelLayout[i].childAlignment = TextAnchor.MiddleCenter;
            }
        }

        // Cancelling first prevents a second repeating timer if InitWithData runs again; the new
        // one fires at once and then every second.
        CancelInvoke("UpdateView");
        InvokeRepeating("UpdateView", 0f, 1);

        if(Core.Instance.dialogueManager.currentDialogueId == (int)DialogueID.IAP_Promo)
        {
            charImg.gameObject.SetActive(false);
            descriptionContainer.SetActive(false);

            itemPriceText[0].gameObject.SetActive(false);
            rewardGameObjects.ForEach(go => {
                TMPro.TextMeshProUGUI count = go.transform.Find("Amount Text").GetComponent<TMPro.TextMeshProUGUI>();
                // Substring(1) drops the leading "x" written above; in promo mode "x10" becomes
                // "x5", and step 4 of the dialogue doubles it back to "x10".
                int amount = int.Parse(count.text.Substring(1));
                amount /= 2;
                count.text = "x" + amount;
                go.SetActive(false);
            });
        }
    }

    void OnWindowOpened()
    {
        for (int i = 0; i < offerData.Count; i++)
        {
            bool special = offerData[i]._Price < offerData[i]._PriceBefore;
            if (special)
            {
                // For _PriceBefore 9.99 and _Price 4.99 this gives TextMeshPro rich text
                // "<s>$9.99</s>  $4.99".
                itemPriceText[i].text = "<s>$" + offerData[i]._PriceBefore + "</s>  $" + offerData[i]._Price;
            }
        }
    }

    public void OfferEnded()
    {
        if (isPurchasing)
            return;

        CancelInvoke("UpdateView");
        Core.Instance.windowManager.CloseActiveWindow();
    }

    public void UpdateView()
    {
        double timeLeft = Core.Instance.specialOfferManager.GetOfferTimeLeft(offerData[0]);
        // A negative time left means the offer has expired; while a purchase is pending OfferEnded
        // does nothing and the timer keeps running.
        if (timeLeft < 0)
        {
            OfferEnded();
        }
        timeRemainingText.text = Core.Instance.cooldownManager.GetCooldownTextFromTimeLeft(timeLeft);
    }

    public void BuyItem(int i)
    {
        isPurchasing = true;

        // In test mode the store is skipped and the purchase is treated as successful at once.
        if (Elvevan.HM4.Settings.testIapAndAds)
        {
            ProductPurchaseSuccessHandler(offerData[i]._PurchaseID);
        }
        else
        {
            Core.Instance.iapManager.BuyIAP(offerData[i]._PurchaseID);
        }
    }

    void ProductPurchaseSuccessHandler(string productID)
    {
        isPurchasing = false;

        Core.Instance.windowManager.CloseActiveWindow(true, () =>
        {
            // The row is looked up by product ID over all special offer rows; this local shadows
            // the offerData field.
            var offerData = SpecialOfferData.Instance.Rows.FirstOrDefault(data => data._PurchaseID == productID);
            List<RegularData> rewards = new List<RegularData>();
            for(int i = 0; i < offerData._Rewards.Count; i++)
            {
                rewards.AddRange(Utilities.ParseRegular(offerData._Rewards[i], ParseRegularFormat.NormalWithAmount));
            }

            Core.Instance.windowManager.ShowWindow("AllScene/WPurchaseSuccess", new WPurchaseSuccessData { productID = offerData._PurchaseID, imgTextureName = offerData._TextureName, title = null, infoDescription = null, itemName = offerData._Name, rewards = rewards });

            Core.Instance.vipRewardManager.AddTotalSpending(offerData._Price);
            Core.Instance.specialOfferManager.BoughtOffer(offerData);
        });
    }

    void ProductPurchaseFailedHandler(string productID)
    {
        isPurchasing = false;
        // Because OfferEnded does nothing during a purchase, an offer that expired meanwhile is
        // closed here once the purchase fails.
        double timeLeft = Core.Instance.specialOfferManager.GetOfferTimeLeft(offerData[0]);
        if (timeLeft < 0)
        {
            Core.Instance.windowManager.CloseActiveWindow(false);
        }
    }

    /// <summary>
    /// Counts "next_action" events so each one reveals the next promo step; after step 5 further
    /// events change nothing.
    /// </summary>
    private int actionCounter;
    void OnDialogueActionTriggered(string action)
    {
        if(action == "next_action")
        {
            switch (actionCounter)
            {
                case 0:
                    itemPriceText[0].gameObject.SetActive(true);
                    break;
                case 1:
                    rewardGameObjects[0].SetActive(true);
                    rewardGameObjects[0].transform.DOPunchScale(Vector3.one * 1.02f, 1);
                    break;
                case 2:
                    rewardGameObjects[1].SetActive(true);
                    rewardGameObjects[1].transform.DOPunchScale(Vector3.one * 1.02f, 1);
                    break;
                case 3:
                    rewardGameObjects[2].SetActive(true);
                    rewardGameObjects[2].transform.DOPunchScale(Vector3.one * 1.02f, 1);
                    break;
                case 4:
                    // Doubles every icon's amount, undoing the halving done when promo mode
                    // started.
                    rewardGameObjects.ForEach(go =>
                    {
                        TMPro.TextMeshProUGUI count = go.transform.Find("Amount Text").GetComponent<TMPro.TextMeshProUGUI>();
                        int amount = int.Parse(count.text.Substring(1));
                        amount *= 2;
                        count.text = "x" + amount;
                        go.transform.DOPunchScale(Vector3.one * 1.02f, 1);
                    });
                    break;
                case 5:
                    charImg.gameObject.SetActive(true);
                    descriptionContainer.SetActive(true);
                    break;
            }
            actionCounter++;
        }
    }
}
