using System.Collections.Generic;
using Google2u;

// The seasonal issue brings in SeasonalManager.cs and SeasonalDailyTaskManager.cs and deletes this file: until then
// these two classes hold only what the shop, the store and the purchase limits read (no season runs, no daily tasks).

/// <summary>
/// The running seasonal event (none until the seasonal issue's SeasonalManager comes in).
/// </summary>
public class SeasonalManager
{
    public delegate void OnSeasonChangedHandler(string currentSeason, string prevSeason);
    public event OnSeasonChangedHandler OnSeasonChanged;

    public static bool shouldUseSeasonal;
    public static bool isUsingSpecialWindow;
    public static bool doubleMoneyIAP, doubleGemIAP;

    public bool isSeasonChanged;
    public string currentSeasonalID;

    public static bool HasEvent
    {
        get { return shouldUseSeasonal; }
    }
}

/// <summary>
/// The seasonal daily tasks and their promo bundle (inactive until the seasonal issue's SeasonalDailyTaskManager comes in).
/// </summary>
public class SeasonalDailyTaskManager
{
    public bool isActive;
    public List<KeyValuePair<string, int>> limitedRedeems = new List<KeyValuePair<string, int>>();

    public IAPDataRow promoIAP = new IAPDataRow(string.Empty, "expert_ticket_pack", "Consumable", "Expert Ticket Pack", "Expert Ticket +3", "7.99", "0.00", "limited:AnniversaryPack", string.Empty, "event", string.Empty);

    public void OnPromoIAPBought()
    {
    }
}
