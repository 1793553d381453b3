/// <summary>
/// Helpers about the hidden-object scenes and the player's plays in them.
/// </summary>
public static class HOUtilities
{
    public static int GetHOPlayedCount()
    {
        return SaveManager.playerData.hoPlayedCount;
    }
}
