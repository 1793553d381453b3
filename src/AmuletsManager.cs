using System;
using System.Collections.Generic;
using Google2u;
using Lean.Localization;
using UnityEngine;

/// <summary>
/// Amulets (the shop's boosters, kept in storage): their names and descriptions, and their effects. Food gives
/// energy at once and the Stamina Drink fills social energy; an amulet named like a cooldown works for EFFECT_MINUTES;
/// any other stays active until the game that uses it ends it.
/// </summary>
public class AmuletsManager
{
    public const float EFFECT_MINUTES = 60;
    public event Action<AmuletID, int> AmuletUsed;

    static readonly Dictionary<AmuletID, int> energyGiven = new Dictionary<AmuletID, int>
    {
        { AmuletID.Candy, 5 }, { AmuletID.Chocolate, 10 }, { AmuletID.Hamburger, 20 }, { AmuletID.RorysSandwich, 30 }, { AmuletID.RorysLunchbox, 60 }, { AmuletID.IsotonicDrink, 15 }, { AmuletID.FirstGradeOcha, 40 }
    };

    public string GetName(AmuletID id)
    {
        return BoosterData.Instance.GetRow(id.ToString())._Name;
    }

    public string GetDescription(AmuletID id)
    {
        return BoosterData.Instance.GetRow(id.ToString())._Description;
    }

    public int GetOwnedCount(AmuletID id)
    {
        return Singleton<Core>.Instance.storageManager.GetItemCount(id);
    }

    /// <summary>The value a food or drink refills, or null for an amulet that works for a while.</summary>
    static GlobalPanelBase GetRefilled(AmuletID id)
    {
        if (id == AmuletID.StaminaDrink) return Singleton<Core>.Instance.socialEnergyManager;
        return energyGiven.ContainsKey(id) ? Singleton<Core>.Instance.energyManager : null;
    }

    static bool IsTimed(AmuletID id, out CooldownID cooldown)
    {
        return Enum.TryParse(id.ToString(), out cooldown);
    }

    public bool IsAmuletActive(AmuletID id)
    {
        CooldownID cooldown;
        if (IsTimed(id, out cooldown)) return Singleton<Core>.Instance.cooldownManager.IsOnCooldown(cooldown, true);
        return SaveManager.playerData.activeAmulets.Contains(id);
    }

    public void EndAmuletEffect(AmuletID id)
    {
        CooldownID cooldown;
        if (IsTimed(id, out cooldown)) Singleton<Core>.Instance.cooldownManager.SetEndTime(cooldown, DateTime.MinValue);
        SaveManager.playerData.activeAmulets.Remove(id);
        SaveManager.SaveGame();
    }

    /// <summary>Asks to use an amulet from the storage, unless its effect would be lost (energy full, already active).</summary>
    public void ValidateThenApplyEffect(AmuletID id)
    {
        WindowManager windows = Singleton<Core>.Instance.windowManager;
        GlobalPanelBase refilled = GetRefilled(id);
        if (GetOwnedCount(id) <= 0) return;
        if (refilled != null && refilled.Total >= refilled.GetMaxValue())
        {
            windows.ShowInfo(LeanLocalization.GetTranslationText("energy_full"));
        }
        else if (refilled == null && IsAmuletActive(id))
        {
            windows.ShowInfo(LeanLocalization.GetTranslationText("booster_already_active").Replace("{0}", GetName(id)));
        }
        else
        {
            windows.ShowWindow("LevelSelect/WUseBooster", id);
        }
    }

    /// <summary>Takes one amulet from the storage and starts its effect.</summary>
    public void UseAsBooster(AmuletID id)
    {
        if (GetOwnedCount(id) <= 0) return;
        Singleton<Core>.Instance.storageManager.AddItem(id, -1);
        CooldownID cooldown;
        GlobalPanelBase refilled = GetRefilled(id);
        if (refilled != null) refilled.Add(energyGiven.ContainsKey(id) ? energyGiven[id] : refilled.GetMaxValue() - refilled.Total);
        else if (IsTimed(id, out cooldown)) Singleton<Core>.Instance.cooldownManager.StartCooldown(cooldown, EFFECT_MINUTES);
        else if (!SaveManager.playerData.activeAmulets.Contains(id))
        {
            SaveManager.playerData.activeAmulets.Add(id);
            SaveManager.SaveGame();
        }
        if (AmuletUsed != null) AmuletUsed(id, 1);
    }

    /// <summary>Spends amulets inside a game round, where they act at once.</summary>
    public void UseInGame(AmuletID id, int count, bool animate, Vector3 from)
    {
        Singleton<Core>.Instance.storageManager.AddItem(id, -Math.Min(count, GetOwnedCount(id)), animate);
        if (AmuletUsed != null) AmuletUsed(id, count);
    }
}
