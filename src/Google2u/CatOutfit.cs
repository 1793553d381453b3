/*
 * Builds the single table of 42 cat costume rows once, when Instance is first touched, through the
 * private constructor. The rows run in category order and, within each of the six categories, in
 * option order 1 to 7, so a row's list position follows from its two indices. rowNames holds the
 * matching string ids in the same order. Callers read Rows and rowNames directly; nothing here
 * looks rows up.
 */
using System.Collections.Generic;
using System.Linq;

namespace Google2u {
	/// <summary>
	/// The cat's costumes, seven options per category. Pieces drop from scenes for options 1 to 3, the options the
	/// results weigh; Type names the category in a dropped piece ("cat_item bow 1 0": option, piece index).
	/// </summary>
	public sealed class CatOutfit {
		/// <summary>
		/// The private constructor makes this static field the only instance; its rows are built
		/// once and shared by every caller.
		/// </summary>
		public static readonly CatOutfit Instance = new CatOutfit();
		/// <summary>
		/// Generates "OUTFIT_1" to "OUTFIT_42"; Range(1, 42) means start 1 and count 42, matching
		/// the 42 rows added below, so adding or removing a row needs this count changed too.
		/// </summary>
		public string [] rowNames = Enumerable.Range(1, 42).Select(i => "OUTFIT_" + i).ToArray();
		/// <summary>
		/// Instance field initializers run before the constructor body, so this list already exists
		/// when the Add calls below use it.
		/// </summary>
		public List<CatOutfitRow> Rows = new List<CatOutfitRow>();

