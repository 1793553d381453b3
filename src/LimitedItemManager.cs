/*
 * Keeps per-ID limits, each with a count and a limit, in the saved player data, and resets them on
 * daily and monthly cooldowns and on season changes. Start and the day, season and task-reset
 * events all first remove the expired entries of a type. They then call
 * AddLimitedLimitsIfNotExists, which recreates a zero-count entry for each LimitedItemID and each
 * active seasonal redeem. The Get methods throw for unknown IDs, and TryAddCounter spends uses.
 */
using UnityEngine;
using System;
using System.Linq;
using Google2u;
using Elvevan.HM4;
using Lean.Localization;

public class LimitedItemManager : MonoBehaviour
{
    /// <summary>
    /// These are parallel arrays read by LimitedItemID position: entry i gives the reset type and
    /// the limit for ID i. Both have to follow the enum's order and length.
    /// </summary>
    public static LimitedItemType[] limitedItemTypes = new LimitedItemType[] { LimitedItemType.Daily, LimitedItemType.Daily, LimitedItemType.Monthly, LimitedItemType.Monthly, LimitedItemType.Monthly, LimitedItemType.Forever, LimitedItemType.Forever, LimitedItemType.Forever, LimitedItemType.SeasonalEvent, LimitedItemType.SeasonalEvent, LimitedItemType.SeasonalEvent, LimitedItemType.SeasonalEvent};
    public static int[] limitTotal = new int[] { 1, 5, 1, 1, 1, 1, 1, 1, 1, 5, 5, 1 };

    void Start()
    {
        CheckForResetAndClean();

        if (Core.Instance.seasonalManager.isSeasonChanged)
        {
            ClearUnusedSeasonalLimitedItem();
        }
    }

    void OnEnable()
    {
        Core.Instance.timeManager.OnDayChanged += CheckForResetAndClean;  // In case the app never changes scene since startup, but the next day is passed.

        Core.Instance.seasonalManager.OnSeasonChanged += OnSeasonChanged;

        Core.Instance.seasonalDailyTaskManager.ResetEnded += AddLimitedLimitsIfNotExists;  // A season's redeem limits are known once its tasks are loaded, also when it begins while the game runs.
    }

    void OnDisable()
    {
        // Skips unsubscribing while quitting, so Core.Instance is not touched at that point.
        if (Core.isQuitting)
            return;

        Core.Instance.timeManager.OnDayChanged -= CheckForResetAndClean;

        Core.Instance.seasonalManager.OnSeasonChanged -= OnSeasonChanged;

        Core.Instance.seasonalDailyTaskManager.ResetEnded -= AddLimitedLimitsIfNotExists;
    }

    public void CheckForResetAndClean()
    {
        // Index i pairs a reset cooldown, the entry type it clears and the offset passed to
        // StartCooldown.
        CooldownID[] cooldownList = new CooldownID[] { CooldownID.DailyLimitedReset, CooldownID.MonthlyLimitedReset};
        LimitedItemType[] itemTypeList = new LimitedItemType[] { LimitedItemType.Daily, LimitedItemType.Monthly };
        float[] offsetList = new float[] { -1, -2 };

        for (int i = 0; i < cooldownList.Length; i++)
        {
            // When the cooldown has run out, it is restarted first and every entry of that type is
            // removed. AddLimitedLimitsIfNotExists then recreates those entries with a count of 0.
            if (Core.Instance.cooldownManager.IsOnCooldown(cooldownList[i], true) == false)
            {
                Core.Instance.cooldownManager.StartCooldown(cooldownList[i], offsetList[i]);

                // Iterates backwards so RemoveAt does not shift entries that have not been visited
                // yet.
                for (int j = SaveManager.playerData.limitedItems.Count - 1; j >= 0; j--)
                {
                    if (SaveManager.playerData.limitedItems[j].type == itemTypeList[i])
                    {
                        SaveManager.playerData.limitedItems.RemoveAt(j);
                        SaveManager.SaveGame(true, false, false);
                    }
                }
            }
        }

        AddLimitedLimitsIfNotExists();
    }

    void OnSeasonChanged(string currentSeason, string prevSeason)
    {
        ClearUnusedSeasonalLimitedItem();
    }


    public void ClearUnusedSeasonalLimitedItem()
    {
        for (int j = SaveManager.playerData.limitedItems.Count - 1; j >= 0; j--)
        {
            if (SaveManager.playerData.limitedItems[j].type == LimitedItemType.SeasonalEvent)  // clear up the old seasonal event limited item limits
            {
                SaveManager.playerData.limitedItems.RemoveAt(j);
                SaveManager.SaveGame(true, false, false);
            }
        }

        AddLimitedLimitsIfNotExists();
    }

