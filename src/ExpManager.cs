using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's experience and level: each level needs LEVEL_EXP_STEP times the level in exp; reaching it
/// raises the level and opens the level-up window.
/// </summary>
public class ExpManager : GlobalPanelBase
{
    public const int LEVEL_EXP_STEP = 100;
    public event Action<int> LevelReached;

    void Awake()
    {
        type = GlobalPanelType.Experience;
    }

    public int GetLevel()
    {
        return SaveManager.playerData.playerLevel;
    }

    public int GetExpNeeded()
    {
        return GetLevel() * LEVEL_EXP_STEP;
    }

    public override void Add(double amount, bool useAnimation = true, Vector2 fromPosition = default(Vector2))
    {
        PlayerData data = SaveManager.playerData;
        int level = data.playerLevel;
        data.exp += amount;
        while (data.exp >= GetExpNeeded())
        {
            data.exp -= GetExpNeeded();
            data.playerLevel++;
        }
        SaveManager.SaveGame();
        OnValueChanged();
        if (data.playerLevel == level) return;
        if (LevelReached != null) LevelReached(data.playerLevel);
        Singleton<Core>.Instance.windowManager.ShowWindow("LogMenu/WLevelUp", new WLevelUpData { rewards = new List<RegularData>() });
    }

    /// <summary>Exp earned with the active bonuses: double exp doubles it, Graduation Cap adds half, Owl Token a quarter.</summary>
    public double GetExpWithBonusApplied(double exp)
    {
        Core core = Singleton<Core>.Instance;
        double rate = core.customBoosterManager.IsActive(CustomBoosterID.DoubleExp) ? 2 : 1;
        if (core.amuletsManager.IsAmuletActive(AmuletID.GraduationCap)) rate += 0.5;
        if (core.amuletsManager.IsAmuletActive(AmuletID.OwlToken)) rate += 0.25;
        return Math.Floor(exp * rate);
    }
}
