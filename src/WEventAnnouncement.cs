using System;
using TMPro;
using UnityEngine;

/// <summary>
/// Home/WEventAnnouncement: tells that the season's event runs and how long it still lasts. "next" opens the event's
/// daily tasks, "close" only closes. SeasonalManager.CheckForAnnouncement opens it once while the event runs.
/// </summary>
public class WEventAnnouncement : MonoBehaviour
{
    public TextMeshProUGUI eventNameText;
    public TextMeshProUGUI durationText;

    void Start()
    {
        eventNameText.text = Core.Instance.seasonalManager.currentSeasonName;
        durationText.text = "Event will end in " + Core.Instance.cooldownManager.GetCooldownTextFromTimeLeft(SeasonalManager.EndOf(Core.Instance.seasonalManager.endDate).Subtract(DateTime.UtcNow));
    }

    public void OnButtonClick(string btnName)
    {
        Core.Instance.windowManager.CloseActiveWindow();
        if (btnName == "next" && Core.Instance.seasonalDailyTaskManager.isActive)
        {
            Core.Instance.seasonalDailyTaskManager.ShowWindow();
        }
    }
}