    public void AddLimitedLimitsIfNotExists() 
    {
        // An ID that already has an entry is left as it is, so its count persists until its type
        // is cleared.
        for (int i = 0, len = Utilities.GetEnumEntries<LimitedItemID>(); i < len; i++)
        {
            string id = ((LimitedItemID)i).ToString();

            if (!SaveManager.playerData.limitedItems.Any((LimitedItem data) => { return data.id == id; }))
            {
                SaveManager.playerData.limitedItems.Add(new LimitedItem { id = id, count = 0, limit = limitTotal[i], type = limitedItemTypes[i] });
                SaveManager.SaveGame(true, false, false);
            }
        }

        // Seasonal limits come from limitedRedeems, keyed by ID with the limit as the value, and
        // are added only while seasonal mode and the task manager are both active.
        if (SeasonalManager.shouldUseSeasonal && Core.Instance.seasonalDailyTaskManager.isActive == true)
        {
            foreach (var limitedItem in Core.Instance.seasonalDailyTaskManager.limitedRedeems) 
            {
                if (!SaveManager.playerData.limitedItems.Any((LimitedItem data) => { return data.id == limitedItem.Key; }))
                {
                    SaveManager.playerData.limitedItems.Add(new LimitedItem { id = limitedItem.Key, count = 0, limit = limitedItem.Value, type = LimitedItemType.SeasonalEvent });
                    SaveManager.SaveGame(true, false, false);
                }
            }
        }
    }

    public int GetLimitedTotalCount(string id)
    {
        for (int i = 0; i < SaveManager.playerData.limitedItems.Count; i++)
        {
            if (SaveManager.playerData.limitedItems[i].id == id)
            {
                return SaveManager.playerData.limitedItems[i].limit;
            }
        }

        // Throws instead of returning a default, so callers have to pass IDs that already have
        // entries.
        throw new Exception("limited id not found! id: " + id);
    }

    public int GetCurrentCount(string id)
    {
        for (int i = 0; i < SaveManager.playerData.limitedItems.Count; i++)
        {
            if (SaveManager.playerData.limitedItems[i].id == id)
            {
                return SaveManager.playerData.limitedItems[i].count;
            }
        }

        throw new Exception("limited id not found! id: " + id);
    }

    public LimitedItemType GetLimitedType(string id)
    {
        for (int i = 0; i < SaveManager.playerData.limitedItems.Count; i++)
        {
            if (SaveManager.playerData.limitedItems[i].id == id)
            {
                return SaveManager.playerData.limitedItems[i].type;
            }
        }
        throw new Exception("limited id not found id: " + id);
    }

    public int GetAvailableCount(string id)
    {
        return GetLimitedTotalCount(id) - GetCurrentCount(id);
    }

    /// <summary>
    /// Only Daily and Monthly have a reset countdown; any other type throws.
    /// </summary>
    public string GetCooldownString(string id)
    {
        LimitedItemType type = GetLimitedType(id);

        switch (type)
        {
            case LimitedItemType.Daily: return Core.Instance.cooldownManager.GetCooldownString(CooldownID.DailyLimitedReset, true);
            case LimitedItemType.Monthly: return Core.Instance.cooldownManager.GetCooldownString(CooldownID.MonthlyLimitedReset, true);
        }

        throw new Exception("Limited Item Type not registered in GetCooldownString: " + type);
    }

    /// <summary>
    /// Adds count uses and saves when the total stays within the limit; otherwise returns false
    /// without changing anything. For example, with limit 5 and count 4, adding 1 gives 5 and
    /// returns true, while adding 2 returns false. An ID without an entry is treated as unlimited:
    /// a new entry is created with limit int.MaxValue and its type left at the default.
    /// </summary>
    public bool TryAddCounter(string id, int count = 1)
    {
        int currCount = 0;
        LimitedItem limited = SaveManager.playerData.limitedItems.FirstOrDefault(data => data.id == id);
        if (limited != null)
        {
            currCount = limited.count;
        }

        int limit = limited != null ? limited.limit : int.MaxValue;

        if (currCount < limit)
        {
            if (limited != null)
            {
                if (currCount + count > limit)
                    return false;

                limited.count += count;
            }
            else
            {
                if (count > limit)
                    return false;

                SaveManager.playerData.limitedItems.Add(new LimitedItem { id = id, count = count, limit = limit });
            }
            SaveManager.SaveGame(true, false, false);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Unknown IDs report stock as available, matching the unlimited treatment in TryAddCounter.
    /// </summary>
    public bool IsStockAvailable(string id)
    {
        LimitedItem limited = SaveManager.playerData.limitedItems.FirstOrDefault(data => data.id == id);

        if(limited != null)
        {
            return limited.count < limited.limit;
        }

        return true;
    }
}
