using System;

/// <summary>
/// The home's decor: tells who counts them (quest tasks) what the player does with it.
/// </summary>
public class DecorManager
{
    public event Action ObserverUsed;
    public event Action AchievementViewed;
    public event Action Zoomed;
    public event Action DecorSetOwned;
    /// <summary>A decor of this category was bought.</summary>
    public event Action<int> DecorBought;
    /// <summary>The decor of this category was changed.</summary>
    public event Action<int> DecorChanged;

    /// <summary>The category (DecorID) named, in any case; -1 for none.</summary>
    public static int GetDecorCategoryIdxFromName(string name)
    {
        DecorID id;
        return Enum.TryParse(name, true, out id) ? (int)id : -1;
    }

    public void TriggerObserverUsed() { if (ObserverUsed != null) ObserverUsed(); }
    public void TriggerAchievementViewed() { if (AchievementViewed != null) AchievementViewed(); }
    public void TriggerZoomed() { if (Zoomed != null) Zoomed(); }
    public void TriggerDecorSetOwned() { if (DecorSetOwned != null) DecorSetOwned(); }
    public void TriggerDecorBought(int category) { if (DecorBought != null) DecorBought(category); }
    public void TriggerDecorChanged(int category) { if (DecorChanged != null) DecorChanged(category); }
}
