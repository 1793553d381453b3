using System;

/// <summary>
/// The player's VIP level, which rises with what the player has spent in the store.
/// </summary>
public class VipRewardManager
{
    public Action OnSpendingAdded;
    public Action OnVIPLevelIncreased;
    /// <summary>Raised when the VIP window is opened.</summary>
    public Action OnWindowShown;

    public int GetVIPLevel()
    {
        return SaveManager.playerData.vipLevel;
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
