/// <summary>
/// The hidden-object round's own settings that its results read.
/// </summary>
public static class HOSystem
{
    /// <summary>The round rewards a chest (of WLevelCompleteData.chestID) instead of its customers' coins and the ad bonus.</summary>
    public static bool rewardChest;
}
