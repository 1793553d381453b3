/*
 * Holds the buildable decor table as one shared Instance whose private constructor adds each row
 * with typed values, so unlike the text-parsing rows elsewhere nothing here is parsed or trimmed.
 * DecorDataRow keeps category, option, name, price and materials and reads them back by position;
 * by name it answers only "Name".
 */
using System.Collections.Generic;

namespace Google2u {
	/// <summary>
	/// The home's decors that can be built: category (DecorID), option (1 and up; option 0 of each category is the
	/// home's original decor), name, blueprint price in money and the materials ("N material") that build it.
	/// </summary>
	public sealed class DecorData {
		public static readonly DecorData Instance = new DecorData();
		public List<DecorDataRow> Rows = new List<DecorDataRow>();

		private DecorData()
		{
			// Categories are not contiguous (0, 1, 3 and 9 here), so a category number is not a
			// position in Rows.
			Rows.Add( new DecorDataRow("STAIRS_1", 0, 1, "Wooden Stairs", 300, "5 lumber|3 nails"));
			Rows.Add( new DecorDataRow("STAIRS_2", 0, 2, "Marble Stairs", 800, "4 brick|2 paint"));
			Rows.Add( new DecorDataRow("SOFA_1", 1, 1, "Leather Sofa", 400, "4 lumber|2 paint"));
			Rows.Add( new DecorDataRow("SOFA_2", 1, 2, "Velvet Sofa", 900, "6 lumber|4 paint"));
			Rows.Add( new DecorDataRow("SMALL_PLANT_1", 3, 1, "Fern", 200, "2 paint"));
			Rows.Add( new DecorDataRow("CARPET_1", 9, 1, "Persian Carpet", 500, "3 paint|2 nails"));
			Rows.Add( new DecorDataRow("CARPET_2", 9, 2, "Striped Carpet", 700, "5 paint|1 iron"));
		}
	}

	public class DecorDataRow : IGoogle2uRow {
		public DecorDataRow(string __STRING_ID, int __CategoryIdx, int __OptionsIdx, string __Name, int __Price, string __Materials)
		{
			this._CategoryIdx = __CategoryIdx;
			this._OptionsIdx = __OptionsIdx;
			this._Name = __Name;
			this._Price = __Price;
			// Split keeps empty entries and does not trim, so "5 lumber|3 nails" gives ["5
			// lumber", "3 nails"] and an empty cell gives one empty string.
			this._Materials = new List<string>(__Materials.Split('|'));
		}

		public int Length { get { return 5; }}
		public string this[int i] { get { return GetStringDataByIndex(i); }}
		/// <summary>
		/// Index 4 joins the materials back with "|", reproducing the cell given to the
		/// constructor.
		/// </summary>
		public string GetStringDataByIndex(int index) { return index == 0 ? _CategoryIdx.ToString() : index == 1 ? _OptionsIdx.ToString() : index == 2 ? _Name : index == 3 ? _Price.ToString() : index == 4 ? string.Join("|", _Materials) : string.Empty; }
		public string GetStringData(string colID) { return colID == "Name" ? _Name : string.Empty; }

		public int _CategoryIdx;
		public int _OptionsIdx;
		public string _Name;
		public int _Price;
		public List<string> _Materials;
	}
}
