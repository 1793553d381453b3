using System;
using Lean.Localization;

/// <summary>
/// Knows the newest version of the game (the setting GAME_NEWEST_VERSION, as the store would tell) and the version
/// that wrote the save the game opened with; gives a reward once for updating the game.
/// </summary>
public class VersionManager
{
    public static string OnAppOpenedSavedGameVersion;
    public static bool giveUpdateReward;
    public const string UPDATE_REWARD = "5 gem";

    public event Action OnNewestVersionUpdated;
    public string newestVersion;

    public VersionManager()
    {
        SetNewestVersion(Environment.GetEnvironmentVariable("GAME_NEWEST_VERSION"));
    }

    public void SetNewestVersion(string version)
    {
        if (string.IsNullOrEmpty(version)) return;
        newestVersion = version;
        if (OnNewestVersionUpdated != null) OnNewestVersionUpdated();
    }

    /// <summary>Gives the update reward when the title screen found the save written by an older version.</summary>
    public void CheckForUpdateReward()
    {
        if (!giveUpdateReward) return;
        giveUpdateReward = false;
        Utilities.ParseRegular(UPDATE_REWARD, ParseRegularFormat.NormalWithAmount).AddRegular(true);
        Singleton<Core>.Instance.windowManager.ShowInfo(string.Format(LeanLocalization.GetTranslationText("update_reward_info"), UPDATE_REWARD), LeanLocalization.GetTranslationText("update_reward"));
    }
}
