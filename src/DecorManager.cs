using System;
using System.Collections.Generic;
using System.Linq;
using Google2u;

/// <summary>
/// The home's decor: the option in use of each category (DecorID; option 0 is the home's original decor), the decors
/// owned, and the blueprints bought with money that are built with materials. Tells who counts them (quest tasks)
/// what the player does with it.
/// </summary>
public class DecorManager
{
    public event Action ObserverUsed;
    public event Action AchievementViewed;
    public event Action DecorSetOwned;
    /// <summary>A decor of this category was bought.</summary>
    public event Action<int> DecorBought;
    /// <summary>The decor of this category was changed.</summary>
    public event Action<int> DecorChanged;
    /// <summary>A blueprint was bought or built.</summary>
    public event Action DecorBlueprintChanged;

    /// <summary>The category (DecorID) named, in any case; -1 for none.</summary>
    public static int GetDecorCategoryIdxFromName(string name)
    {
        DecorID id;
        return Enum.TryParse(name, true, out id) ? (int)id : -1;
    }

    public void TriggerObserverUsed() { if (ObserverUsed != null) ObserverUsed(); }
    public void TriggerAchievementViewed() { if (AchievementViewed != null) AchievementViewed(); }
    public void TriggerDecorSetOwned() { if (DecorSetOwned != null) DecorSetOwned(); }
    public void TriggerDecorBought(int category) { if (DecorBought != null) DecorBought(category); }
    public void TriggerDecorChanged(int category) { if (DecorChanged != null) DecorChanged(category); }

    /// <summary>The option in use of every category as a comma list, as visitors read it (user data "decorItemLevel").</summary>
    public string GetVariants()
    {
        return string.Join(",", SaveManager.playerData.decorItemLevel);
    }

    public static DecorDataRow GetRow(int category, int option)
    {
        return DecorData.Instance.Rows.FirstOrDefault(r => r._CategoryIdx == category && r._OptionsIdx == option);
    }

    public string GetDecorName(int category, int option)
    {
        DecorDataRow row = GetRow(category, option);
        return row != null ? row._Name : string.Empty;
    }

    public bool IsOwned(int category, int option)
    {
        List<int> bought = SaveManager.playerData.decorItemBought;
        return option == 0 || (category < bought.Count && Utilities.TestBinaryIntValue(bought[category], option));
    }

    public bool IsPending(int category, int option)
    {
        return SaveManager.playerData.decorBlueprints.Any(p => p.first == category && p.second == option);
    }

    /// <summary>The blueprints bought and not built yet, oldest first.</summary>
    public List<PairInt> GetPendingBlueprints()
    {
        return SaveManager.playerData.decorBlueprints;
    }

    List<RegularData> GetMaterials(int category, int option)
    {
        return Utilities.ParseRegular(GetRow(category, option)._Materials, ParseRegularFormat.NormalWithAmount);
    }

    public bool HasEnoughMaterialsFor(int category, int option)
    {
        return GetMaterials(category, option).HasRegular();
    }

    /// <summary>Puts an owned decor in use; visitors see it once it is on the server.</summary>
    public void Use(int category, int option)
    {
        SaveManager.playerData.decorItemLevel[category] = option;
        SaveManager.SaveGame();
        if (PlayfabManager.IsLoggedIn)
        {
            Singleton<Core>.Instance.playfabManager.UpdateDecorData(GetVariants());
        }
        TriggerDecorChanged(category);
    }

    /// <summary>Buys a decor's blueprint with money; false when it is owned or pending already, or the money is short.</summary>
    public bool BuyBlueprint(int category, int option)
    {
        if (IsOwned(category, option) || IsPending(category, option) || !Singleton<Core>.Instance.coinsManager.TrySubtract(GetRow(category, option)._Price))
        {
            return false;
        }
        AddBlueprint(category, option);
        return true;
    }

    /// <summary>Gives a decor's blueprint, to be built with its materials; nothing when it is owned or pending already.</summary>
    public void AddBlueprint(int category, int option)
    {
        if (IsOwned(category, option) || IsPending(category, option))
        {
            return;
        }
        SaveManager.playerData.decorBlueprints.Add(new PairInt(category, option));
        SaveManager.SaveGame();
        if (DecorBlueprintChanged != null) DecorBlueprintChanged();
    }

    /// <summary>Builds a pending blueprint with its materials: the decor is owned and in use. False when materials are short.</summary>
    public bool Build(int category, int option)
    {
        if (!IsPending(category, option) || !HasEnoughMaterialsFor(category, option))
        {
            return false;
        }
        Utilities.SubtractRegular(GetMaterials(category, option));
        List<int> bought = SaveManager.playerData.decorItemBought;
        while (bought.Count <= category)
        {
            bought.Add(0);
        }
        bought[category] = Utilities.SetBinaryIntValue(bought[category], option);
        SaveManager.playerData.decorBlueprints.RemoveAll(p => p.first == category && p.second == option);
        TriggerDecorBought(category);
        if (DecorData.Instance.Rows.Where(r => r._CategoryIdx == category).All(r => IsOwned(category, r._OptionsIdx)))
        {
            TriggerDecorSetOwned();
        }
        Use(category, option);
        if (DecorBlueprintChanged != null) DecorBlueprintChanged();
        return true;
    }
}
