using System.Collections.Generic;
using TMPro;
using UnityEngine;

#if UNITY_ANDROID || UNITY_IOS

/// <summary>
/// The window behind the Seeds campaign's in-app message: names the product the campaign sells and shows the message;
/// a click on the message buys the product (SeedsManager), a click or a dismissal closes the window.
/// </summary>
public class WSeedsIAP : MonoBehaviour
{
    /// <summary>The product the campaign sells and the map session it is shown in.</summary>
    public class SeedsData
    {
        public Google2u.IAPDataRow purchasingData;
        public int mapSession;
    }

    public TextMeshProUGUI nameText;
    public TextMeshProUGUI priceText;

    void InitWithData(SeedsData data)
    {
        nameText.text = data.purchasingData._Name;
        priceText.text = "$" + data.purchasingData._Price;
        Core.Instance.analyticsManager.TrackEvent("Seeds IAP Shown", new Dictionary<string, object> { { "product", data.purchasingData._ProductID }, { "map_session", data.mapSession } });
    }

    void OnWindowOpened()
    {
        Seeds.Instance.OnInAppMessageClicked += OnMessageEnded;
        Seeds.Instance.OnInAppMessageDismissed += OnMessageEnded;
        Seeds.Instance.ShowInAppMessage(SeedsManager.CAMPAIGN_NAME);
    }

    void OnWindowClosed()
    {
        Seeds.Instance.OnInAppMessageClicked -= OnMessageEnded;
        Seeds.Instance.OnInAppMessageDismissed -= OnMessageEnded;
    }

    void OnMessageEnded(string campaignName)
    {
        Core.Instance.windowManager.CloseWindow(GetComponent<WindowController>());
    }
}
#endif
