/*
 * Shows a promotional in-app product and grants it after purchase. InitWithData keeps the product
 * row and turns its info entries into one line of icons and amounts. The buy button asks the IAP
 * manager to buy, or in test mode calls the success handler directly. The handler reacts only to
 * this product: it bumps limited-purchase counters, parses the rewards and opens the
 * purchase-success window. Closing that window later calls OnPromoBought, which closes this one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
namespace Windows.AllScene
{
    public class WPromoIAP : MonoBehaviour
    {
        public Transform lightTransform;
        public Image icon;
        public TextMeshProUGUI priceText;
        public TextMeshProUGUI rewardText;

        private WPromoIAPData currentData;        

        private void Awake()
        {
            // Subscribed in Awake and removed in OnDestroy, so the handler stays attached for the
            // window's whole lifetime.
            Core.Instance.iapManager.OnProductPurchaseSuccess += ProductPurchaseSuccessHandler;
        }

        private void OnDestroy()
        {
            if (Core.isQuitting)
            {
                return;
            }
            Core.Instance.iapManager.OnProductPurchaseSuccess -= ProductPurchaseSuccessHandler;
        }

        private void InitWithData(WPromoIAPData data)
        {
            currentData = data;
            icon.sprite = Core.Instance.windowAtlas[currentData.dataRow._ProductID];

            // The price string is shown as stored, with a dollar sign appended.
            priceText.text = currentData.dataRow._Price + "$";

            string[] rewardArr = currentData.dataRow._Info.ToArray();
            int[] amounts = new int[rewardArr.Length];

            for (int i = 0; i < rewardArr.Length; i++)
            {
                // Each info entry is split on " +". An entry such as "Gold Coin +1500" yields the
                // icon key gold_coin and the amount 1500. An entry with no " +", or with a
                // non-number after it, throws.
                string[] pair = rewardArr[i].Split(new string[] { " +" }, System.StringSplitOptions.None);
                int amount = int.Parse(pair[1]);
                amounts[i] = amount;
                amount = Mathf.FloorToInt(amount);
                rewardArr[i] = Utilities.GetIcon(pair[0].ToLower().Replace(' ', '_')) + "+" + Utilities.AddCommas(amount);
            }
            // The converted entries are joined with two spaces into a single line.
            rewardText.text = string.Join("  ", rewardArr);
        }

        public void OnButtonClicked(string btnName)
        {
            switch (btnName)
            {
                case "buy":
                    // Test mode completes the purchase directly; otherwise the store answers.
                    if (Elvevan.HM4.Settings.testIapAndAds)
                    {
                        ProductPurchaseSuccessHandler(currentData.dataRow._ProductID);
                    }
                    else Core.Instance.iapManager.BuyIAP(currentData.dataRow._ProductID);
                    break;
                case "close":
                    Core.Instance.windowManager.CloseActiveWindow();
                    break;
            }
        }

        void OnWindowOpened()
        {
            // Spins the light one full turn every 10 seconds at constant speed. The loop count of
            // -1 repeats it until OnWindowClosed kills the tween.
            lightTransform.DORotate(new Vector3(0, 0, -360), 10, RotateMode.FastBeyond360)
                .SetEase(Ease.Linear)
                .SetLoops(-1);
        }

        void OnWindowClosed()
        {
            // Passing false kills the tween without jumping it to its end rotation.
            DOTween.Kill(lightTransform, false);
        }

        void ProductPurchaseSuccessHandler(string productID)
        {
            // The purchase event fires for every product, so only a matching product id grants
            // anything here.
            if (currentData.dataRow != null && productID == currentData.dataRow._ProductID)
            {
                BuyItem();
            }
        }

        void BuyItem()
        {
            Google2u.IAPDataRow dataRow = currentData.dataRow;

            // Add limited counter
            for(int i = 0; i < dataRow._Requirement.Count; i++)
            {
                string req = dataRow._Requirement[i];
                // A requirement containing "limited" is read as key:value, and the part after the
                // first colon names the counter. For example, limited:promo_pack adds 1 to
                // promo_pack. A requirement with no colon throws.
                if (req.Contains("limited"))
                {
                    string purchase = req.Split(':')[1];
                    Core.Instance.limitedItemManager.TryAddCounter(purchase, 1);
                }
            }
            
            List<RegularData> rewards = new List<RegularData>();
            for (int i = 0; i < dataRow._Info.Count; i++)
            {
                // Each info entry can yield several rewards, and all of them go into one list for
                // the success window.
                rewards.AddRange(Utilities.ParseRegular(dataRow._Info[i], ParseRegularFormat.NormalWithAmountPlus));
            }

            Core.Instance.windowManager.ShowWindow("AllScene/WPurchaseSuccess", new WPurchaseSuccessData
            {
                productID = dataRow._ProductID,
                imgTextureName = dataRow._ProductID,
                itemName = dataRow._Name,
                rewards = rewards
            });
            
            // Spending is recorded once the success window has been requested. The rewards
            // themselves are granted when that window closes.
            Core.Instance.vipRewardManager.AddTotalSpending(dataRow._Price);
        }

        public void OnPromoBought()
        {
            // Called when the success window closes: it reports the promo purchase and then closes
            // this window.
            Core.Instance.seasonalDailyTaskManager.OnPromoIAPBought();
            Core.Instance.windowManager.CloseWindow(GetComponent<WindowController>(), true, true, null);
        }
    }
}
