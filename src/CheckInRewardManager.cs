using System;
using Lean.Localization;

/// <summary>
/// The daily check-in: once a (UTC) day the player claims the reward of their next check-in day, the rewards going
/// round DAY_REWARDS.
/// </summary>
public class CheckInRewardManager
{
    public static readonly string[] DAY_REWARDS = { "500 money", "1000 money", "2 gem", "1500 money", "2000 money", "3 gem", "5 gem" };

    /// <summary>Gives today's check-in reward and tells of it, or tells that today's was claimed.</summary>
    public void OpenWindow()
    {
        PlayerData data = SaveManager.playerData;
        WindowManager windows = Singleton<Core>.Instance.windowManager;
        string title = LeanLocalization.GetTranslationText("check_in");
        if (data.checkInDate >= DateTime.UtcNow.Date)
        {
            windows.ShowInfo(LeanLocalization.GetTranslationText("check_in_claimed"), title);
            return;
        }
        string reward = DAY_REWARDS[data.checkInDay % DAY_REWARDS.Length];
        data.checkInDay++;
        data.checkInDate = DateTime.UtcNow.Date;
        Utilities.ParseRegular(reward, ParseRegularFormat.NormalWithAmount).AddRegular(true);
        windows.ShowInfo(string.Format(LeanLocalization.GetTranslationText("check_in_reward"), data.checkInDay, reward), title);
    }
}
