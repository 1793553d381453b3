/*
 * Keeps a list of mail items in step with the mail manager. Start draws the cached mails at once
 * and then asks for a fresh fetch. OnEnable has already subscribed by then, so the fetched list
 * arrives in MailFetchedHandler, which rebuilds every item. After that, read and delete events
 * update or remove single items through the mailItems map. Request-status events drive a loading
 * popup held in requestingWInfo.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WMailbox : MonoBehaviour
{
    public GameObject mailItemsContainer;
    public GameObject noMailsText;

    /// <summary>
    /// Maps each mail to its on-screen item. The read and delete handlers look items up here, so
    /// every mail they receive must have been added by the last rebuild.
    /// </summary>
    private Dictionary<Mail, MailItemController> mailItems = new Dictionary<Mail, MailItemController>();
    private WInfo requestingWInfo;

    void Start()
    {
        MailFetchedHandler( Core.Instance.mailManager.mails );
        Core.Instance.mailManager.FetchMails();
    }

    void OnEnable()
    {
        Core.Instance.mailManager.RequestStatusChanged += RequestStatusChangedHandler;
        Core.Instance.mailManager.MailsFetched += MailFetchedHandler;
        Core.Instance.mailManager.MailDeleted += MailDeletedHandler;
        Core.Instance.mailManager.MailRead += MailReadHandler;
    }

    void OnDisable()
    {
        // While the application quits, the handlers are left attached so that Core.Instance is not
        // touched during shutdown.
        if(Core.isQuitting)
        {
            return;
        }

        Core.Instance.mailManager.RequestStatusChanged -= RequestStatusChangedHandler;
        Core.Instance.mailManager.MailsFetched -= MailFetchedHandler;
        Core.Instance.mailManager.MailDeleted -= MailDeletedHandler;
        Core.Instance.mailManager.MailRead -= MailReadHandler;
    }
    
    void RequestStatusChangedHandler(MailManager.REQUEST_STATUS status, string message )
    {
        // A REQUESTING status opens the loading popup only while the mailbox is the active window.
        // Any other status that arrives while it is active is ignored.
        if (Core.Instance.windowManager.currentActiveWindow == gameObject)
        {
            if (status == MailManager.REQUEST_STATUS.REQUESTING)
            {
                GameObject infoGO = Instantiate(Resources.Load("Windows/AllScene/WInfo") as GameObject);

                requestingWInfo = infoGO.GetComponent<WInfo>();

                requestingWInfo.SetCloseable(false);
                requestingWInfo.SetIsLoading(true);
                requestingWInfo.SetTitle(string.Empty);
                requestingWInfo.SetMessage(string.Empty);

                requestingWInfo.GetComponent<WindowController>().ShowWindow();
            }
        }
        else
        {
            // Statuses that arrive while the mailbox is not the active window only affect a popup
            // it opened earlier. With no popup pending, they are dropped.
            if (requestingWInfo == null) return;
            
            if (status == MailManager.REQUEST_STATUS.SUCCESS)
            {
                requestingWInfo.GetComponent<WindowController>().CloseWindow();                
                requestingWInfo = null;
            }
            else
            {
                // On failure the popup stays open, becomes closeable and shows FAIL. The reference
                // is then cleared so later statuses leave that popup alone.
                requestingWInfo.SetCloseable(true);
                requestingWInfo.SetIsLoading(false);
                requestingWInfo.SetMessage("FAIL");
                requestingWInfo = null;
            }
        }
    }

    void MailFetchedHandler(List<Mail> mails)
    {
        // clear all mail items
        foreach (Transform t in mailItemsContainer.transform)
        {
            // Unity's Destroy takes effect at the end of the frame, so destroying children while
            // iterating the container's transform does not disturb the loop.
            Destroy(t.gameObject);
        }
        mailItems = new Dictionary<Mail, MailItemController>();

        // is no mail
        noMailsText.gameObject.SetActive(mails.Count <= 0);

        foreach (Mail mail in mails)
        {
            MailItemController mailItemController = GenerateMailItem(mail);
            mailItemController.transform.SetParent(mailItemsContainer.transform, false);

            // Because the indexer assigns, a mail listed twice keeps only its last item in the
            // map, although both items are shown.
            mailItems[mail] = mailItemController;
        }
    }

    MailItemController GenerateMailItem(Mail mail)
    {
        MailItemController mailItemController = ((GameObject)Instantiate(Resources.Load("AllScene/MailItem"))).GetComponent<MailItemController>();

        mailItemController.RenderMail(mail, true);

        return mailItemController;
    }

    void MailReadHandler(Mail mail )
    {        
        // The dictionary indexer throws KeyNotFoundException if this mail has no item in the map.
        MailItemController mailItemController = mailItems[mail];
        mailItemController.iconNew.gameObject.SetActive(false);
    }

    void MailDeletedHandler(Mail mail)
    {
        MailItemController mailItemController = mailItems[mail];
                
        // remove mail from list of mail items.
        mailItems.Remove(mail);

        Destroy(mailItemController.gameObject);


        // is no mail
        List<Mail> mails = Core.Instance.mailManager.mails;
        // This check reads the manager's list rather than mailItems, so it reflects whatever the
        // manager holds when MailDeleted is raised.
        noMailsText.gameObject.SetActive(mails.Count <= 0);
    }
}
