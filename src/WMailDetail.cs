using TMPro;
using UnityEngine;

/// <summary>
/// One mail opened from the mailbox, which marks it read: its title, sender and, unless they are shown elsewhere (the
/// treats of IAP_TREAT mails), the items it brings.
/// </summary>
public class WMailDetail : MonoBehaviour
{
    public TextMeshProUGUI txtTitle;
    public TextMeshProUGUI txtSender;
    public TextMeshProUGUI txtItems;

    public void RenderMail(Mail mail, bool showItems)
    {
        txtTitle.text = mail.title;
        txtSender.text = mail.senderName;
        txtItems.gameObject.SetActive(showItems && mail.items.Count > 0);
        txtItems.text = string.Join("\n", mail.items);
        Singleton<Core>.Instance.mailManager.ReadMail(mail);
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");
        if (btnName == "close") GetComponent<WindowController>().CloseWindow();
    }
}
