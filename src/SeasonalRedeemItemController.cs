using System.Collections.Generic;
using SimpleJSON;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One entry of the seasonal redeem tab: a reward ("reward", e.g. "500 money") bought with "price" seasonal items.
/// An entry with a "limit" can be redeemed that many times in the season, counted by the limited item
/// "seasonal_redeem_{index}" that LimitedItemManager registers from SeasonalDailyTaskManager.limitedRedeems.
/// </summary>
public class SeasonalRedeemItemController : MonoBehaviour
{
    public Image icon;
    public TextMeshProUGUI txtAmount;
    public TextMeshProUGUI txtPrice;
    public TextMeshProUGUI txtLimit;
    public Button btnRedeem;

    JSONNode node;
    string limitedKey;
    List<RegularData> reward;

    public void Init(JSONNode redeemNode, int index)
    {
        node = redeemNode;
        limitedKey = "seasonal_redeem_" + index;
        reward = Utilities.ParseRegular(node["reward"], ParseRegularFormat.NormalWithAmount);
        icon.sprite = Core.Instance.iconsAtlas[reward[0].texture];
        txtAmount.text = "x" + Utilities.AddCommas(reward[0].amount);
        txtPrice.text = Utilities.AddCommas(node["price"].AsInt);
        Refresh();
    }

    bool IsLimited
    {
        get { return node["limit"].AsInt > 0; }
    }

    public void Refresh()
    {
        bool inStock = !IsLimited || Core.Instance.limitedItemManager.IsStockAvailable(limitedKey);
        txtLimit.gameObject.SetActive(IsLimited);
        if (IsLimited)
        {
            txtLimit.text = Core.Instance.limitedItemManager.GetAvailableCount(limitedKey) + "/" + node["limit"].AsInt + " left";
        }
        btnRedeem.interactable = inStock && Core.Instance.seasonalManager.HasSeasonalItem(node["price"].AsInt);
    }

    /// <summary>The redeem button: pays the price in seasonal items and grants the reward, while stock lasts.</summary>
    public void OnButtonClick(string btnName)
    {
        int price = node["price"].AsInt;
        string itemName = Core.Instance.seasonalManager.seasonalItemNames[0];
        if (!Core.Instance.seasonalManager.HasSeasonalItem(price))
        {
            Core.Instance.windowManager.ShowInfo("Not enough " + itemName);
            return;
        }
        if (IsLimited && !Core.Instance.limitedItemManager.TryAddCounter(limitedKey))
        {
            Refresh();
            return;
        }
        // The window refreshes every entry when the seasonal item count changes.
        Core.Instance.seasonalManager.SubtractSeasonalItem(Utilities.ParseRegular(price + " seasonal item " + itemName, ParseRegularFormat.NormalWithAmount)[0]);
        reward.AddRegular(true);
        SaveManager.SaveGame();
    }
}
