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
        if (OnValueUpdated != null) OnValueUpdated();
    }

    public void ShowNotEnoughInfo()
    {
        Singleton<Core>.Instance.windowManager.ShowInfo(LeanLocalization.GetTranslationText("not_enough_gem"));
    }
}
