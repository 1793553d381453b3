using UnityEngine;

/// <summary>
/// The event button (prefab "Seasonal/{id}/SeasonalDailyTask/BtnSeasonalDailyTask" that
/// SeasonalDailyTaskManager.InstantiateButton makes): a tap opens the season's daily task window.
/// </summary>
public class BtnSeasonalDailyTask : MonoBehaviour
{
    public void OnButtonClick()
    {
        Core.Instance.seasonalDailyTaskManager.ShowWindow();
    }
}
