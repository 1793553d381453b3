using System;
using System.Linq;
using Google2u;
using UnityEngine;

/// <summary>
/// The player's storage: one saved stack per kind and name (shown in slots of up to STACK_SIZE), a capacity in
/// slots that the player buys up to MAX_CAPACITY, and the events that tell who shows or counts its contents.
/// </summary>
public class StorageManager
{
    public const int STACK_SIZE = 99;
    public const int START_CAPACITY = 50;
    public const int MAX_CAPACITY = 500;
    public const int EXPAND_STEP = 10;
    public const int SELL_PRICE = 10;

    public delegate void StorageItemCountChangedHandler(object sender, StorageItemType type, string name, int count, int result);
    public delegate void StorageExpandedHandler(object sender, int newCapacity);
    public event StorageItemCountChangedHandler StorageItemCountChanged;
    public event StorageExpandedHandler StorageExpanded;
    public event Action StorageOpened;

    StorageItem Find(StorageItemType type, string name)
    {
        return SaveManager.playerData.storageItems.FirstOrDefault(item => item.type == type && item.name == name);
    }

    /// <summary>Amulets are kept as hints, event items or boosters, as their shop type says.</summary>
    public StorageItemType GetStorageType(AmuletID id)
    {
        switch (BoosterData.Instance.GetRow(id.ToString())._Type)
        {
            case "helper": return StorageItemType.Hint;
            case "event": return StorageItemType.EventItem;
            default: return StorageItemType.Booster;
        }
    }

    public void AddItem(StorageItemType type, string name, int count, int idx = 0)
    {
        if (count == 0) return;
        StorageItem item = Find(type, name);
        if (item == null)
        {
            item = new StorageItem { type = type, name = name, idx = idx };
            SaveManager.playerData.storageItems.Add(item);
        }
        item.count += count;
        if (item.count <= 0) SaveManager.playerData.storageItems.Remove(item);
        SaveManager.SaveGame();
        if (StorageItemCountChanged != null) StorageItemCountChanged(this, type, name, count, Math.Max(item.count, 0));
    }

    public void AddItem(AmuletID id, int count, bool animate = false)
    {
        AddItem(GetStorageType(id), Singleton<Core>.Instance.amuletsManager.GetName(id), count, (int)id);
    }

    public void AddItem(MaterialType type, int count)
    {
        AddItem(StorageItemType.Material, type.ToString(), count);
    }

    /// <summary>Takes up to count away (never below none).</summary>
    public void RemoveItem(StorageItemType type, string name, int count)
    {
        AddItem(type, name, -Math.Min(count, GetItemCount(type, name)));
    }

    public int GetItemCount(StorageItemType type, string name)
    {
        StorageItem item = Find(type, name);
        return item != null ? item.count : 0;
    }

    public int GetItemCount(AmuletID id)
    {
        return GetItemCount(GetStorageType(id), Singleton<Core>.Instance.amuletsManager.GetName(id));
    }

    public int GetItemCount(MaterialType type)
    {
        return GetItemCount(StorageItemType.Material, type.ToString());
    }

    /// <summary>Slots the items take: each stack fills one slot per STACK_SIZE items.</summary>
    public int SlotsUsed()
    {
        return SaveManager.playerData.storageItems.Sum(item => (item.count + STACK_SIZE - 1) / STACK_SIZE);
    }

    public int GetCapacity()
    {
        return SaveManager.playerData.storageCapacity;
    }

    public bool IsStorageMaxed()
    {
        return GetCapacity() >= MAX_CAPACITY;
    }

    /// <summary>The price of the next expansion: one row a step, the last row for every step past the table.</summary>
    public ExpandStoragePriceRow GetExpandPrice()
    {
        int step = (GetCapacity() - START_CAPACITY) / EXPAND_STEP;
        return ExpandStoragePrice.Instance.Rows[Mathf.Clamp(step, 0, ExpandStoragePrice.Instance.Rows.Count - 1)];
    }

    public void Expand(int amount)
    {
        SaveManager.playerData.storageCapacity = Math.Min(GetCapacity() + amount, MAX_CAPACITY);
        SaveManager.SaveGame();
        if (StorageExpanded != null) StorageExpanded(this, GetCapacity());
    }

    /// <summary>Coins one item sells for: half its shop price for an amulet (gems at their coin value), an extra item's price, else SELL_PRICE.</summary>
    public int GetSellPrice(StorageItem item)
    {
        if (item.type == StorageItemType.Booster || item.type == StorageItemType.Hint || item.type == StorageItemType.EventItem)
        {
            // The rows stand in AmuletID order, a crate's after them.
            BoosterDataRow row = BoosterData.Instance.Rows[item.idx];
            return row._Price * (row._PriceType == "money" ? 1 : Elvevan.HM4.Settings.gemToMoneyValue) / 2;
        }
        ExtraItemRow extra = ExtraItem.Instance.Rows.FirstOrDefault(row => row._Name == item.name);
        return extra != null ? extra._Price : SELL_PRICE;
    }

    public string GetStorageItemTextureName(StorageItem item)
    {
        return Utilities.TitleCaseToSnakeCase(item.name);
    }

    public void TriggerStorageOpened() { if (StorageOpened != null) StorageOpened(); }

    public void OpenWindow()
    {
        Singleton<Core>.Instance.windowManager.ShowWindow("LevelSelect/WStorage");
    }
}
