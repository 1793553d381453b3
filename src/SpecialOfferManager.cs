using System;
using System.Linq;
using Google2u;

/// <summary>
/// What starts a special offer: None starts when its button appears, the others when the game meets them.
/// </summary>
public enum SpecialOfferRequirement
{
    None,
    LessEnergy
}

/// <summary>
/// Time-limited special offers (SpecialOfferData): starts each offer once, when its requirement is met, tells the
/// offer buttons, and ends it when its time runs out or when it is bought.
/// </summary>
public class SpecialOfferManager
{
    public event Action<SpecialOfferButtonID, SpecialOfferDataRow> OnSpecialOfferActivated;
    public event Action<SpecialOfferButtonID, SpecialOfferDataRow> OnSpecialOfferBought;

    /// <summary>Shows the button's running offer, or else starts its first offer that needs nothing.</summary>
    public void ActivateAvailableOfferForButtonID(SpecialOfferButtonID id)
    {
        SpecialOfferDataRow row = SpecialOfferData.Instance.Rows.FirstOrDefault(r => r._ButtonID == id && IsRunning(r))
            ?? SpecialOfferData.Instance.Rows.FirstOrDefault(r => r._ButtonID == id && r._Requirement == SpecialOfferRequirement.None && !WasStarted(r));
        if (row != null) Activate(row);
    }

    /// <summary>Starts the first offer (not started before) that waits for this SpecialOfferRequirement.</summary>
    public void ActivateOfferIfMetRequirement(int requirement)
    {
        SpecialOfferDataRow row = SpecialOfferData.Instance.Rows.FirstOrDefault(r => (int)r._Requirement == requirement && !WasStarted(r));
        if (row != null) Activate(row);
    }

    /// <summary>Seconds until the offer ends; below 0 once it has ended or when it never started.</summary>
    public double GetOfferTimeLeft(SpecialOfferDataRow row)
    {
        DateTime end;
        if (row == null || !SaveManager.playerData.specialOfferEndTimes.TryGetValue(row._OfferID, out end)) return -1;
        return (end - Singleton<Core>.Instance.timeManager.serverTime).TotalSeconds;
    }

    public void BoughtOffer(SpecialOfferDataRow row)
    {
        if (!SaveManager.playerData.specialOffersBought.Contains(row._OfferID)) SaveManager.playerData.specialOffersBought.Add(row._OfferID);
        SaveManager.SaveGame();
        if (OnSpecialOfferBought != null) OnSpecialOfferBought(row._ButtonID, row);
    }

    void Activate(SpecialOfferDataRow row)
    {
        if (!WasStarted(row))
        {
            SaveManager.playerData.specialOfferEndTimes[row._OfferID] = Singleton<Core>.Instance.timeManager.serverTime.AddHours(row._Duration);
            SaveManager.SaveGame();
        }
        if (OnSpecialOfferActivated != null) OnSpecialOfferActivated(row._ButtonID, row);
    }

    static bool WasStarted(SpecialOfferDataRow row)
    {
        return SaveManager.playerData.specialOfferEndTimes.ContainsKey(row._OfferID);
    }

    bool IsRunning(SpecialOfferDataRow row)
    {
        return WasStarted(row) && !SaveManager.playerData.specialOffersBought.Contains(row._OfferID) && GetOfferTimeLeft(row) >= 0;
    }
}
