using UnityEngine;
using Windows.AllScene;

/// <summary>
/// The home's treat button: at home it opens the treats other players sent (IAP_TREAT mails, fetched in the
/// background); on a visit it is shown only where a treat may be bought for the visited player.
/// </summary>
public class IAPTreatButtonController : MonoBehaviour
{
    /// <summary>Fetches the mails, when signed in to the server, so the treats received are known.</summary>
    public static void CheckReceivedItemsInBackground()
    {
        if (PlayfabManager.IsLoggedIn)
        {
            Singleton<Core>.Instance.mailManager.FetchMails();
        }
    }

    public void ShowReceivedIAPTreat()
    {
        Singleton<Core>.Instance.windowManager.ShowWindow("AllScene/WIAPTreat", new WIAPTreatData { layoutType = WIAPTreat.LayoutType.Received });
    }

    public void UpdateView(bool visible = true)
    {
        gameObject.SetActive(visible);
    }
}
