using System.Collections.Generic;
using System.Linq;
using Google2u;
using UnityEngine;

/// <summary>
/// Helpers about the hidden-object scenes and the player's plays in them: stars (five a level, the challenging
/// level's after the normal one's, sceneCurrentStars 0-10), the rounds toward the next star, and the game modes by
/// code (a mode's code, then for Classic, Memory and Mirror the search mode's code: "CW" is Classic by words).
/// </summary>
public static class HOUtilities
{
    static readonly string[] modeCodes = { "C", "M", "S", "O", "I", "MF", "E", "ME", "Cl", "PF", "D", "Up", "Mo", "Mr", "N", "ML" };
    static readonly string[] searchCodes = { "P", "S", "T", "W", "A", "H", "My", "NF" };

    /// <summary>The index of the scene of that name in SceneInfo, or -1.</summary>
    public static int GetHOSceneIdxFromName(string name)
    {
        return SceneInfo.Instance.Rows.FindIndex(row => string.Equals(row._Name, name, System.StringComparison.OrdinalIgnoreCase));
    }

    public static string GetHOSceneNameFromIdx(int sceneIdx)
    {
        return SceneInfo.Instance.Rows[sceneIdx]._Name;
    }

    public static int GetHOPlayedCount()
    {
        return SaveManager.playerData.hoPlayedCount;
    }

    /// <summary>The stars held over both levels, or (allLevels false) in the level now chosen, 0 to 5.</summary>
    public static int GetSceneLevelStar(int sceneIdx, bool allLevels = true)
    {
        int stars = SaveManager.playerData.sceneCurrentStars[sceneIdx];
        if (allLevels) return stars;
        return Mathf.Clamp(SaveManager.playerData.sceneCurrentLevel[sceneIdx] == 0 ? stars : stars - 5, 0, 5);
    }

    /// <summary>The star row of the scene's chosen level (SceneStarData).</summary>
    static SceneStarDataRow StarRow(int sceneIdx)
    {
        return SceneStarData.Instance.Rows[GetSceneLevelStar(sceneIdx, false) + (SaveManager.playerData.sceneCurrentLevel[sceneIdx] == 0 ? 0 : 6)];
    }

    /// <summary>Counts a finished round toward the scene's next star; true when it masters that star.</summary>
    public static bool AddLastPlayedCounter(int sceneIdx)
    {
        PlayerData save = SaveManager.playerData;
        if (GetSceneLevelStar(sceneIdx, false) >= 5) return false;
        if (++save.scenePlayedCounter[sceneIdx] < StarRow(sceneIdx)._PlayCount) return false;
        save.scenePlayedCounter[sceneIdx] = 0;
        int prev = save.sceneCurrentStars[sceneIdx]++;
        Core.Instance.hoGameplayManager.TriggerMasteryStarAchieved(sceneIdx, save.sceneCurrentStars[sceneIdx], prev);
        return true;
    }

    /// <summary>How full a star (0-4) of the chosen level is: mastered ones full, the next by its rounds.</summary>
    public static float GetStarFillAmount(int sceneIdx, int star)
    {
        int stars = GetSceneLevelStar(sceneIdx, false);
        if (star != stars) return star < stars ? 1f : 0f;
        return (float)SaveManager.playerData.scenePlayedCounter[sceneIdx] / StarRow(sceneIdx)._PlayCount;
    }

    public static bool IsMasteredStar(int sceneIdx, int star)
    {
        return star < GetSceneLevelStar(sceneIdx, false);
    }

    public static int GetSceneExpReward(int sceneIdx, int level)
    {
        return SceneInfo.Instance.Rows[sceneIdx]._ExpReward[level];
    }

    /// <summary>The drop chances of the scene's first items at its chosen level and stars (a new list).</summary>
    public static List<float> GetSceneDropChance(int sceneIdx)
    {
        return new List<float>(StarRow(sceneIdx)._ItemDropChance);
    }

    public static bool CanSceneDropThisItem(int sceneIdx, int level, string item)
    {
        SceneInfoRow row = SceneInfo.Instance.Rows[sceneIdx];
        return (level == 0 ? row._ItemDrop : row._ItemDrop2).Any(i => string.Equals(i.RemoveSpacesAndAposthropes(), item.RemoveSpacesAndAposthropes(), System.StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>The items a round of the scene being played asks for.</summary>
    public static int GetTotalItems()
    {
        return StarRow(HOGameplayManager.HOSceneIdx)._TotalItems;
    }

    public static string GetCurrentPlayedGameMode(int sceneIdx)
    {
        return SaveManager.playerData.sceneCurrentGameMode[sceneIdx];
    }

    public static void SetCurrentPlayedGameMode(int sceneIdx, string mode)
    {
        SaveManager.playerData.sceneCurrentGameMode[sceneIdx] = mode;
    }

    /// <summary>The scene's own game mode code (SceneInfo).</summary>
    public static string GetModeCode(int sceneIdx)
    {
        return SceneInfo.Instance.Rows[sceneIdx]._GameMode;
    }

    /// <summary>The level select atlas's icon of a mode code ("mode_cw"), or "error" for a code with none.</summary>
    public static string GetModeTexture(string code)
    {
        bool known = modeCodes.Any(m => m == code && m != "C" && m != "M") || searchCodes.Any(s => code == "C" + s || code == "M" + s);
        return known ? "mode_" + code.ToLowerInvariant() : "error";
    }

    /// <summary>Sets the game and search modes of the next round from a code ("CW", "MrP", "Up").</summary>
    public static void SetGameMode(string code)
    {
        for (int m = 0; m < modeCodes.Length; m++)
            for (int s = -1; s < searchCodes.Length; s++)
                if (modeCodes[m] + (s < 0 ? "" : searchCodes[s]) == code)
                {
                    HOGameplayManager.HOGameMode = (HOGameMode)m;
                    if (s >= 0) HOGameplayManager.HOSearchMode = (HOSearchMode)s;
                    return;
                }
        Debug.LogError("SetGameMode: unknown mode " + code);
    }
}
