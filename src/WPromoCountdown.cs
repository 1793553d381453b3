/*
 * Shows once the whole days from today's local date to the promo start, rounded up.
 */
using System;
using UnityEngine;
using TMPro;

public class WPromoCountdown : MonoBehaviour
{
    public TextMeshProUGUI countdownText;

    void Start()
    {
        int dayLeftCountdown = Mathf.CeilToInt((float)WShop.promoStartDate.Subtract(DateTime.Today).TotalDays);
        countdownText.text = "" + dayLeftCountdown;
    }
}
