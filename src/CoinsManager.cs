using System;
using Lean.Localization;
using UnityEngine;

/// <summary>
/// The player's coins.
/// </summary>
public class CoinsManager : GlobalPanelBase
{
    public Action OnDisplayUpdated;
    public Action OnValueUpdated;

    void Awake()
    {
        type = GlobalPanelType.Money;
    }

    public double GetValue()
    {
        return Total;
    }

    protected override void OnValueChanged()
    {
        base.OnValueChanged();
        if (OnValueUpdated != null) OnValueUpdated();
        if (OnDisplayUpdated != null) OnDisplayUpdated();
    }

    /// <summary>Opens the shop on its market's money sub-tab, where coins are sold.</summary>
    public void ShowBuyShop(float iapMultiplier)
    {
        WShop shop = Singleton<Core>.Instance.windowManager.ShowWindow("LevelSelect/WShop", new WShopData { tabIdx = 1, iapMultiplier = iapMultiplier }).GetComponent<WShop>();
        // The shop puts a season's or a promo's sub-tabs first as it starts, so the money sub-tab is found by name after that.
        DG.Tweening.DOVirtual.DelayedCall(0, () => { shop.subTabIdx = WShop.subTabNames[1].IndexOf("money"); shop.Refresh(false); });
    }

    /// <summary>Coins earned with the active bonuses: double money doubles them, Maneki Neko adds half, Coin Box a quarter.</summary>
    public double GetCoinsWithBonusApplied(double coins)
    {
        Core core = Singleton<Core>.Instance;
        double rate = core.customBoosterManager.IsActive(CustomBoosterID.DoubleMoney) ? 2 : 1;
        if (core.amuletsManager.IsAmuletActive(AmuletID.ManekiNeko)) rate += 0.5;
        if (core.amuletsManager.IsAmuletActive(AmuletID.CoinBox)) rate += 0.25;
        return Math.Floor(coins * rate);
    }

    /// <summary>Tells the player the coins are short; with offerShop it offers the shop where coins are sold.</summary>
    public void ShowNotEnoughInfo(bool offerShop)
    {
        string message = LeanLocalization.GetTranslationText("not_enough_money");
        if (offerShop)
        {
            Singleton<Core>.Instance.windowManager.ShowWindow("AllScene/WConfirmation", new WConfirmationData(LeanLocalization.GetTranslationText("confirm"), message, () => ShowBuyShop(1f)));
        }
        else
        {
            Singleton<Core>.Instance.windowManager.ShowInfo(message);
        }
    }
}
