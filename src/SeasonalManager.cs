/*
 * Picks the active seasonal event from the "Seasonal/seasonalInfo" JSON resource and exposes its
 * settings through instance fields and static flags. Init hooks RunInitialSetup to the time
 * manager's day change, so the choice is made again each day. RunInitialSetup takes the first
 * entry whose dates cover today, loads that season's window sprites, and copies its settings. It
 * then compares the season name with the saved one, resets the saved seasonal progress when they
 * differ, and raises OnSeasonChanged and OnDayChanged. The item methods and CheckForAnnouncement
 * read and write the same saved player data and one-shot show flags.
 */
using UnityEngine;
using System;
using System.Globalization;
using SimpleJSON;
using System.Collections.Generic;

public class SeasonalManager
{
    public delegate void OnSeasonChangedHandler(string currentSeason, string prevSeason);
    public event OnSeasonChangedHandler OnSeasonChanged;

    public delegate void OnDayChangedHandler(string currentSeason, string prevSeason);
    public event OnDayChangedHandler OnDayChanged;

    public delegate void OnSeasonalItemChangedDelegate(int currentValue, int previousValue);
    public event OnSeasonalItemChangedDelegate OnSeasonalItemChanged;

    public static bool shouldUseSeasonal;
    public static bool isDropEvent, isDaily, isCollectingLetters, isUsingSpecialWindow;
    public static bool isRedeemProgress, isUsingTemporaryDecor;
    public static bool showDecorImmediately, dressUpEmmaImmediately, dressUpCatImmediately;

    public static bool doubleMoneyIAP, doubleGemIAP;

    public bool isSeasonChanged;
    public string currentSeasonalID;
    public string currentSeasonName;
    public List<string> seasonalItemNames;
    public bool seasonalItemStackable;
    public string specialDecor;
    public DateTime startDate, endDate;

    public bool showAnnouncement, showCountdown;
    public bool showPromoAnnouncement, showPromoCountdown;

    public int seasonalNeededProgress, seasonalDecorSelectionIndex, seasonalDecorOptionsSelectionIndex;

    public void Init()
    {
        // The subscription comes before the first run, so every later day change runs the same
        // selection again.
        Singleton<Core>.Instance.timeManager.OnDayChanged += RunInitialSetup;
        // An empty ID means no season matched, and the block that reads show flags tests for this.
        currentSeasonalID = string.Empty;

        RunInitialSetup();
    }

