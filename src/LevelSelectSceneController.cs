using System.Collections.Generic;
using System.Linq;
using Google2u;
using Lean.Localization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The map scene: its NPCs, its atlas and scene previews, and the scenes it unlocks as the player's level reaches them.
/// </summary>
public class LevelSelectSceneController : MonoBehaviour
{
    /// <summary>The shop's free gems (a rewarded ad) can be taken once a session.</summary>
    public static bool isFreeGemsAvailable = true;
    /// <summary>The map's visits this session.</summary>
    public static int mapSessionCount;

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
        mapSessionCount++;

        // The running season's event button stands on the map, and beside it the button of its promo bundle.
        if (Core.Instance.seasonalDailyTaskManager.isActive)
        {
            Core.Instance.seasonalDailyTaskManager.InstantiateButton().transform.SetParent(transform, false);
            if (Core.Instance.seasonalDailyTaskManager.promoIAP != null)
            {
                GameObject iapButton = Core.Instance.seasonalDailyTaskManager.InstantiateIAPButton();
                iapButton.transform.SetParent(transform, false);
                iapButton.GetComponent<Button>().onClick.AddListener(Core.Instance.seasonalDailyTaskManager.ShowIAPWindow);
            }
        }

#if UNITY_ANDROID || UNITY_IOS
        // The Seeds campaign offers the bundle it sells while the offer runs.
        if (Core.Instance.seedsManager.OfferIsValid())
        {
            Core.Instance.seedsManager.ShowInApp(SeedsManager.CAMPAIGN_NAME, IAPData.Instance.Rows.Find(row => row._Type == "seeds"), mapSessionCount);
        }
#endif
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
