/*
 * Looks up item rarities, picks random items by weighted rarity, checks which item collections can
 * be crafted from wishlist items in storage, and builds a localized "found at" text for an item.
 * The constructor builds rarityDic once from the rarity table and then adds each extra item as
 * Ordinary; the other methods read rarityDic or the data tables directly. ItemCrafted is a plain
 * delegate that TriggerItemCrafted invokes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Elvevan.HM4;
using Google2u;

public class ItemCollectionManager
{
    /// <summary>
    /// Percent weights per rarity, in ItemRarityID order, summing to 100 to match the 1 to 100 roll
    /// in GetRandomItem.
    /// </summary>
    public static readonly int[] defaultRarityChance = new int[] { 80, 10, 7, 3 };
    /// <summary>
    /// Rich-text color tags, one per rarity, at the same index as the weights.
    /// </summary>
    public static readonly string[] rarityColor = new string[] { "<#DFDFDFFF>", "<#00FFFFFF>", "<#FF00FFFF>", "<#FFBB3EFF>" };

    public Dictionary<ItemID, ItemRarityID> rarityDic;

    public delegate void ItemCraftedEventHandler(string name);
    public ItemCraftedEventHandler ItemCrafted;
    public struct ItemCanBeFoundAtData 
    {
        public string desc;
        public bool fromNPC;
        public bool fromAskFriend;
    }

    public ItemCollectionManager()
    {
        rarityDic = new Dictionary<ItemID, ItemRarityID>();
        // Rarity table row i is taken as ItemRarityID value i. Apostrophes are removed before
        // parsing, and Add throws if an item is listed under two rarities.
        for (int i = 0, len = Utilities.GetEnumEntries<ItemRarityID>(); i < len; i++)
        {
            for (int j = 0; j < ItemRarity.Instance.Rows[i]._Items.Count; j++)
            {
                ItemID id = GetItemIdFromName(ItemRarity.Instance.Rows[i]._Items[j].Replace("'", string.Empty));
                rarityDic.Add(id, (ItemRarityID)i);
            }
        }

        for(int i = 0; i < ExtraItem.Instance.rowNames.Length; i++)
        {
            ItemID id = GetItemIdFromName(ExtraItem.Instance.rowNames[i].Replace("'", string.Empty));
            // An extra item already listed in the rarity data keeps its listed rarity, and debug
            // builds log an error for it.
            if (!rarityDic.ContainsKey(id))
            {                    
                rarityDic.Add(id, ItemRarityID.Ordinary);
            }
            else if (Debug.isDebugBuild)
            {
                Debug.LogError("This item should not be listed in Item Rarity Data because it is an Extra item: " + id);
            }
                
        }
    }

    /// <summary>
    /// For each collection row, counts the listed regular and extra items of which the player holds
    /// at least one in wishlist storage. Rows whose count reaches CRAFT_ITEMS contribute their _No.
    /// A name listed twice in a row is counted twice.
    /// </summary>
    public List<int> GetCraftableItems()
    {
        List<int> craftableRecipeNoList = new List<int>();

        Dictionary<string, int> storageWishlist = new Dictionary<string, int>();
        foreach (var data in SaveManager.playerData.storageItems)
        {
            if (data.type == StorageItemType.WishlistItem)
                storageWishlist.Add(data.name, data.count);
        }

        foreach (var data in Google2u.ItemCollectionData.Instance.Rows)
        {
            int have = 0;

            foreach (var itemName in data._Items)
            {
                if (storageWishlist.ContainsKey(itemName) && storageWishlist[itemName] > 0)
                {
                    have++;
                }
            }

            foreach (var itemName in data._ExtraItems)
            {
                if (storageWishlist.ContainsKey(itemName) && storageWishlist[itemName] > 0)
                {
                    have++;
                }
            }

            if (have >= ItemCollectionUIController.CRAFT_ITEMS)
            {
                craftableRecipeNoList.Add(data._No);
            }
        }

        return craftableRecipeNoList;
    }

    /// <summary>
    /// Uses the same count as GetCraftableItems but returns true at the first row that reaches
    /// CRAFT_ITEMS.
    /// </summary>
    public bool IsAnyItemCollectionCraftable()
    {
        Dictionary<string, int> storageWishlist = new Dictionary<string, int>();
        foreach (var data in SaveManager.playerData.storageItems)
        {
            if (data.type == StorageItemType.WishlistItem)
                storageWishlist.Add(data.name, data.count);
        }

        foreach (var data in Google2u.ItemCollectionData.Instance.Rows)
        {
            int have = 0;

            foreach (var itemName in data._Items)
            {
                if (storageWishlist.ContainsKey(itemName) && storageWishlist[itemName] > 0)
                {
                    have++;
                }
            }

            foreach (var itemName in data._ExtraItems)
            {
                if (storageWishlist.ContainsKey(itemName) && storageWishlist[itemName] > 0)
                {
                    have++;
                }
            }

            if (have >= ItemCollectionUIController.CRAFT_ITEMS)
            {
                return true;
            }
        }

        return false;
    }

    public ItemID GetItemIdFromName(string name)
    {
        return Utilities.ParseEnum<ItemID>(Utilities.RemoveSpacesAndAposthropes(name));
    }

    public bool IsExtraItem(string itemName)
    {
        ItemID id = GetItemIdFromName(itemName);
        return IsExtraItem(id);
    }

    public bool IsExtraItem(ItemID itemID)
    {
        string name = itemID.ToString();
        // The enum name is compared with each extra row name after removing spaces and
        // apostrophes, scanning the whole list on each call.
        return ExtraItem.Instance.rowNames.Any((string str) => str.RemoveSpacesAndAposthropes().Equals(name));
    }

    public ItemRarityID GetItemRarity(ItemID id)
    {
        if (rarityDic.ContainsKey(id))
        {
            return rarityDic[id];
        }

        // Items missing from rarityDic count as Ordinary.
        return ItemRarityID.Ordinary;
    }

    public ItemID GetRandomItem(ItemRarityID rarity)
    {
        int rarityNo = (int)rarity;
        // The integer Random.Range excludes its maximum, so the index always falls inside the
        // row's list.
        int randomNo = UnityEngine.Random.Range(0, ItemRarity.Instance.Rows[rarityNo]._Items.Count);
        return GetItemIdFromName(ItemRarity.Instance.Rows[rarityNo]._Items[randomNo]);
    }

    public ItemID GetRandomItem(int[] rarityChance = null)
    {
        if (rarityChance == null)
            rarityChance = defaultRarityChance;

        int rarity = 0;

        // The roll is 1 to 100 inclusive, and each weight is subtracted until the remainder fits.
        // With the defaults, a roll of 85 becomes 5 and stops at rarity 1. A roll of 98 becomes
        // 18, then 8, then 1, and stops at rarity 3.
        int randomChance = UnityEngine.Random.Range(1, 101);
        while (randomChance > rarityChance[rarity])
        {
            randomChance -= rarityChance[rarity];
            rarity++;
        }

        return GetRandomItem((ItemRarityID)rarity);
    }

    /// <summary>
    /// Scenes at or after totalAvailableScenes are skipped when their type is Normal. A matching
    /// scene name is colored yellow when the item is in its first drop list and green when it is
    /// only in the second. NPC rewards are checked only when no scene matched, and the friend
    /// fallback sets fromAskFriend.
    /// </summary>
    public ItemCanBeFoundAtData GetCanBeFoundAtDescription(string itemName)
    {
        // Lowercased because the drop and reward data are compared against this exact text.
        itemName = itemName.ToLower();
        ItemCanBeFoundAtData result = new ItemCanBeFoundAtData();

        string fromDesc = string.Empty;
        int fromCount = 0;
        int fromNPCCount = 0;
        for (int i = 0; i < SceneInfo.Instance.Rows.Count; i++)
        {
            if(i >= Settings.totalAvailableScenes && SceneInfo.Instance.Rows[i]._Type.Equals("Normal"))
            {
                continue;
            }

            bool itemFound1 = SceneInfo.Instance.Rows[i]._ItemDrop.Contains(itemName);
            if (itemFound1 || SceneInfo.Instance.Rows[i]._ItemDrop2.Contains(itemName))
            {
                if (fromCount > 0)
                {
                    fromDesc += ", ";
                }

                if (itemFound1)
                {
                    fromDesc += "<color=yellow>";
                }
                else
                {
                    fromDesc += "<color=green>";
                }

                fromDesc += SceneInfo.Instance.Rows[i]._Name;
                fromDesc += "</color>";
                fromCount++;
            }
        }

        if(fromCount <= 0)
        {
            // Each reward is compared from after its first space, so "2 apple" is compared as
            // "apple". A reward with no space is compared whole, because IndexOf returns -1.
            if(NPCData.Instance.Rows.Any((NPCDataRow data) => data._Rewards.Any((string str) => str.Substring(str.IndexOf(' ') + 1).Equals(itemName))))
            {
                fromNPCCount++;
            }
        }

        if (fromCount == 0 && fromNPCCount == 0)
        {
            fromDesc = "<#F96135>" + Lean.Localization.LeanLocalization.GetTranslationText("ask_friend") + "</color>";
            result.fromAskFriend = true;
        }
        else if (fromCount == 0 && fromNPCCount > 0)
        {
            fromDesc = "<#34D00D>" + Lean.Localization.LeanLocalization.GetTranslationText("trade_npc_item") + "</color>";

            result.fromNPC = true;
        }

        // Whatever is in fromDesc, either the scene list or a fallback text, is placed into the
        // localized item_found_at format.
        fromDesc = string.Format(Lean.Localization.LeanLocalization.GetTranslationText("item_found_at"), fromDesc);

        result.desc = fromDesc;

        return result;
    }

    public void TriggerItemCrafted(string name)
    {
        if(ItemCrafted != null)
        {
            ItemCrafted(name);
        }
    }
}
