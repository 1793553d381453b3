using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Timers that run in real time and survive restarts (energy refill, daily resets, boosters …).
/// </summary>
public class CooldownManager
{
    /// <summary>When the cooldown ends, or MinValue when it does not run.</summary>
    public DateTime GetEndTime(CooldownID id)
    {
        DateTime endTime;
        return SaveManager.playerData.cooldownEndTimes.TryGetValue(id, out endTime) ? endTime : DateTime.MinValue;
    }

    public void SetEndTime(CooldownID id, DateTime endTime)
    {
        SaveManager.playerData.cooldownEndTimes[id] = endTime;
    }

    public bool IsOnCooldown(CooldownID id, bool useServerTime)
    {
        return GetEndTime(id) > DateTime.UtcNow;
    }

    public TimeSpan GetTimeLeft(CooldownID id)
    {
        TimeSpan left = GetEndTime(id) - DateTime.UtcNow;
        return left > TimeSpan.Zero ? left : TimeSpan.Zero;
    }

    public string GetCooldownString(CooldownID id, bool useServerTime)
    {
        return GetCooldownTextFromTimeLeft(GetTimeLeft(id));
    }

    public string GetCooldownTextFromTimeLeft(TimeSpan timeLeft)
    {
        string sign = timeLeft < TimeSpan.Zero ? "-" : "";
        timeLeft = timeLeft.Duration();
        if (timeLeft.TotalDays >= 1) return sign + string.Format("{0}d {1:00}h", (int)timeLeft.TotalDays, timeLeft.Hours);
        if (timeLeft.TotalHours >= 1) return sign + string.Format("{0:00}:{1:00}:{2:00}", (int)timeLeft.TotalHours, timeLeft.Minutes, timeLeft.Seconds);
        return sign + string.Format("{0:00}:{1:00}", timeLeft.Minutes, timeLeft.Seconds);
    }

    public string GetCooldownTextFromTimeLeft(double secondsLeft)
    {
        return GetCooldownTextFromTimeLeft(TimeSpan.FromSeconds(secondsLeft));
    }

    /// <summary>Starts a cooldown of the given minutes; -1 runs it to the next day and -2 to the next month (UTC).</summary>
    public void StartCooldown(CooldownID id, float minutes)
    {
        DateTime now = DateTime.UtcNow;
        if (minutes == -1) SetEndTime(id, now.Date.AddDays(1));
        else if (minutes == -2) SetEndTime(id, new DateTime(now.Year, now.Month, 1, 0, 0, 0, DateTimeKind.Utc).AddMonths(1));
        else SetEndTime(id, now.AddMinutes(minutes));
        SaveManager.SaveGame();
    }
}
