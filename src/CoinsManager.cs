using System;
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

    /// <summary>Opens the shop on its market tab, where coins are sold.</summary>
    public void ShowBuyShop(float iapMultiplier)
    {
        Singleton<Core>.Instance.windowManager.ShowWindow("LevelSelect/WShop", new WShopData { tabIdx = 1, subTabIdx = 2, iapMultiplier = iapMultiplier });
    }
}
