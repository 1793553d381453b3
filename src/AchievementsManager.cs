using System;

/// <summary>
/// The achievements: tells who counts them (quest tasks) each star an achievement reaches (the first unlocks it).
/// </summary>
public class AchievementsManager
{
    public event Action<AchievementID, int> StarReached;

    public void TriggerStarReached(AchievementID id, int star)
    {
        if (StarReached != null) StarReached(id, star);
    }
}
