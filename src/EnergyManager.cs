using System;
using UnityEngine;

/// <summary>
/// The player's energy, spent to play: it never goes over the maximum by adding, and below the maximum one point
/// comes back each REFILL_MINUTES on the Energy cooldown, also for the time the game was closed.
/// </summary>
public class EnergyManager : GlobalPanelBase
{
    public const float REFILL_MINUTES = 5;

    void Awake()
    {
        type = GlobalPanelType.Energy;
    }

    public int GetValue()
    {
        return (int)Total;
    }

    public override int GetMaxValue()
    {
        return SaveManager.playerData.maxEnergy;
    }

    public void IncreaseMaxValue(int amount)
    {
        SaveManager.playerData.maxEnergy += amount;
        SaveManager.SaveGame();
        OnValueChanged();
    }

    public override void Add(double amount, bool useAnimation = true, Vector2 fromPosition = default(Vector2))
    {
        base.Add(Math.Max(0, Math.Min(amount, GetMaxValue() - Total)), useAnimation, fromPosition);
    }

    protected override void OnNotEnough(double amount)
    {
        Singleton<Core>.Instance.windowManager.ShowInfo(string.Format(Lean.Localization.LeanLocalization.GetTranslationText("need_energy_amount"), Utilities.GetIcon("energy"), amount));
    }

    void Update()
    {
        RefillOnCooldown(CooldownID.Energy, REFILL_MINUTES);
    }
}
