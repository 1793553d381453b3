/*
 * Shows once the whole days left until the seasonal start date, rounding partial days up.
 */
using System;
using UnityEngine;
using TMPro;

public class WEventCountdown : MonoBehaviour
{
    public TextMeshProUGUI countdownText;

    void Start()
    {
        int dayLeftCountdown = Mathf.CeilToInt((float)Core.Instance.seasonalManager.startDate.Subtract(DateTime.UtcNow).TotalDays);
        countdownText.text = "" + dayLeftCountdown;
    }
}
