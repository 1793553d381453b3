/*
 * Holds one local notification's ID, title, message and time, all set together through the
 * constructor.
 */
using UnityEngine;

public struct LocalNotificationData 
{
    public LocalNotificationID id;
    public string title;
    public string message;
    public int time;

    public LocalNotificationData(LocalNotificationID id, string title, string message, int time)
    {
        this.id = id;
        this.title = title;
        this.message = message;
        this.time = time;
    }
}
