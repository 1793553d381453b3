using System.Collections.Generic;

namespace Google2u {
	/// <summary>
	/// The price of each storage expansion in turn (money or gem); the last row prices every later one.
	/// </summary>
	public sealed class ExpandStoragePrice {
		public static readonly ExpandStoragePrice Instance = new ExpandStoragePrice();
		public string [] rowNames = { "EXPAND_1", "EXPAND_2", "EXPAND_3", "EXPAND_4", "EXPAND_5", "EXPAND_6" };
		public List<ExpandStoragePriceRow> Rows = new List<ExpandStoragePriceRow>();

		private ExpandStoragePrice()
		{
			Rows.Add( new ExpandStoragePriceRow("EXPAND_1", "500", "money"));
			Rows.Add( new ExpandStoragePriceRow("EXPAND_2", "1000", "money"));
			Rows.Add( new ExpandStoragePriceRow("EXPAND_3", "2000", "money"));
			Rows.Add( new ExpandStoragePriceRow("EXPAND_4", "5", "gem"));
			Rows.Add( new ExpandStoragePriceRow("EXPAND_5", "10", "gem"));
			Rows.Add( new ExpandStoragePriceRow("EXPAND_6", "20", "gem"));
		}
	}
}
