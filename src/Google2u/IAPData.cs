/*
 * Lists the store products once in a shared Instance, each row given as text cells in a fixed
 * order: string id, product id, product kind, display name, pipe-separated contents, price, a
 * further numeric cell, a prefixed condition such as "level:5", a label such as "Best Value!", the
 * market type and a last cell left empty in every row. Every product id is its string id in lower
 * case.
 */
using System.Collections.Generic;

namespace Google2u {
	/// <summary>
	/// The store's products sold in the shop's market tab; Type is the market sub-tab (special, money, gem, item), or "seeds" for the bundle the Seeds campaign sells.
	/// </summary>
	public sealed class IAPData {
		public static readonly IAPData Instance = new IAPData();
		public List<IAPDataRow> Rows = new List<IAPDataRow>();

		private IAPData()
		{
			// Contents pair a name with a signed amount, as in "Money +5000|Gem +50", one pair per
			// pipe-separated entry.
			Rows.Add( new IAPDataRow("STARTER_PACK", "starter_pack", "Consumable", "Starter Pack", "Money +5000|Gem +50|Rory's Sandwich +3", "4.99", "0", "limited:MonthlyIAP1", "Best Value!", "special", ""));
			Rows.Add( new IAPDataRow("MONEY_PACK_1", "money_pack_1", "Consumable", "Pile of Coins", "Money +2500", "0.99", "0", "", "", "money", ""));
			Rows.Add( new IAPDataRow("MONEY_PACK_2", "money_pack_2", "Consumable", "Bag of Coins", "Money +15000", "4.99", "0.25", "", "Most Popular!", "money", ""));
			Rows.Add( new IAPDataRow("MONEY_PACK_3", "money_pack_3", "Consumable", "Chest of Coins", "Money +35000", "9.99", "0.5", "", "", "money", ""));
			Rows.Add( new IAPDataRow("GEM_PACK_1", "gem_pack_1", "Consumable", "Handful of Gems", "Gem +25", "0.99", "0", "", "", "gem", ""));
			Rows.Add( new IAPDataRow("GEM_PACK_2", "gem_pack_2", "Consumable", "Pouch of Gems", "Gem +150", "4.99", "0.2", "", "Most Popular!", "gem", ""));
			Rows.Add( new IAPDataRow("GEM_PACK_3", "gem_pack_3", "Consumable", "Box of Gems", "Gem +350", "9.99", "0.4", "", "Best Value!", "gem", ""));
			Rows.Add( new IAPDataRow("HINT_PACK_1", "hint_pack_1", "Consumable", "Hint Pack", "Magnifier +5|Compass +5", "1.99", "0", "limited:HintPack1", "", "item", ""));
			Rows.Add( new IAPDataRow("ENERGY_PACK", "energy_pack", "Consumable", "Energy Pack", "Energy +50", "1.99", "0", "level:5", "", "item", ""));
			// Only this row uses the "seeds" type.
			Rows.Add( new IAPDataRow("SEEDS_PACK", "seeds_pack", "Consumable", "Seeds Pack", "Money +10000|Gem +100", "4.99", "0", "", "", "seeds", ""));
		}
	}
}