		/// <summary>
		/// Position in Rows is (CategoryIdx - 1) * 7 + (OptionsIdx - 1): Green Hat, category 2
		/// option 3, lands at 7 + 2 = 9, the tenth row, whose id is OUTFIT_10.
		/// </summary>
		private CatOutfit()
		{
			// Only options 1 to 3 name a piece, each a lower-case scene name followed by the
			// option number; options 4 to 7 pass an empty cell, which the row turns into an empty
			// piece list. The "(cat_name)" token in descriptions is passed through unchanged.
			Rows.Add( new CatOutfitRow("OUTFIT_1", "Red Bow", "1", "1", "attic1", "(cat_name) looks lovely in the red bow.", "bow"));
			Rows.Add( new CatOutfitRow("OUTFIT_2", "Blue Bow", "1", "2", "garage2", "(cat_name) looks lovely in the blue bow.", "bow"));
			Rows.Add( new CatOutfitRow("OUTFIT_3", "Green Bow", "1", "3", "jewelry shop3", "(cat_name) looks lovely in the green bow.", "bow"));
			Rows.Add( new CatOutfitRow("OUTFIT_4", "Pink Bow", "1", "4", "", "(cat_name) looks lovely in the pink bow.", "bow"));
			Rows.Add( new CatOutfitRow("OUTFIT_5", "Golden Bow", "1", "5", "", "(cat_name) looks lovely in the golden bow.", "bow"));
			Rows.Add( new CatOutfitRow("OUTFIT_6", "Starry Bow", "1", "6", "", "(cat_name) looks lovely in the starry bow.", "bow"));
			// Option 7 of every category carries the type "event" instead of its category name,
			// and it names no piece.
			Rows.Add( new CatOutfitRow("OUTFIT_7", "Festive Bow", "1", "7", "", "(cat_name) looks lovely in the festive bow.", "event"));
			// Each category spreads its three pieces over a different set of scenes: hats use
			// garage, jewelry shop and toy store, while bows use attic, garage and jewelry shop.
			Rows.Add( new CatOutfitRow("OUTFIT_8", "Red Hat", "2", "1", "garage1", "(cat_name) looks lovely in the red hat.", "hat"));
			Rows.Add( new CatOutfitRow("OUTFIT_9", "Blue Hat", "2", "2", "jewelry shop2", "(cat_name) looks lovely in the blue hat.", "hat"));
			Rows.Add( new CatOutfitRow("OUTFIT_10", "Green Hat", "2", "3", "toy store3", "(cat_name) looks lovely in the green hat.", "hat"));
			Rows.Add( new CatOutfitRow("OUTFIT_11", "Pink Hat", "2", "4", "", "(cat_name) looks lovely in the pink hat.", "hat"));
			Rows.Add( new CatOutfitRow("OUTFIT_12", "Golden Hat", "2", "5", "", "(cat_name) looks lovely in the golden hat.", "hat"));
			Rows.Add( new CatOutfitRow("OUTFIT_13", "Starry Hat", "2", "6", "", "(cat_name) looks lovely in the starry hat.", "hat"));
			Rows.Add( new CatOutfitRow("OUTFIT_14", "Festive Hat", "2", "7", "", "(cat_name) looks lovely in the festive hat.", "event"));
			Rows.Add( new CatOutfitRow("OUTFIT_15", "Red Glasses", "3", "1", "jewelry shop1", "(cat_name) looks lovely in the red glasses.", "glasses"));
			Rows.Add( new CatOutfitRow("OUTFIT_16", "Blue Glasses", "3", "2", "toy store2", "(cat_name) looks lovely in the blue glasses.", "glasses"));
			Rows.Add( new CatOutfitRow("OUTFIT_17", "Green Glasses", "3", "3", "attic3", "(cat_name) looks lovely in the green glasses.", "glasses"));
			Rows.Add( new CatOutfitRow("OUTFIT_18", "Pink Glasses", "3", "4", "", "(cat_name) looks lovely in the pink glasses.", "glasses"));
			Rows.Add( new CatOutfitRow("OUTFIT_19", "Golden Glasses", "3", "5", "", "(cat_name) looks lovely in the golden glasses.", "glasses"));
			Rows.Add( new CatOutfitRow("OUTFIT_20", "Starry Glasses", "3", "6", "", "(cat_name) looks lovely in the starry glasses.", "glasses"));
			Rows.Add( new CatOutfitRow("OUTFIT_21", "Festive Glasses", "3", "7", "", "(cat_name) looks lovely in the festive glasses.", "event"));
			Rows.Add( new CatOutfitRow("OUTFIT_22", "Red Collar", "4", "1", "toy store1", "(cat_name) looks lovely in the red collar.", "collar"));
			Rows.Add( new CatOutfitRow("OUTFIT_23", "Blue Collar", "4", "2", "attic2", "(cat_name) looks lovely in the blue collar.", "collar"));
			Rows.Add( new CatOutfitRow("OUTFIT_24", "Green Collar", "4", "3", "garage3", "(cat_name) looks lovely in the green collar.", "collar"));
			Rows.Add( new CatOutfitRow("OUTFIT_25", "Pink Collar", "4", "4", "", "(cat_name) looks lovely in the pink collar.", "collar"));
			Rows.Add( new CatOutfitRow("OUTFIT_26", "Golden Collar", "4", "5", "", "(cat_name) looks lovely in the golden collar.", "collar"));
			Rows.Add( new CatOutfitRow("OUTFIT_27", "Starry Collar", "4", "6", "", "(cat_name) looks lovely in the starry collar.", "collar"));
			Rows.Add( new CatOutfitRow("OUTFIT_28", "Festive Collar", "4", "7", "", "(cat_name) looks lovely in the festive collar.", "event"));
			// Capes repeat the bows' scenes piece for piece, and boots below repeat the hats'.
			Rows.Add( new CatOutfitRow("OUTFIT_29", "Red Cape", "5", "1", "attic1", "(cat_name) looks lovely in the red cape.", "cape"));
			Rows.Add( new CatOutfitRow("OUTFIT_30", "Blue Cape", "5", "2", "garage2", "(cat_name) looks lovely in the blue cape.", "cape"));
			Rows.Add( new CatOutfitRow("OUTFIT_31", "Green Cape", "5", "3", "jewelry shop3", "(cat_name) looks lovely in the green cape.", "cape"));
			Rows.Add( new CatOutfitRow("OUTFIT_32", "Pink Cape", "5", "4", "", "(cat_name) looks lovely in the pink cape.", "cape"));
			Rows.Add( new CatOutfitRow("OUTFIT_33", "Golden Cape", "5", "5", "", "(cat_name) looks lovely in the golden cape.", "cape"));
			Rows.Add( new CatOutfitRow("OUTFIT_34", "Starry Cape", "5", "6", "", "(cat_name) looks lovely in the starry cape.", "cape"));
			Rows.Add( new CatOutfitRow("OUTFIT_35", "Festive Cape", "5", "7", "", "(cat_name) looks lovely in the festive cape.", "event"));
			Rows.Add( new CatOutfitRow("OUTFIT_36", "Red Boots", "6", "1", "garage1", "(cat_name) looks lovely in the red boots.", "boots"));
			Rows.Add( new CatOutfitRow("OUTFIT_37", "Blue Boots", "6", "2", "jewelry shop2", "(cat_name) looks lovely in the blue boots.", "boots"));
			Rows.Add( new CatOutfitRow("OUTFIT_38", "Green Boots", "6", "3", "toy store3", "(cat_name) looks lovely in the green boots.", "boots"));
			Rows.Add( new CatOutfitRow("OUTFIT_39", "Pink Boots", "6", "4", "", "(cat_name) looks lovely in the pink boots.", "boots"));
			Rows.Add( new CatOutfitRow("OUTFIT_40", "Golden Boots", "6", "5", "", "(cat_name) looks lovely in the golden boots.", "boots"));
			Rows.Add( new CatOutfitRow("OUTFIT_41", "Starry Boots", "6", "6", "", "(cat_name) looks lovely in the starry boots.", "boots"));
			Rows.Add( new CatOutfitRow("OUTFIT_42", "Festive Boots", "6", "7", "", "(cat_name) looks lovely in the festive boots.", "event"));
		}
	}
}
