/*
 * Tracks the player's social influence and social level, both stored in the saved player data, on
 * top of GlobalPanelBase's shared panel logic. Add raises ValueChanged when the stored value
 * changes. It then performs at most one level-up per call, spending the required influence and
 * opening the level-up window.
 */
using UnityEngine;
using Google2u;

public class InfluenceManager : GlobalPanelBase
{
    public delegate void ValueChangedHandler(object sender, int value, int prevValue);
    public delegate void LevelReachedHandler(object sender, int level);
    public event ValueChangedHandler ValueChanged;
    public event LevelReachedHandler LevelReached;
    /// <summary>
    /// Levels start at 1, so the row at GetLevel() - 1 holds the current level's requirements.
    /// </summary>
    public int maxLevelCap { get { return SocialLevel.Instance.Rows.Count; } }

    void Awake()
    {
        type = GlobalPanelType.Influence;
    }

    public override void Add(double amount, bool useAnimation = true, Vector2 fromPosition = default(Vector2))
    {
        if(useAnimation)
            SoundManager.PlayCappedSFX(SoundManager.LoadFromGroup("collect_exp"), "got_item");

        int prevValue = GetValue();

        base.Add(amount, useAnimation, fromPosition);

        if (ValueChanged != null && prevValue != GetValue())
        {
            ValueChanged(this, GetValue(), prevValue);
        }                

        // Enough influence raises the social level, one level per Add.
        if (!IsMaxLevel() && GetValue() >= GetExpNeeded())
        {
            // Leftover influence carries over. For example, needing 100 while holding 250 leaves
            // 150 after one level-up, and any further level waits for a later Add.
            SaveManager.playerData.socialExp -= GetExpNeeded();
            SaveManager.playerData.socialLevel++;
            SaveManager.SaveGame();
            TriggerLevelUp(GetLevel());
            Singleton<Core>.Instance.windowManager.ShowWindow("Home/WSocialLevelUp");
        }
    }

    public void TriggerLevelUp(int newLevel)
    {
        if (LevelReached != null)
        {
            LevelReached(this, newLevel);
        }
    }

    public bool IsMaxLevel()
    {
        return SaveManager.playerData.socialLevel >= maxLevelCap;
    }

    public int GetLevel()
    {
        return SaveManager.playerData.socialLevel;
    }

    public int GetExpNeeded()
    {
        return SocialLevel.Instance.Rows[GetLevel() - 1]._InfluenceNeeded;
    }

    public int GetValue()
    {
        return SaveManager.playerData.socialExp;
    }

    public int GetMaxSocialEnergyChange()
    {
        // The stamina difference between the current level's row and the previous one. It needs
        // level 2 or higher, because level 1 would read row -1.
        return SocialLevel.Instance.Rows[GetLevel() - 1]._Stamina - SocialLevel.Instance.Rows[GetLevel() - 2]._Stamina;
    }
}
