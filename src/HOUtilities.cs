/// <summary>
/// Helpers about the hidden-object scenes and the player's plays in them.
/// </summary>
public static class HOUtilities
{
    /// <summary>The index of the scene of that name in SceneInfo, or -1.</summary>
    public static int GetHOSceneIdxFromName(string name)
    {
        return Google2u.SceneInfo.Instance.Rows.FindIndex(row => string.Equals(row._Name, name, System.StringComparison.OrdinalIgnoreCase));
    }

    public static int GetHOPlayedCount()
    {
        return SaveManager.playerData.hoPlayedCount;
    }
}
