/*
 * Looks up the amulet's row by its enum name to show its icon, its price and its description.
 * "buy" pays and adds one amulet to storage.
 */
using Google2u;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Buys one amulet at its shop price (coins or gems) straight into the storage.
/// </summary>
public class WBuyAmulet : MonoBehaviour
{
    public TextMeshProUGUI descText;
    public Image amuletImage;

    AmuletID amuletID;
    BoosterDataRow row;

    void InitWithData(AmuletID id)
    {
        amuletID = id;
        // The row name is the AmuletID's name, so every amulet needs a row with that exact name.
        row = BoosterData.Instance.GetRow(id.ToString());
        amuletImage.sprite = Core.Instance.iconsAtlas[Utilities.TitleCaseToSnakeCase(row._Name)];
        amuletImage.SetNativeSize();
        // "{0}" becomes the amulet's name and "{1}" the currency icon followed by the price with
        // commas. The description follows on a new line.
        descText.SetText(LeanLocalization.GetTranslationText("buy_info").Replace("{0}", row._Name).Replace("{1}", Utilities.GetIcon(row._PriceType) + Utilities.AddCommas(row._Price)) + "\n" + row._Description);
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");
        switch (btnName)
        {
            case "close":
                GetComponent<WindowController>().CloseWindow();
                break;
            case "buy":
                // When payment fails, nothing is added and the window stays open.
                if (!Utilities.TryPay(row._PriceType, row._Price, true)) break;
                Core.Instance.storageManager.AddItem(amuletID, 1, true);
                GetComponent<WindowController>().CloseWindow();
                break;
        }
    }
}
