/*
 * Builds the four item collections once into the shared Instance; rowNames lists their string ids
 * in the same order as Rows, and each row's items cell names exactly nine items.
 */
using System.Collections.Generic;

namespace Google2u {
	/// <summary>
	/// The item collections: nine of their items (extra items count too) craft one.
	/// </summary>
	public sealed class ItemCollectionData {
		public static readonly ItemCollectionData Instance = new ItemCollectionData();
		public string [] rowNames = { "COL_1", "COL_2", "COL_3", "COL_4" };
		public List<ItemCollectionDataRow> Rows = new List<ItemCollectionDataRow>();

		private ItemCollectionData()
		{
			Rows.Add( new ItemCollectionDataRow("COL_1", "1", "Golden Pen", "normal", "Pen|Ink|Paper|Notebook|Ruler|Eraser|Pencil|Stamp|Quill", "Golden Thread|Feather"));
			Rows.Add( new ItemCollectionDataRow("COL_2", "2", "Pendant", "normal", "Necklace|Locket|Brooch|Bracelet|Jade|Crystal|Ribbon|Gold Chain|Hairpin", "Gold Bar"));
			Rows.Add( new ItemCollectionDataRow("COL_3", "3", "Mini Bike", "normal", "Bolt|Wrench|Screwdriver|Wire|Gears|Oil|Plier|Spare Batteries|Monkey Wrench", "Drill Bit"));
			// COL_4 is the only collection of type "event"; the others are "normal".
			Rows.Add( new ItemCollectionDataRow("COL_4", "4", "Puzzle", "event", "Blocks|Dice|Marbles|Dominos|Card|Kite|Balloon|Origami|Comics", "Gift"));
		}
	}
}
