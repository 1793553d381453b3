using System;

/// <summary>
/// The achievements: counts what each one counts (kept in the save) and tells who counts them (quest tasks) each star
/// an achievement reaches (the first unlocks it).
/// </summary>
public class AchievementsManager
{
    /// <summary>The counts at which an achievement reaches its first, second and third star.</summary>
    public static readonly int[] STAR_GOALS = { 10, 100, 1000 };

    public event Action<AchievementID, int> StarReached;

    public void IncreaseCounter(AchievementID id, int amount)
    {
        int[] counters = SaveManager.playerData.achievementCounters;
        int before = counters[(int)id];
        counters[(int)id] += amount;
        SaveManager.SaveGame();
        for (int star = 1; star <= STAR_GOALS.Length; star++)
        {
            if (before < STAR_GOALS[star - 1] && counters[(int)id] >= STAR_GOALS[star - 1]) TriggerStarReached(id, star);
        }
    }

    public void TriggerStarReached(AchievementID id, int star)
    {
        if (StarReached != null) StarReached(id, star);
    }
}
