using System;
using System.Collections.Generic;

/// <summary>
/// The player's VIP level, which rises with what the player has spent in the store. Each tier (index 0 is VIP 1)
/// needs a total spending, gives its perks and, when claimed, its level-up rewards; vipLevel counts the tiers claimed.
/// </summary>
public class VipRewardManager
{
    public Action OnSpendingAdded;
    public Action OnVIPLevelIncreased;
    /// <summary>Raised when the VIP window is opened.</summary>
    public Action OnWindowShown;

    // Per tier: total spending (USD) that reaches it, extra energy per refill, and the exp, max energy and drop
    // chance gains as fractions.
    static readonly float[] spendingNeeded = { 5, 20, 50, 100, 200 };
    static readonly float[] energyRate = { 1, 1, 2, 2, 3 };
    static readonly float[] expGain = { 0.05f, 0.1f, 0.2f, 0.25f, 0.5f };
    static readonly float[] maxEnergyGain = { 0, 0, 0.1f, 0.2f, 0.25f };
    static readonly float[] dropChanceGain = { 0, 0, 0, 0.05f, 0.1f };
    static readonly string[][] lvUpRewards =
    {
        new[] { "20 gem", "2000 money" },
        new[] { "50 gem", "5000 money", "2 rory's sandwich" },
        new[] { "100 gem", "10000 money", "3 rory's lunchbox" },
        new[] { "200 gem", "20000 money", "2 maneki neko" },
        new[] { "400 gem", "50000 money", "3 four leaf clover" },
    };

    public int GetVIPLevel()
    {
        return SaveManager.playerData.vipLevel;
    }

    public int GetTotalLevel()
    {
        return spendingNeeded.Length;
    }

    public bool IsLevelMaxed()
    {
        return GetVIPLevel() >= GetTotalLevel();
    }

    /// <summary>Total spending that reaches tier `level`: 0 below the first tier, the last tier's above it.</summary>
    public float GetSpendingNeeded(int level)
    {
        return Perk(spendingNeeded, level);
    }

    /// <summary>The next tier can be claimed once the spending reaches it.</summary>
    public bool IsVIPClaimable()
    {
        return !IsLevelMaxed() && SaveManager.playerData.totalSpending >= GetSpendingNeeded(GetVIPLevel());
    }

    public float GetEnergyRate(int level) { return Perk(energyRate, level); }
    public float GetExpGain(int level) { return Perk(expGain, level); }
    public float GetMaxEnergyGain(int level) { return Perk(maxEnergyGain, level); }
    public float GetDropChanceGain(int level) { return Perk(dropChanceGain, level); }

    /// <summary>The drop chance gain of the tiers the player has claimed.</summary>
    public float GetDropChanceGain()
    {
        return GetDropChanceGain(GetVIPLevel() - 1);
    }

    static float Perk(float[] perks, int level)
    {
        return level < 0 ? 0 : perks[Math.Min(level, perks.Length - 1)];
    }

    public List<string> GetLvUpReward(int level)
    {
        return new List<string>(lvUpRewards[Math.Min(level, lvUpRewards.Length - 1)]);
    }

    /// <summary>The rewards of the next tier to claim.</summary>
    public List<string> GetLvUpReward()
    {
        return GetLvUpReward(GetVIPLevel());
    }

    public void IncreaseVIPLevel()
    {
        SaveManager.playerData.vipLevel++;
        SaveManager.SaveGame();
        if (OnVIPLevelIncreased != null) OnVIPLevelIncreased();
    }

    public void AddTotalSpending(float amount)
    {
        SaveManager.playerData.totalSpending += amount;
        SaveManager.SaveGame();
        if (OnSpendingAdded != null) OnSpendingAdded();
    }

    public void ShowWindow()
    {
        Singleton<Core>.Instance.windowManager.ShowWindow("LevelSelect/WVipReward");
        if (OnWindowShown != null) OnWindowShown();
    }
}
