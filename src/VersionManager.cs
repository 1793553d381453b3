using System;

/// <summary>
/// Knows the newest version of the game (the setting GAME_NEWEST_VERSION, as the store would tell) and the version
/// that wrote the save the game opened with.
/// </summary>
public class VersionManager
{
    public static string OnAppOpenedSavedGameVersion;
    public static bool giveUpdateReward;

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
}
