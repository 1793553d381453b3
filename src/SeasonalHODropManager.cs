/*
 * Reads the current season's HO drop settings, a drop chance and a maximum drop count, from a
 * per-season JSON resource, and reloads them on every season change.
 */
using SimpleJSON;
using UnityEngine;

public class SeasonalHODropManager
{
    public bool isActive;

    public int dropChance;
    public int maxDropCount;

    /// <summary>
    /// Each call adds another OnSeasonChanged subscription, so calling it repeatedly makes Reset
    /// run once per subscription on each change.
    /// </summary>
    public void RunInitialSetup()
    {
        Reset();

        Core.Instance.seasonalManager.OnSeasonChanged += OnSeasonChanged;
    }

    void OnSeasonChanged(string currentSeason, string prevSeason)
    {
        Reset();
    }

    public void Reset()
    {
        string dropInfo;

        if (SeasonalManager.shouldUseSeasonal)
        {
            TextAsset infoResource = Resources.Load<TextAsset>("Seasonal/" + Core.Instance.seasonalManager.currentSeasonalID + "/SeasonalHODrop/SeasonalHODropInfo");
            dropInfo = infoResource != null ? infoResource.text : string.Empty;
        }
        else
        {
            dropInfo = string.Empty;
        }

        // With seasonal mode off or no resource, the manager becomes inactive, and dropChance and
        // maxDropCount keep their previous values.
        if (string.IsNullOrEmpty(dropInfo))
        {
            isActive = false;
            return;
        }

        JSONNode dropNode = JSON.Parse(dropInfo);
        dropChance = dropNode["dropChance"];
        maxDropCount = dropNode["maxDropCount"];

        isActive = true;
    }
}
