using System.Linq;
using TMPro;
using UnityEngine;

namespace Windows.AllScene
{
    /// <summary>What the treat window shows: a treat to buy for the visited player, or the treats received.</summary>
    public class WIAPTreatData
    {
        public WIAPTreat.LayoutType layoutType;
        public string visitingPlayfabId;
    }

    /// <summary>
    /// The treats (in-app purchases one player buys for another): on a visit the offer for the visited player; at home
    /// the treats other players sent, which come as IAP_TREAT mails.
    /// </summary>
    public class WIAPTreat : MonoBehaviour
    {
        public enum LayoutType { Purchase, Received }

        public GameObject purchasePanel;
        public GameObject receivedPanel;
        public TextMeshProUGUI txtReceived;

        void InitWithData(WIAPTreatData data)
        {
            purchasePanel.SetActive(data.layoutType == LayoutType.Purchase);
            receivedPanel.SetActive(data.layoutType == LayoutType.Received);
            txtReceived.text = string.Join("\n", Singleton<Core>.Instance.mailManager.mails
                .Where(m => m.type == MailType.IAP_TREAT).Select(m => m.title + " - " + m.senderName));
        }

        public void OnButtonClick(string btnName)
        {
            SoundManager.PlaySFX("button_click");
            if (btnName == "close") GetComponent<WindowController>().CloseWindow();
        }
    }
}
