using System.Collections.Generic;
using System.Linq;
using Google2u;
using Lean.Localization;
using UnityEngine;

/// <summary>
/// The map scene: its NPCs, its atlas and scene previews, and the scenes it unlocks as the player's level reaches them.
/// </summary>
public class LevelSelectSceneController : MonoBehaviour
{
    /// <summary>The shop's free gems (a rewarded ad) can be taken once a session.</summary>
    public static bool isFreeGemsAvailable = true;

    public NPCManager npcManager;
    public SpecialOfferButtonController specialOfferButton;
    /// <summary>Each scene's preview, by scene index.</summary>
    public List<Sprite> previewBackgroundSprites;
    public Dictionary<string, Sprite> levelSelectAtlas;

    /// <summary>Scenes whose unlock window is open.</summary>
    readonly List<int> unlocking = new List<int>();

    void Awake()
    {
        levelSelectAtlas = Resources.LoadAll<Sprite>("Atlas/LevelSelect").ToDictionary(s => s.name);
    }

    void Start()
    {
        CheckForSceneUnlock();

        // The running season's event button stands on the map.
        if (Core.Instance.seasonalDailyTaskManager.isActive)
        {
            Core.Instance.seasonalDailyTaskManager.InstantiateButton().transform.SetParent(transform, false);
        }
    }

    /// <summary>Shows each scene the player's level has reached and that is still locked; it unlocks as its window closes.</summary>
    public void CheckForSceneUnlock()
    {
        for (int i = 0; i < SceneInfo.Instance.Rows.Count; i++)
        {
            if (SceneInfo.Instance.Rows[i]._UnlockLevel > SaveManager.playerData.playerLevel || SaveManager.playerData.unlockedScenes.Contains(i) || unlocking.Contains(i)) continue;
            unlocking.Add(i);
            Core.Instance.windowManager.ShowWindow("LevelSelect/WUnlockedScene", i);
        }
    }

    public string GetUnlockedDescription(int sceneIdx)
    {
        return LeanLocalization.GetTranslationText("scene_unlocked").Replace("{0}", HOUtilities.GetHOSceneNameFromIdx(sceneIdx));
    }

    public void UnlockScene(int sceneIdx)
    {
        unlocking.Remove(sceneIdx);
        if (!SaveManager.playerData.unlockedScenes.Contains(sceneIdx)) SaveManager.playerData.unlockedScenes.Add(sceneIdx);
        SaveManager.SaveGame();
    }
}