    public void RunInitialSetup()
    {
        bool shouldStart = false;
        bool shouldEnd = true;
        DateTime nextStartDate = DateTime.MaxValue;
        bool nextShowCountdown = false;

        // If the resource is missing, N stays null and no entry is examined. shouldStart stays
        // false and shouldEnd stays true, so the no-season branch runs.
        TextAsset txtText = Resources.Load<TextAsset>("Seasonal/seasonalInfo");
        JSONNode N = null;

        if (txtText != null)
        {
            N = JSONNode.Parse(txtText.text);

            // Entries are tried in file order, and the first one that has started and not ended
            // wins because of the break below.
            foreach (KeyValuePair<string, JSONNode> seasonal in N.Linq)
            {
                DateTime newStartDate, newEnddate;

                try
                {
                    newStartDate = DateTime.Parse(seasonal.Value["startDate"], CultureInfo.CurrentCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
                    // A date without a zone is read as UTC. Today's UTC date is compared with the
                    // parsed start, so an event starting on a date counts as started from midnight
                    // UTC of that day.
                    shouldStart = DateTime.UtcNow.Date.CompareTo(newStartDate) >= 0;
                }
                catch (FormatException)
                {
                    // An unreadable start date drops the entry entirely, so it also cannot become
                    // the next countdown target.
                    shouldStart = false;
                    Debug.Log(string.Format("{0} isn't started yet", seasonal.Key));
                    continue;
                }

                // Of the entries yet to start, the soonest is the one a countdown counts to.
                if (!shouldStart && newStartDate < nextStartDate)
                {
                    nextStartDate = newStartDate;
                    // If the flag is missing or is not "true" or "false", TryParse leaves
                    // nextShowCountdown false.
                    bool.TryParse(seasonal.Value["showCountdown"], out nextShowCountdown);
                }

                try
                {
                    newEnddate = DateTime.Parse(seasonal.Value["endDate"], CultureInfo.CurrentCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
                    // The full current time is compared with midnight after the end date. For an
                    // end date of day D, the season is still running at 23:59 UTC on D and has
                    // ended at 00:00 UTC on D+1.
                    shouldEnd = DateTime.UtcNow >= EndOf(newEnddate);
                }
                catch (FormatException)
                {
                    // An unreadable end date drops the entry even when it has already started.
                    shouldEnd = true;
                    Debug.Log(string.Format("{0} has ended", seasonal.Key));
                    continue;
                }

                if (shouldStart && !shouldEnd)
                {
                    currentSeasonalID = seasonal.Key;
                    startDate = newStartDate;
                    endDate = newEnddate;
                    break;
                }
            }

            if (!string.IsNullOrEmpty(currentSeasonalID))
            {
                // bool.TryParse writes false on failure, so a missing key turns its flag off
                // rather than keeping an older value.
                bool.TryParse(N[currentSeasonalID]["showAnnouncement"], out showAnnouncement);
                bool.TryParse(N[currentSeasonalID]["showCountdown"], out showCountdown);
                bool.TryParse(N[currentSeasonalID]["showPromoAnnouncement"], out showPromoAnnouncement);
                bool.TryParse(N[currentSeasonalID]["showPromoCountdown"], out showPromoCountdown);
                bool.TryParse(N[currentSeasonalID]["showDecorImmediately"], out showDecorImmediately);
                bool.TryParse(N[currentSeasonalID]["dressUpEmmaImmediately"], out dressUpEmmaImmediately);
                bool.TryParse(N[currentSeasonalID]["dressUpCatImmediately"], out dressUpCatImmediately);
            }
        }

        if (Debug.isDebugBuild)
            Debug.Log(string.Format("Now: {0}", DateTime.UtcNow.Date));

        if (Debug.isDebugBuild)
            Debug.Log(string.Format("seasonal start date: {0}, should start: {1}", startDate.ToString(), shouldStart));

        if (Debug.isDebugBuild)
            Debug.Log(string.Format("seasonal end date: {0}, should end: {1}", endDate.ToString(), shouldEnd));

        // The loop breaks on the active entry, so these two values describe it. When nothing
        // matched, they describe the last entry examined, which cannot pass this test.
        if (shouldStart && !shouldEnd)
        {
            shouldUseSeasonal = true;

            Sprite[] sprites;

            // Sprites are added under their own names. A same-named entry is removed first so that
            // Add never meets a key that is already present and the season's art replaces any
            // earlier sprite.
            sprites = Resources.LoadAll<Sprite>("Seasonal/" + Singleton<Core>.Instance.seasonalManager.currentSeasonalID + "/seasonal_window");

            if (sprites != null)
            {
                foreach (Sprite sprite in sprites)
                {
                    if (Singleton<Core>.Instance.windowAtlas.ContainsKey(sprite.name))
                    {
                        Singleton<Core>.Instance.windowAtlas.Remove(sprite.name);
                    }

                    Singleton<Core>.Instance.windowAtlas.Add(sprite.name, sprite);
                }

                // Only the local array's slots are cleared. The atlas keeps its own references to
                // the sprites.
                Array.Clear(sprites, 0, sprites.Length);
            }

            if (N != null)
            {
                currentSeasonName = N[currentSeasonalID]["seasonName"];
                seasonalItemNames = new List<string>();

                // Names are kept in file order. Index i here lines up with index i of the saved
                // seasonalItem counters created below.
                for (int i = 0; i < N[currentSeasonalID]["seasonalItemNames"].AsArray.Count; i++)
                {
                    seasonalItemNames.Add(N[currentSeasonalID]["seasonalItemNames"].AsArray[i]);
                }

                specialDecor = N[currentSeasonalID]["specialDecor"];
                seasonalItemStackable = N[currentSeasonalID]["seasonalItemStackable"].AsBool;

                isDropEvent = N[currentSeasonalID]["isDropEvent"].AsBool;
                isRedeemProgress = N[currentSeasonalID]["isRedeemProgress"].AsBool;
                isUsingSpecialWindow = N[currentSeasonalID]["isUsingSpecialWindow"].AsBool;
                isDaily = N[currentSeasonalID]["isDaily"].AsBool;
                isCollectingLetters = N[currentSeasonalID]["isCollectingLetters"].AsBool;
                isUsingTemporaryDecor = N[currentSeasonalID]["isUsingTemporaryDecor"].AsBool;

                // Both decor indices are read from a nested "seasonalDecorIndex" object.
                seasonalDecorSelectionIndex = N[currentSeasonalID]["seasonalDecorIndex"]["decorSelectionIndex"].AsInt;
                seasonalNeededProgress = N[currentSeasonalID]["neededProgress"].AsInt;

                doubleMoneyIAP = N[currentSeasonalID]["doubleMoneyIAP"].AsBool;
                doubleGemIAP = N[currentSeasonalID]["doubleGemIAP"].AsBool;

                seasonalDecorOptionsSelectionIndex = N[currentSeasonalID]["seasonalDecorIndex"]["decorOptionsSelectionIndex"].AsInt;
            }

        }
        else
        {
            // The name, item names and decor are reset, and the start date and countdown flag are
            // those of the next season. The static flags, end date and other show* flags keep
            // their earlier values.
            shouldUseSeasonal = false;
            currentSeasonName = string.Empty;
            seasonalItemNames = null;
            specialDecor = string.Empty;
            startDate = nextStartDate;
            showCountdown = nextShowCountdown;
        }

        if (Debug.isDebugBuild) Debug.Log("Current Season: " + currentSeasonName);

        // OnDayChanged fires once the season's save data is settled below; handlers get the old
        // saved name as prevSeason.
        string prevSeason = SaveManager.playerData.savedSeasonalName;

        // The comparison uses the season name, not the ID. A move from no season (empty name) to a
        // season, or from a season to none, therefore also counts as a change.
        if (SaveManager.playerData.savedSeasonalName != currentSeasonName)
        {
            isSeasonChanged = true;

            // Handlers run before the save is updated, so during the call the saved name still
            // equals the previous season.
            if (OnSeasonChanged != null)
                OnSeasonChanged(currentSeasonName, SaveManager.playerData.savedSeasonalName);

            SaveManager.playerData.savedSeasonalName = currentSeasonName;

            // There is one zero counter per item name, and none when no season is active.
            SaveManager.playerData.seasonalItem = new List<int>();

            if (seasonalItemNames != null)
            {
                while (SaveManager.playerData.seasonalItem.Count < seasonalItemNames.Count)
                {
                    SaveManager.playerData.seasonalItem.Add(0);
                }
            }

            SaveManager.playerData.seasonalDailyTasksCompleteClaimed.Clear();

            // One claimed flag is stored per calendar day of the season, both ends included. A
            // season that starts on day 1 and ends on day 3 gives a Days value of 2, plus 1, so 3
            // flags.
            for (int i = 0; i < endDate.Subtract(startDate).Days + 1; i++)
            {
                SaveManager.playerData.seasonalDailyTasksCompleteClaimed.Add(false);
            }

            SaveManager.playerData.seasonalItemCount = 0;
            SaveManager.playerData.seasonalDailyTasks = string.Empty;
            SaveManager.playerData.seasonalDailyTasksDate = DateTime.MinValue;
            SaveManager.playerData.isSeasonalDailyTasksCompleteAllClaimed = false;
            SaveManager.playerData.isSeasonalDailyTasksCompleted = false;
            SaveManager.playerData.seasonalConsecutiveDailyTaskFinished = 0;

            SaveManager.SaveGame(true);
        }
        else
        {
            isSeasonChanged = false;

            // For the same season the list is only padded up to the day count. Existing claims are
            // kept and the list is never shortened.
            while (SaveManager.playerData.seasonalDailyTasksCompleteClaimed.Count < endDate.Subtract(startDate).Days + 1)
            {
                SaveManager.playerData.seasonalDailyTasksCompleteClaimed.Add(false);
            }
        }

        // This event fires on every run, whether or not the season changed.
        if (OnDayChanged != null)
            OnDayChanged(currentSeasonName, prevSeason);
    }

    /// <summary>
    /// The running total goes up by data.amount; the event gets the new total and the one before.
    /// </summary>
    public void AddSeasonalItem(RegularData data)
    {
        // The popup shows the amount with a plus sign, its icon and thousands separators, at the
        // screen origin.
        Singleton<Core>.Instance.tooltipManager.ShowGotSomethingText(Utilities.GetIcon(data.texture) + "+" + Utilities.AddCommas(data.amount), Vector2.zero, Color.green, 24);

        SaveManager.playerData.seasonalItemCount += data.amount;

        SaveManager.SaveGame(true);

        if (OnSeasonalItemChanged != null)
            OnSeasonalItemChanged(SaveManager.playerData.seasonalItemCount, SaveManager.playerData.seasonalItemCount - data.amount);
    }

    /// <summary>A season runs through its end date: it ends at the next midnight (UTC).</summary>
    public static DateTime EndOf(DateTime endDate)
    {
        return endDate.Date.AddDays(1);
    }

    /// <summary>
    /// This reads the same static flag that RunInitialSetup and ForceEnableEvent set.
    /// </summary>
    public static bool HasEvent
    {
        get { return shouldUseSeasonal; }
    }

    /// <summary>
    /// This mirrors AddSeasonalItem. The count is lowered and saved, and the event gets the new
    /// total and the total before the subtraction. HasSeasonalItem answers whether a given amount
    /// is held.
    /// </summary>
    public void SubtractSeasonalItem(RegularData data)
    {
        Singleton<Core>.Instance.tooltipManager.ShowGotSomethingText(Utilities.GetIcon(data.texture) + "-" + Utilities.AddCommas(data.amount), Vector2.zero, Color.red, 24);

        SaveManager.playerData.seasonalItemCount -= data.amount;

        SaveManager.SaveGame(true);

        if (OnSeasonalItemChanged != null)
            OnSeasonalItemChanged(SaveManager.playerData.seasonalItemCount, SaveManager.playerData.seasonalItemCount + data.amount);
    }

    public bool HasSeasonalItem(int amount)
    {
        return SaveManager.playerData.seasonalItemCount >= amount;
    }

    /// <summary>
    /// Each window opens at most once per flag, because the flag is cleared after showing. Only
    /// RunInitialSetup sets the flags again. Before the start date the season countdown is the only
    /// season window considered; from the start date on, the announcement is shown only while an
    /// event is active.
    /// </summary>
    public void CheckForAnnouncement()
    {
        if (DateTime.UtcNow.Date.CompareTo(startDate) < 0)
        {
            if (showCountdown)
            {
                Singleton<Core>.Instance.windowManager.ShowWindow("Home/WEventCountdown");
                showCountdown = false;
            }
        }
        else if (HasEvent)
        {
            if (showAnnouncement)
            {
                Singleton<Core>.Instance.windowManager.ShowWindow("Home/WEventAnnouncement");
                showAnnouncement = false;
            }
        }

        // The promo bounds are parsed again from WShop's strings on each call, using the current
        // culture, and then converted to UTC.
        WShop.promoStartDate = DateTime.Parse(WShop.promoStartDateString).ToUniversalTime();
        WShop.promoEndDate = DateTime.Parse(WShop.promoEndDateString).ToUniversalTime();

        // Both promo bounds are inclusive. After the end time neither promo window is shown.
        if (DateTime.UtcNow >= WShop.promoStartDate && DateTime.UtcNow <= WShop.promoEndDate)
        {
            if (showPromoAnnouncement)
            {
                Singleton<Core>.Instance.windowManager.ShowWindow("Home/WPromoAnnouncement");
                showPromoAnnouncement = false;
            }
        }
        else if (DateTime.UtcNow.CompareTo(WShop.promoStartDate) < 0 && showPromoCountdown)
        {
            Singleton<Core>.Instance.windowManager.ShowWindow("Home/WPromoCountdown");
            showPromoCountdown = false;
        }
    }

    /// <summary>
    /// This turns the event flag on without reading the season file or setting other fields.
    /// startDate becomes the local current time, so the countdown branch of CheckForAnnouncement no
    /// longer applies today.
    /// </summary>
    public void ForceEnableEvent()
    {
        if (!shouldUseSeasonal)
        {
            shouldUseSeasonal = true;
            startDate = DateTime.Now;
        }
    }
}
