/*
 * Builds the rarity table once into the shared Instance, rows in rowNames order from Ordinary to
 * Epic, so a rarity's position in Rows is its place in that order.
 */
using System.Collections.Generic;

namespace Google2u {
	/// <summary>
	/// The items of each rarity, one row per ItemRarityID in its order.
	/// </summary>
	public sealed class ItemRarity {
		public static readonly ItemRarity Instance = new ItemRarity();
		public string [] rowNames = { "Ordinary", "Uncommon", "Rare", "Epic" };
		public List<ItemRarityRow> Rows = new List<ItemRarityRow>();

		private ItemRarity()
		{
			// Names are in title case; the scenes list the same items in lower case.
			Rows.Add( new ItemRarityRow("Ordinary", "Pen|Ink|Paper|Notebook|Ruler|Eraser|Pencil|Bolt|Wrench|Screwdriver|Wire|Oil|Ribbon|Card|Balloon|Kite|Dice|Blocks|Comics"));
			Rows.Add( new ItemRarityRow("Uncommon", "Stamp|Gears|Plier|Bracelet|Brooch|Marbles|Dominos|Origami"));
			Rows.Add( new ItemRarityRow("Rare", "Quill|Spare Batteries|Monkey Wrench|Locket|Jade|Hairpin"));
			Rows.Add( new ItemRarityRow("Epic", "Necklace|Crystal|Gold Chain"));
		}
	}
}
