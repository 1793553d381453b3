/*
 * Static helpers and extension methods: number and text formatting, enum and bit helpers, UI and
 * tween effects, weighted random picks, shop requirement checks, and rewards and costs.
 * ParseRegular and GetRegular read text such as "100 money" into RegularData. AddRegular,
 * SubtractRegular, HasRegular and GetRegularOwned then route each entry by its type to the
 * managers on the Core singleton. GetStorageType sends anything kept in the storage to the storage
 * manager. Many helpers read game state through Singleton<Core>.Instance, so the core must exist
 * when they are called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Google2u;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Helpers shared by the whole game: text, rewards, enums, UI and collections.
/// </summary>
public static class Utilities
{
    /// <summary>The inline icon of a value or item, as a TextMeshPro sprite tag.</summary>
    public static string GetIcon(string key)
    {
        // Example: "gem" gives <sprite name="gem">. TextMeshPro looks the name up in its sprite
        // assets when the text is drawn.
        return "<sprite name=\"" + key + "\">";
    }

    public static string AddCommas(double value)
    {
        // Drops the fraction before formatting: 1234.9 gives "1,234" and -1.5 gives "-2". The
        // invariant culture keeps commas on every device locale.
        return System.Math.Floor(value).ToString("#,0", CultureInfo.InvariantCulture);
    }

    public static string AddCommas(long value)
    {
        // Example: 1234567 gives "1,234,567".
        return value.ToString("#,0", CultureInfo.InvariantCulture);
    }

    /// <summary>"Rory's Sandwich", "GoldenPen" or "Golden_Pen" → "rorys_sandwich", "golden_pen" (icon keys).</summary>
    public static string TitleCaseToSnakeCase(string text)
    {
        // Trace: "Rory's Sandwich" loses its apostrophe and becomes "Rorys Sandwich". "GoldenPen"
        // gets an underscore at its lower-to-upper boundary and becomes "Golden_Pen".
        text = Regex.Replace(text.Replace("'", string.Empty), "([a-z0-9])([A-Z])", "$1_$2");
        // Runs of spaces and underscores become one underscore, then everything is lower-cased:
        // "Rorys_Sandwich" gives "rorys_sandwich".
        return Regex.Replace(text, "[ _]+", "_").ToLowerInvariant();
    }

    /// <summary>The character named ("Ryan", "mayor"); throws for an unknown name.</summary>
    public static CHAR GetCharacterIDbyName(string name)
    {
        // The name loses its spaces and apostrophes and is matched to CHAR ignoring case, so
        // "mayor" matches the same entry as "Mayor".
        return name.RemoveSpacesAndAposthropes().ParseEnum<CHAR>();
    }

    public static string RemoveSpacesAndAposthropes(this string text)
    {
        return text.Replace(" ", string.Empty).Replace("'", string.Empty);
    }

    public static T ParseEnum<T>(this string value)
    {
        // The match ignores case. Enum.Parse throws ArgumentException for a name that is not in
        // the enum, and it also accepts numeric strings.
        return (T)Enum.Parse(typeof(T), value, true);
    }

    public static int GetEnumEntries<T>()
    {
        // Counts declared names, so two names that share one value count twice.
        return Enum.GetNames(typeof(T)).Length;
    }

    public static bool TestBinaryIntValue(int value, int bit)
    {
        // bit is a 0-based position. Example: value 10 (binary 1010) with bit 3 gives 8 & 10 = 8,
        // so true. C# uses only the low five bits of the shift count, so bit 32 acts like bit 0.
        return (value & (1 << bit)) != 0;
    }

    public static int SetBinaryIntValue(int value, int bit)
    {
        // Example: value 2 with bit 0 gives 3. Setting a bit that is already set returns the value
        // unchanged.
        return value | (1 << bit);
    }

    public static List<T> DeepCopy<T>(this List<T> list)
    {
        // Copies the list but not its elements, so reference-type entries are shared with the
        // source list.
        return new List<T>(list);
    }

    /// <summary>How long before now a time was: "2d ago", "3h ago", "5m ago", or "just now".</summary>
    public static string TimeFrom(DateTime now, DateTime time)
    {
        // A time later than now gives a negative span; every check below fails for it, so it reads
        // "just now".
        TimeSpan ago = now - time;
        // Counts are truncated: 1.9 days gives "1d ago", and 47 hours also gives "1d ago".
        if (ago.TotalDays >= 1) return (int)ago.TotalDays + "d ago";
        if (ago.TotalHours >= 1) return (int)ago.TotalHours + "h ago";
        if (ago.TotalMinutes >= 1) return (int)ago.TotalMinutes + "m ago";
        return "just now";
    }

    public static int BitCount(int value)
    {
        int count = 0;
        // Each step clears the lowest set bit. Example: 12 (1100) becomes 8 (1000), then 0, so the
        // count is 2. A negative value counts its two's-complement bits.
        for (; value != 0; value &= value - 1) count++;
        return count;
    }

    /// <summary>Scales an image (at its native size) down or up to fit inside width x height, keeping its shape.</summary>
    public static void FitImageIntoRect(Image image, float width, float height)
    {
        RectTransform rect = image.rectTransform;
        // Returns early for an empty or negative size, which would otherwise divide by zero or
        // flip the image.
        if (rect == null || rect.sizeDelta.x <= 0 || rect.sizeDelta.y <= 0) return;
        // The smaller ratio wins so both sides fit. Example: 200x100 fitted into 100x100 gives
        // min(0.5, 1) = 0.5, so the size becomes 100x50.
        rect.sizeDelta *= Mathf.Min(width / rect.sizeDelta.x, height / rect.sizeDelta.y);
    }

    /// <summary>
    /// Reads rewards and costs: "100 money", "2 gem", "5 lumber", "1 rory's sandwich", "1 golden thread", "1 silver chest",
    /// "1 cat_item bow 1 0" (a cat outfit's piece: category, option, piece), "1 fern" (a decor's blueprint) (amount first),
    /// "gem +5", "double money +1440" (minutes), "7 daily platinum chest +2" (a day, for 7 days) (NormalWithAmountPlus)
    /// or a bare name (Normal, one of it).
    /// </summary>
    public static List<RegularData> ParseRegular(string text, ParseRegularFormat format = ParseRegularFormat.Normal)
    {
        // Normal keeps the whole trimmed text as the name, with amount 1.
        text = text.Trim();
        string name = text;
        int amount = 1;
        if (format == ParseRegularFormat.NormalWithAmountPlus)
        {
            // Uses the last '+', so "7 daily platinum chest +2" gives amount 2 and name "7 daily
            // platinum chest".
            int plus = text.LastIndexOf('+');
            amount = int.Parse(text.Substring(plus + 1), CultureInfo.InvariantCulture);
            name = text.Substring(0, plus).Trim();
        }
        else if (format != ParseRegularFormat.Normal)
        {
            // Every format other than Normal and NormalWithAmountPlus reads the amount before the
            // first space. Example: "1 rory's sandwich" gives 1 and "rory's sandwich".
            int space = text.IndexOf(' ');
            amount = int.Parse(text.Substring(0, space), CultureInfo.InvariantCulture);
            name = text.Substring(space + 1).Trim();
        }
        // One text always gives exactly one entry, even when the name is unknown.
        return new List<RegularData> { GetRegular(name, amount) };
    }

    /// <summary>Reads a list of rewards or costs, each as the one-text form reads it.</summary>
    public static List<RegularData> ParseRegular(List<string> texts, ParseRegularFormat format = ParseRegularFormat.Normal)
    {
        // Results stay in the order of the input texts.
        return texts.SelectMany(text => ParseRegular(text, format)).ToList();
    }

    static RegularData GetRegular(string name, int amount)
    {
        // "seasonal item <name>": the running season's item, counted by the seasonal manager.
        if (name.StartsWith("seasonal item ", StringComparison.OrdinalIgnoreCase))
        {
            // 14 is the length of "seasonal item ". A name that is not in the season's list, or a
            // missing list, gives idx 0.
            string seasonal = name.Substring(14).Trim();
            List<string> names = Singleton<Core>.Instance.seasonalManager.seasonalItemNames;
            return new RegularData { type = RegularType.SeasonalItem, name = seasonal, amount = amount, texture = TitleCaseToSnakeCase(seasonal), idx = names == null ? 0 : Math.Max(0, names.IndexOf(seasonal)) };
        }
        // "N daily platinum chest": amount platinum chests a day for N days, given by the chest manager.
        Match daily = Regex.Match(name, @"^(\d+) daily platinum chest$", RegexOptions.IgnoreCase);
        if (daily.Success)
        {
            // idx holds the day count from the name and amount holds the chests per day. Example:
            // "7 daily platinum chest +2" gives idx 7 and amount 2.
            return new RegularData { type = RegularType.DailyPlatinumChest, name = "Daily Platinum Chest", amount = amount, texture = "platinum_chest", idx = int.Parse(daily.Groups[1].Value) };
        }
        // Accepts an optional "_N" suffix, as in "silver chest_2", but does not use it. The name
        // and texture are rebuilt from the enum, so "silver chest" gives texture "silver_chest".
        Match chest = Regex.Match(name, @"^(\w+) chest(_\d+)?$", RegexOptions.IgnoreCase);
        ChestID chestID;
        if (chest.Success && Enum.TryParse(chest.Groups[1].Value, true, out chestID))
        {
            return new RegularData { type = RegularType.Chest, name = chestID + " Chest", amount = amount, texture = chestID.ToString().ToLowerInvariant() + "_chest", idx = (int)chestID };
        }
        // "cat_item <outfit type> <option> <piece>": a piece of a cat outfit, kept in the storage by the outfit's name.
        Match piece = Regex.Match(name, @"^cat_item (\S+) (\d+) \d+$", RegexOptions.IgnoreCase);
        // Example: "cat_item bow 1 0" looks for the row whose type is "bow" and whose option index
        // is 1; the last number is not used. With no matching row, the text falls through to the
        // name lookups below.
        CatOutfitRow outfit = piece.Success ? CatOutfit.Instance.Rows.FirstOrDefault(r => r._Type.ToLowerInvariant() == piece.Groups[1].Value.ToLowerInvariant() && r._OptionsIdx.ToString() == piece.Groups[2].Value) : null;
        if (outfit != null)
        {
            return new RegularData { type = RegularType.PetItem, name = outfit._Name, amount = amount, texture = TitleCaseToSnakeCase(outfit._Name) };
        }
        // The lookups below compare names with spaces and apostrophes removed and in lower case:
        // "Rory's Sandwich" becomes "roryssandwich".
        string key = name.RemoveSpacesAndAposthropes().ToLowerInvariant();
        // The fixed value names are checked before any enum or table, so they win over any other
        // entry with the same key.
        switch (key)
        {
            case "money": case "coin": case "coins": return new RegularData { type = RegularType.Money, name = "Money", amount = amount, texture = "money" };
            case "gem": case "gems": return new RegularData { type = RegularType.Gem, name = "Gem", amount = amount, texture = "gem" };
            case "energy": return new RegularData { type = RegularType.Energy, name = "Energy", amount = amount, texture = "energy" };
            case "maxenergy": return new RegularData { type = RegularType.MaxEnergy, name = "Max Energy", amount = amount, texture = "energy" };
            case "exp": case "experience": return new RegularData { type = RegularType.Experience, name = "Exp", amount = amount, texture = "exp" };
            case "ticket": case "tickets": return new RegularData { type = RegularType.Ticket, name = "Ticket", amount = amount, texture = "ticket" };
            case "socialenergy": return new RegularData { type = RegularType.SocialEnergy, name = "Social Energy", amount = amount, texture = "social_energy" };
            case "maxsocialenergy": return new RegularData { type = RegularType.MaxSocialEnergy, name = "Max Social Energy", amount = amount, texture = "social_energy" };
            case "influence": return new RegularData { type = RegularType.Influence, name = "Influence", amount = amount, texture = "influence" };
        }
        CustomBoosterID booster;
        if (Enum.TryParse(key, true, out booster))
        {
            // idx stores the booster's enum value, which AddRegular turns back into a cooldown.
            return new RegularData { type = RegularType.CustomBooster, name = AddSpacesToSentence(booster.ToString()), amount = amount, texture = TitleCaseToSnakeCase(booster.ToString()), idx = (int)booster };
        }
        // Only rows of type "crate" in the booster data count here.
        BoosterDataRow crate = BoosterData.Instance.Rows.FirstOrDefault(r => r._Type == "crate" && r._Name.RemoveSpacesAndAposthropes().ToLowerInvariant() == key);
        if (crate != null)
        {
            return new RegularData { type = RegularType.Crate, name = crate._Name, amount = amount, texture = TitleCaseToSnakeCase(crate._Name), idx = crate._Idx };
        }
        // idx is the row index, which AddRegular uses to find the blueprint's category and option.
        int decor = DecorData.Instance.Rows.FindIndex(r => r._Name.RemoveSpacesAndAposthropes().ToLowerInvariant() == key);
        if (decor >= 0)
        {
            return new RegularData { type = RegularType.DecorItem, name = DecorData.Instance.Rows[decor]._Name, amount = amount, texture = TitleCaseToSnakeCase(DecorData.Instance.Rows[decor]._Name), idx = decor };
        }
        MaterialType material;
        // AllCombined is excluded, so that name falls through to the later lookups.
        if (Enum.TryParse(key, true, out material) && material != MaterialType.AllCombined)
        {
            return new RegularData { type = RegularType.Material, name = material.ToString(), amount = amount, texture = material.ToString().ToLowerInvariant() };
        }
        AmuletID amulet;
        if (Enum.TryParse(key, true, out amulet))
        {
            // The shown name and texture come from the amulets manager, not from the enum name.
            string amuletName = Singleton<Core>.Instance.amuletsManager.GetName(amulet);
            return new RegularData { type = RegularType.Amulet, name = amuletName, amount = amount, texture = TitleCaseToSnakeCase(amuletName), idx = (int)amulet };
        }
        ItemCollectionDataRow collection = ItemCollectionData.Instance.Rows.FirstOrDefault(r => r._Name.RemoveSpacesAndAposthropes().ToLowerInvariant() == key);
        if (collection != null)
        {
            return new RegularData { type = RegularType.ItemCollection, name = collection._Name, amount = amount, texture = TitleCaseToSnakeCase(collection._Name) };
        }
        // Items keep the spelling of the item-collection lists, which storage and crafting compare with.
        string item = ItemCollectionData.Instance.Rows.SelectMany(r => r._Items.Concat(r._ExtraItems)).FirstOrDefault(n => n.RemoveSpacesAndAposthropes().ToLowerInvariant() == key);
        ItemID itemID;
        if (item != null || Enum.TryParse(key, true, out itemID))
        {
            // With only an ItemID match, the name is the title-cased text: "golden thread" gives
            // "Golden Thread" and texture "golden_thread".
            item = item ?? name.ToTitleCase();
            return new RegularData { type = RegularType.Item, name = item, amount = amount, texture = TitleCaseToSnakeCase(item) };
        }
        Debug.LogError("ParseRegular: unknown reward or cost \"" + name + "\"");
        // Unknown names still give an entry, with type None. AddRegular and SubtractRegular will
        // log that they cannot handle it.
        return new RegularData { type = RegularType.None, name = name, amount = amount };
    }

    /// <summary>The storage kind that keeps a regular, or null for values kept outside the storage.</summary>
    static StorageItemType? GetStorageType(RegularData data)
    {
        switch (data.type)
        {
            case RegularType.Material: return StorageItemType.Material;
            case RegularType.Item: return StorageItemType.WishlistItem;
            case RegularType.ItemCollection: return StorageItemType.ItemCollection;
            case RegularType.EventItem: return StorageItemType.EventItem;
            case RegularType.PetItem: return StorageItemType.PetItem;
            case RegularType.Crate: return StorageItemType.EventItem;
            // Which storage kind holds an amulet is decided by the storage manager for each
            // amulet.
            case RegularType.Amulet: return Singleton<Core>.Instance.storageManager.GetStorageType((AmuletID)data.idx);
            default: return null;
        }
    }

    /// <summary>Grants each regular through the manager that keeps it.</summary>
    public static void AddRegular(this List<RegularData> regulars, bool showEffect = false)
    {
        Core core = Singleton<Core>.Instance;
        foreach (RegularData data in regulars)
        {
            // Each value type goes to its own manager. Every other type goes to the storage, or is
            // logged when it has no storage kind.
            switch (data.type)
            {
                case RegularType.Money: core.coinsManager.Add(data.amount, showEffect); break;
                case RegularType.Gem: core.gemsManager.Add(data.amount, showEffect); break;
                case RegularType.Energy: core.energyManager.Add(data.amount, showEffect); break;
                // The max-value increases take no showEffect.
                case RegularType.MaxEnergy: core.energyManager.IncreaseMaxValue(data.amount); break;
                case RegularType.MaxSocialEnergy: core.socialEnergyManager.IncreaseMaxValue(data.amount); break;
                case RegularType.Experience: core.expManager.Add(data.amount, showEffect); break;
                case RegularType.Ticket: core.ticketManager.Add(data.amount, showEffect); break;
                case RegularType.Amulet: core.storageManager.AddItem((AmuletID)data.idx, data.amount, showEffect); break;
                case RegularType.SeasonalItem: core.seasonalManager.AddSeasonalItem(data); break;
                case RegularType.SocialEnergy: core.socialEnergyManager.Add(data.amount, showEffect); break;
                case RegularType.Influence: core.influenceManager.Add(data.amount, showEffect); break;
                // Grants amount chests of the kind stored in idx.
                case RegularType.Chest: core.chestManager.Add(new ChestData { id = (ChestID)data.idx }, data.amount, showEffect); break;
                // Passes the chests per day (amount) and the number of days (idx).
                case RegularType.DailyPlatinumChest: core.chestManager.AddDaily(ChestID.Platinum, data.amount, data.idx); break;
                // The booster's name must also be a CooldownID name, or ParseEnum throws. amount
                // becomes the cooldown length.
                case RegularType.CustomBooster: core.cooldownManager.StartCooldown(((CustomBoosterID)data.idx).ToString().ParseEnum<CooldownID>(), data.amount); break;
                // Unlocks the blueprint of the decor row in idx; amount is not used.
                case RegularType.DecorItem: core.decorManager.AddBlueprint(DecorData.Instance.Rows[data.idx]._CategoryIdx, DecorData.Instance.Rows[data.idx]._OptionsIdx); break;
                default:
                    StorageItemType? storageType = GetStorageType(data);
                    // Storage entries are keyed by name, with idx passed along.
                    if (storageType != null) core.storageManager.AddItem(storageType.Value, data.name, data.amount, data.idx);
                    else Debug.LogError("AddRegular: cannot grant " + data.type + " " + data.name);
                    break;
            }
        }
    }

    /// <summary>Takes each regular away from the manager that keeps it.</summary>
    public static void SubtractRegular(List<RegularData> regulars)
    {
        Core core = Singleton<Core>.Instance;
        foreach (RegularData data in regulars)
        {
            // Only money, gems, energy and tickets are taken directly. Types without a storage
            // kind, such as experience or chests, are logged and nothing is taken.
            switch (data.type)
            {
                case RegularType.Money: core.coinsManager.Subtract(data.amount); break;
                case RegularType.Gem: core.gemsManager.Subtract(data.amount); break;
                case RegularType.Energy: core.energyManager.Subtract(data.amount); break;
                case RegularType.Ticket: core.ticketManager.Subtract(data.amount); break;
                default:
                    StorageItemType? storageType = GetStorageType(data);
                    if (storageType != null) core.storageManager.RemoveItem(storageType.Value, data.name, data.amount);
                    else Debug.LogError("SubtractRegular: cannot take " + data.type + " " + data.name);
                    break;
            }
        }
    }

    /// <summary>Pays a price in gems ("gem") or coins; when short, says so (gems by themselves; for coins offerShop offers the coin shop) and returns false.</summary>
    public static bool TryPay(string priceType, int price, bool offerShop)
    {
        Core core = Singleton<Core>.Instance;
        bool gem = priceType == "gem";
        // Any price type other than "gem" is paid in coins. The cast gives both branches of the
        // conditional one type.
        if ((gem ? (GlobalPanelBase)core.gemsManager : core.coinsManager).TrySubtract(price)) return true;
        // On a failed coin payment this shows the shortfall message.
        if (!gem) core.coinsManager.ShowNotEnoughInfo(offerShop);
        return false;
    }

    /// <summary>Whether the player owns the amount of each regular.</summary>
    public static bool HasRegular(this List<RegularData> regulars)
    {
        // An empty list counts as owned.
        return regulars.All(r => GetRegularOwned(r) >= r.amount);
    }

    /// <summary>How much of a regular the player owns.</summary>
    public static double GetRegularOwned(RegularData data)
    {
        Core core = Singleton<Core>.Instance;
        switch (data.type)
        {
            case RegularType.Money: return core.coinsManager.GetValue();
            case RegularType.Gem: return core.gemsManager.GetValue();
            case RegularType.Energy: return core.energyManager.GetValue();
            case RegularType.Ticket: return core.ticketManager.GetValue();
            // Experience is read from the save data, not from a manager.
            case RegularType.Experience: return SaveManager.playerData.exp;
            default:
                StorageItemType? storageType = GetStorageType(data);
                // Types with no storage kind count as 0, so requiring any positive amount of them
                // fails.
                return storageType != null ? core.storageManager.GetItemCount(storageType.Value, data.name) : 0;
        }
    }

    public static string ToTitleCase(this string text)
    {
        // Follows .NET TextInfo rules: words written all in capitals stay unchanged.
        return CultureInfo.InvariantCulture.TextInfo.ToTitleCase(text);
    }

    /// <summary>One entry picked at random, each as likely as its chance (same index) over the chances' sum.</summary>
    public static T GetRandomElementWithChancesFromList<T>(this List<T> list, List<float> chances)
    {
        // Example: chances {1, 3} sum to 4. A roll of 2.5 is not below 1, so it becomes 1.5, which
        // is below 3, so entry 1 is picked.
        float roll = UnityEngine.Random.Range(0f, chances.Sum());
        for (int i = 0; i < chances.Count; i++)
        {
            if (roll < chances[i]) return list[i];
            roll -= chances[i];
        }
        // Reached when the roll equals the sum, since Unity's float Range can return its upper
        // bound. The last entry is returned. list needs at least as many entries as chances.
        return list[chances.Count - 1];
    }

    /// <summary>"UpsideDown" gives "Upside Down".</summary>
    public static string AddSpacesToSentence(string text)
    {
        // Splits only at lower-to-upper boundaries, so runs of capitals stay together.
        return Regex.Replace(text, "([a-z])([A-Z])", "$1 $2");
    }

    public static _2dxFX_Shiny_Reflect AddShimmerEffect(this GameObject go)
    {
        // Reuses an existing shimmer component so a second call does not add another.
        return go.GetComponent<_2dxFX_Shiny_Reflect>() ?? go.AddComponent<_2dxFX_Shiny_Reflect>();
    }

    public static void RemoveShimmerEffect(GameObject go)
    {
        _2dxFX_Shiny_Reflect shimmer = go.GetComponent<_2dxFX_Shiny_Reflect>();
        // Nothing happens when the object has no shimmer.
        if (shimmer != null) UnityEngine.Object.Destroy(shimmer);
    }

    /// <summary>Moves an object along the Bezier curve of the given points (first to last) in duration seconds.</summary>
    public static IEnumerator EzBezierLerpCor(GameObject go, List<Vector3> points, float duration)
    {
        // Stops early if the object is destroyed during the move.
        for (float time = 0; time < duration && go != null; time += Time.deltaTime)
        {
            // Works on a copy so the caller's points stay unchanged on every frame.
            List<Vector3> p = new List<Vector3>(points);
            for (int n = p.Count - 1; n > 0; n--)
            {
                // Repeated linear blending of neighbouring points (de Casteljau) leaves the curve
                // point at p[0]. With three points at t = 0.5, this gives the midpoint of the two
                // midpoints.
                for (int i = 0; i < n; i++) p[i] = Vector3.Lerp(p[i], p[i + 1], time / duration);
            }
            go.transform.position = p[0];
            yield return null;
        }
        // The loop ends before t reaches 1, so the object is snapped to the last point at the end.
        if (go != null) go.transform.position = points[points.Count - 1];
    }

    /// <summary>Punches a button's scale to draw the eye to it.</summary>
    public static void TweenPunchScaleButton(Transform button)
    {
        // A 10% scale punch lasting half a second.
        DG.Tweening.ShortcutExtensions.DOPunchScale(button, Vector3.one * 0.1f, 0.5f);
    }

    /// <summary>
    /// Whether all shop requirements pass: "level:N" (player level N or more), "limited:key" (stock left of a
    /// limited item) and "not_in_cooldown:CooldownID".
    /// </summary>
    public static bool CheckRequirements(List<string> requirements)
    {
        // An empty list passes.
        return GetNotPassedRequirement(requirements) == null;
    }

    /// <summary>The first requirement that does not pass, or null.</summary>
    public static string GetNotPassedRequirement(List<string> requirements)
    {
        Core core = Singleton<Core>.Instance;
        foreach (string requirement in requirements)
        {
            // Each requirement is "kind:value". Example: "level:5" passes once playerLevel is 5 or
            // more.
            string[] parts = requirement.Split(':');
            bool passed;
            switch (parts[0])
            {
                case "level": passed = SaveManager.playerData.playerLevel >= int.Parse(parts[1], CultureInfo.InvariantCulture); break;
                case "limited": passed = core.limitedItemManager.IsStockAvailable(parts[1]); break;
                case "not_in_cooldown": passed = !core.cooldownManager.IsOnCooldown(parts[1].ParseEnum<CooldownID>(), true); break;
                // An unknown kind is logged and counts as not passed.
                default: Debug.LogError("Unknown requirement " + requirement); passed = false; break;
            }
            // Checks stop at the first failure, so later requirements are not evaluated.
            if (!passed) return requirement;
        }
        return null;
    }

    /// <summary>What the player needs for the requirement that does not pass.</summary>
    public static string GetRequirementNeededDescription(List<string> requirements)
    {
        string requirement = GetNotPassedRequirement(requirements);
        // Returns an empty string when every requirement passes.
        if (requirement == null) return string.Empty;
        string[] parts = requirement.Split(':');
        // The translation key is "requirement_" plus the kind, such as "requirement_level".
        string text = Lean.Localization.LeanLocalization.GetTranslationText("requirement_" + parts[0]);
        // The value fills {0} with spaces added, so "not_in_cooldown:DoubleMoney" gives "Double
        // Money". With no translation, the raw requirement text is returned.
        return text == null ? requirement : text.Replace("{0}", AddSpacesToSentence(parts[1]));
    }
}
