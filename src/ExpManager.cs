using UnityEngine;

/// <summary>
/// The player's experience and level.
/// </summary>
public class ExpManager : GlobalPanelBase
{
    void Awake()
    {
        type = GlobalPanelType.Experience;
    }

    public int GetLevel()
    {
        return SaveManager.playerData.playerLevel;
    }
}
