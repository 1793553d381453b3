using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The badges (NotificationController) that tell of something waiting behind a button: a blueprint ready to build,
/// unread mails or treats. Mails refresh theirs when fetched.
/// </summary>
public class NotificationsManager
{
    public NotificationsManager(MailManager mailManager)
    {
        mailManager.MailsFetched += mails =>
        {
            UpdateNotification(NotificationsID.Mailbox);
            UpdateNotification(NotificationsID.IAPTreat);
        };
    }

    bool IsWaiting(NotificationsID id)
    {
        Core core = Singleton<Core>.Instance;
        switch (id)
        {
            case NotificationsID.Blueprint1:
            case NotificationsID.Blueprint2:
            case NotificationsID.Blueprint3:
                List<PairInt> pending = core.decorManager.GetPendingBlueprints();
                int i = id - NotificationsID.Blueprint1;
                return i < pending.Count && core.decorManager.HasEnoughMaterialsFor(pending[i].first, pending[i].second);
            case NotificationsID.Mailbox:
                return core.mailManager.mails.Any(m => !m.read);
            case NotificationsID.IAPTreat:
                return core.mailManager.mails.Any(m => m.type == MailType.IAP_TREAT && !m.read);
            default:
                return false;
        }
    }

    /// <summary>Shows or hides the badges of one notification, in the scene and on the windows.</summary>
    public void UpdateNotification(NotificationsID id)
    {
        bool waiting = IsWaiting(id);
        IEnumerable<GameObject> roots = SceneManager.GetActiveScene().GetRootGameObjects().Append(Singleton<Core>.Instance.gameObject);
        foreach (NotificationController badge in roots.SelectMany(r => r.GetComponentsInChildren<NotificationController>(true)))
        {
            if (badge.notificationID == id) badge.gameObject.SetActive(waiting);
        }
    }
}
