using System.Collections.Generic;

namespace Google2u {
	/// <summary>
	/// The cat's costumes, seven options per category.
	/// </summary>
	public sealed class CatOutfit {
		public static readonly CatOutfit Instance = new CatOutfit();
		public string [] rowNames = { "OUTFIT_1", "OUTFIT_2" };
		public List<CatOutfitRow> Rows = new List<CatOutfitRow>();

		private CatOutfit()
		{
			Rows.Add( new CatOutfitRow("OUTFIT_1", "Red Bow", "1", "1", "Red Bow", "(cat_name) looks lovely in a red bow.", "normal"));
			Rows.Add( new CatOutfitRow("OUTFIT_2", "Straw Hat", "2", "1", "Straw Hat", "(cat_name) is ready for the sun.", "normal"));
		}
	}
}
