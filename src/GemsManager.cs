/*
 * Gem panel built on GlobalPanelBase: it marks itself as the gem type, gives the total as an int
 * and passes every value change on to OnValueUpdated.
 */
using System;
using Lean.Localization;

/// <summary>
/// The player's gems.
/// </summary>
public class GemsManager : GlobalPanelBase
{
    public Action OnValueUpdated;

    void Awake()
    {
        type = GlobalPanelType.Gem;
    }

    public int GetValue()
    {
        return (int)Total;
    }

    protected override void OnValueChanged()
    {
        base.OnValueChanged();
        // Base handling runs first, and listeners are called only when one is subscribed.
        if (OnValueUpdated != null) OnValueUpdated();
    }

    protected override void OnNotEnough(double amount)
    {
        ShowNotEnoughInfo();
    }

    public void ShowNotEnoughInfo()
    {
        Singleton<Core>.Instance.windowManager.ShowInfo(LeanLocalization.GetTranslationText("not_enough_gem"));
    }
}
