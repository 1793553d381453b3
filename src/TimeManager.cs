using System;
using UnityEngine;

/// <summary>
/// The game's clock: the server's time (known while signed in to the game's server) and the change of day (UTC),
/// told to whoever resets daily things.
/// </summary>
public class TimeManager : MonoBehaviour
{
    public event Action OnDayChanged;

    DateTime today = DateTime.UtcNow.Date;

    public bool isServerTimeAvailable
    {
        get { return PlayfabManager.IsLoggedIn; }
    }

    public DateTime serverTime
    {
        get { return DateTime.UtcNow; }
    }

    void Update()
    {
        if (DateTime.UtcNow.Date == today) return;
        today = DateTime.UtcNow.Date;
        if (OnDayChanged != null) OnDayChanged();
    }
}
