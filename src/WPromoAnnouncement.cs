/*
 * Promo window that counts down to the shop promo end, refreshing every second. Choosing next
 * closes it and opens the shop on tab 1, sub tab 0.
 */
using UnityEngine;
using TMPro;
using System;

public class WPromoAnnouncement : MonoBehaviour
{
    public TextMeshProUGUI durationTime;

    void Start()
    {
        // Cancels any earlier repeat, so Start never stacks two timers.
        CancelInvoke("UpdateView");
        InvokeRepeating("UpdateView", 0, 1);
    }

    public void UpdateView() 
    {
        // 获得截至优惠倒计时
        string cooldownTextFromTimeLeft = Core.Instance.cooldownManager.GetCooldownTextFromTimeLeft(WShop.promoEndDate.Subtract(DateTime.UtcNow));

        // A "-" in the text means the promo has ended, so the window closes instead.
        if (cooldownTextFromTimeLeft.Contains("-"))
        {
            Core.Instance.windowManager.CloseActiveWindow();
        }
        else 
        {
            durationTime.text = cooldownTextFromTimeLeft + " left";
        }
    }

    public void OnClick(string name) 
    {
        switch (name) 
        {
            case "next":
                Core.Instance.windowManager.CloseActiveWindow();
                Core.Instance.windowManager.ShowWindow("LevelSelect/WShop", new WShopData { tabIdx = 1, subTabIdx = 0 });
                break;
        }
    }
}
