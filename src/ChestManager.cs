using System;
using System.Collections.Generic;

/// <summary>
/// The chests the player has earned, counted by kind in the save, and the daily chests bought: each gives its chests
/// once a day (UTC) for its days, also for the days the game was closed.
/// </summary>
public class ChestManager
{
    public event System.Action<int> ChestsAdded;

    public ChestManager()
    {
        Singleton<Core>.Instance.timeManager.OnDayChanged += GiveDailyChests;
        GiveDailyChests();
    }

    public void Add(ChestData chest, int count, bool animate)
    {
        int[] chests = SaveManager.playerData.chests;
        chests[(int)chest.id] += count;
        SaveManager.SaveGame();
        if (ChestsAdded != null) ChestsAdded(count);
    }

    /// <summary>Gives count chests of the kind today and on each of the next days, days in all.</summary>
    public void AddDaily(ChestID id, int count, int days)
    {
        SaveManager.playerData.dailyChests.Add(new DailyChest { id = id, count = count, daysLeft = days, nextDay = DateTime.UtcNow.Date });
        GiveDailyChests();
    }

    void GiveDailyChests()
    {
        List<DailyChest> dailyChests = SaveManager.playerData.dailyChests;
        foreach (DailyChest daily in dailyChests)
        {
            while (daily.daysLeft > 0 && daily.nextDay <= DateTime.UtcNow.Date)
            {
                daily.daysLeft--;
                daily.nextDay = daily.nextDay.AddDays(1);
                Add(new ChestData { id = daily.id }, daily.count, false);
            }
        }
        dailyChests.RemoveAll(daily => daily.daysLeft == 0);
    }
}

/// <summary>A daily chest bought: count chests of the kind a day, from nextDay (UTC) for daysLeft days.</summary>
[Serializable]
public class DailyChest
{
    public ChestID id;
    public int count;
    public int daysLeft;
    public DateTime nextDay;
}
