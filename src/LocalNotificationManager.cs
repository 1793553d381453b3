/*
 * Builds the list of reminders, each with its delay in seconds from the moment of the call, and
 * logs them. The player's saved name is put into the first reminder's text.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Schedules the reminders the device shows while the game is closed.
/// </summary>
public class LocalNotificationManager
{
    /// <summary>
    /// Seconds in one day, 86400.
    /// </summary>
    const int Day = 24 * 60 * 60;

    /// <summary>The notifications handed to the device by the last call.</summary>
    public List<LocalNotificationData> scheduled = new List<LocalNotificationData>();

    public void ScheduleLocalNotifications()
    {
        // An empty or missing name gives "Hi there, your home is waiting for you."
        string name = string.IsNullOrEmpty(SaveManager.playerData.playerName) ? "there" : SaveManager.playerData.playerName;
        // A new list replaces the old one on every call. The delays are 1, 3, 6, 14 and 29 days,
        // for example 3 * Day = 259200 s.
        scheduled = new List<LocalNotificationData>
        {
            new LocalNotificationData(LocalNotificationID.Day1, "We miss you!", "Hi " + name + ", your home is waiting for you.", Day),
            new LocalNotificationData(LocalNotificationID.Day3, "New things to find", "Come back and find the hidden items.", 3 * Day),
            new LocalNotificationData(LocalNotificationID.Day6, "Your home needs you", "Continue decorating your home.", 6 * Day),
            new LocalNotificationData(LocalNotificationID.Day14, "It's been a while", "Your friends are waiting for you.", 14 * Day),
            new LocalNotificationData(LocalNotificationID.Day29, "Come back!", "There is so much new to discover.", 29 * Day),
        };
        // Each reminder is only written to the log with its id, its delay in seconds and its
        // title.
        foreach (LocalNotificationData notification in scheduled)
        {
            Debug.Log(string.Format("Local notification {0} in {1} s: {2}", notification.id, notification.time, notification.title));
        }
    }
}
