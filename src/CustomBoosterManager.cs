using System;

/// <summary>
/// Boosters bought for a time (double money, double materials …): active while their cooldown runs.
/// </summary>
public class CustomBoosterManager
{
    public bool IsActive(CustomBoosterID id)
    {
        CooldownID cooldown;
        return Enum.TryParse(id.ToString(), out cooldown) && Singleton<Core>.Instance.cooldownManager.IsOnCooldown(cooldown, true);
    }
}
