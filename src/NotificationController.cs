using UnityEngine;

/// <summary>
/// The badge on a button that tells of something new behind it (a shop sub-tab, a menu), picked by notificationID.
/// </summary>
public class NotificationController : MonoBehaviour
{
    public NotificationsID notificationID;

    /// <summary>Shows the badge while its notification is pending; no part of the game raises one for the shop's sub-tabs yet.</summary>
    public void RefreshNotification()
    {
        gameObject.SetActive(false);
    }
}
