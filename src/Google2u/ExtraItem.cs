using System.Collections.Generic;

namespace Google2u {
	/// <summary>
	/// Items that complete collections beside their own items, with their price in coins.
	/// </summary>
	public sealed class ExtraItem {
		public static readonly ExtraItem Instance = new ExtraItem();
		public string [] rowNames = { "Golden Thread", "Feather", "Gold Bar", "Drill Bit", "Gift" };
		public List<ExtraItemRow> Rows = new List<ExtraItemRow>();

		private ExtraItem()
		{
			Rows.Add( new ExtraItemRow("Golden Thread", "Golden Thread", "200"));
			Rows.Add( new ExtraItemRow("Feather", "Feather", "150"));
			Rows.Add( new ExtraItemRow("Gold Bar", "Gold Bar", "500"));
			Rows.Add( new ExtraItemRow("Drill Bit", "Drill Bit", "300"));
			Rows.Add( new ExtraItemRow("Gift", "Gift", "250"));
		}
	}
}
