using Google2u;
using Lean.Localization;
using TMPro;
using UnityEngine;

/// <summary>
/// How many slots to add to the storage, and whether they are given without paying.
/// </summary>
public class WExpandStorageData
{
    public int amount;
    public bool free;

    public WExpandStorageData(int amount, bool free)
    {
        this.amount = amount;
        this.free = free;
    }
}

/// <summary>
/// Offers more storage slots at the ExpandStoragePrice of the next expansion; "yes" pays and expands, or says
/// the money or gems are short.
/// </summary>
public class WExpandStorage : MonoBehaviour
{
    public TextMeshProUGUI descText;

    WExpandStorageData data;
    ExpandStoragePriceRow price;

    void InitWithData(WExpandStorageData data)
    {
        this.data = data;
        price = Core.Instance.storageManager.GetExpandPrice();
        string cost = data.free ? LeanLocalization.GetTranslationText("free") : Utilities.GetIcon(price._Type) + Utilities.AddCommas(price._Price);
        descText.SetText(LeanLocalization.GetTranslationText("expand_storage_info").Replace("{0}", data.amount.ToString()).Replace("{1}", cost));
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");
        switch (btnName)
        {
            case "close":
                GetComponent<WindowController>().CloseWindow();
                break;
            case "yes":
                if (!data.free && !Utilities.TryPay(price._Type, price._Price, false)) break;
                GetComponent<WindowController>().CloseWindow();
                Core.Instance.storageManager.Expand(data.amount);
                break;
        }
    }
}
