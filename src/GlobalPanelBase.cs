using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// A value the player owns (coins, gems, energy …, named by type) with the panels that show it.
/// </summary>
public class GlobalPanelBase : MonoBehaviour
{
    public GlobalPanelType type;

    /// <summary>The saved total that type names.</summary>
    public double Total
    {
        get
        {
            PlayerData data = SaveManager.playerData;
            switch (type)
            {
                case GlobalPanelType.Money: return data.totalCoins;
                case GlobalPanelType.Gem: return data.totalGems;
                case GlobalPanelType.Experience: return data.exp;
                case GlobalPanelType.Energy: return data.energy;
                case GlobalPanelType.Ticket: return data.tickets;
                case GlobalPanelType.SocialEnergy: return data.socialEnergy;
                case GlobalPanelType.Influence: return data.socialExp;
                default: return 0;
            }
        }
        protected set
        {
            PlayerData data = SaveManager.playerData;
            switch (type)
            {
                case GlobalPanelType.Money: data.totalCoins = value; break;
                case GlobalPanelType.Gem: data.totalGems = value; break;
                case GlobalPanelType.Experience: data.exp = value; break;
                case GlobalPanelType.Energy: data.energy = value; break;
                case GlobalPanelType.Ticket: data.tickets = value; break;
                case GlobalPanelType.SocialEnergy: data.socialEnergy = (int)value; break;
                case GlobalPanelType.Influence: data.socialExp = (int)value; break;
            }
        }
    }

    public virtual void Add(double amount, bool useAnimation = true, Vector2 fromPosition = default(Vector2))
    {
        Total += amount;
        SaveManager.SaveGame();
        OnValueChanged();
    }

    public virtual void Subtract(double amount, bool useAnim = true)
    {
        Total -= amount;
        SaveManager.SaveGame();
        OnValueChanged();
    }

    public virtual int GetMaxValue()
    {
        return int.MaxValue;
    }

    public bool HasAmount(double amount)
    {
        return Total >= amount;
    }

    public bool TrySubtract(double amount, bool useAnim = true)
    {
        if (!HasAmount(amount))
        {
            OnNotEnough(amount);
            return false;
        }
        Subtract(amount, useAnim);
        return true;
    }

    /// <summary>
    /// Below the maximum one point comes back each time the cooldown of the given minutes ends, also for the time the
    /// game was closed; at the maximum the cooldown stops.
    /// </summary>
    protected void RefillOnCooldown(CooldownID id, float minutes)
    {
        CooldownManager cooldowns = Singleton<Core>.Instance.cooldownManager;
        DateTime end = cooldowns.GetEndTime(id);
        if (Total >= GetMaxValue())
        {
            if (end != DateTime.MinValue) cooldowns.SetEndTime(id, DateTime.MinValue);
        }
        else if (end == DateTime.MinValue)
        {
            cooldowns.StartCooldown(id, minutes);
        }
        else if (end <= DateTime.UtcNow)
        {
            int points = 1 + (int)((DateTime.UtcNow - end).TotalMinutes / minutes);
            cooldowns.SetEndTime(id, end.AddMinutes(points * minutes));
            Add(Math.Min(points, GetMaxValue() - Total), false);
        }
    }

    /// <summary>Tells the player, where the value does, that there is too little of it to pay.</summary>
    protected virtual void OnNotEnough(double amount)
    {
    }

    /// <summary>Shows the value on a panel of the current screen.</summary>
    public void SetPanel(GameObject panel, bool relocate = true, bool bringToFront = false)
    {
        GlobalPanelController controller = panel.GetComponent<GlobalPanelController>();
        controller.type = type;
        controller.UpdateValue();
    }

    public void SetPanelToNull(bool relocate = true)
    {
    }

    /// <summary>Brings every panel of this value up to date.</summary>
    protected virtual void OnValueChanged()
    {
        foreach (GlobalPanelController controller in FindObjectsOfType<GlobalPanelController>().Where(c => c.type == type))
        {
            controller.UpdateValue();
        }
    }
}
