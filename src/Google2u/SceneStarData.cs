/*
 * Holds one fixed table of twelve star rows, built once in the private constructor and reached
 * only through Instance. Every value goes in as text, and SceneStarDataRow parses it into ints and
 * lists. Rows[i] is named by rowNames[i].
 */
using System.Collections.Generic;

namespace Google2u {
	/// <summary>
	/// What each star of a scene's mastery asks and gives: rows 0-5 for the normal level, 6-11 for the challenging one.
	/// </summary>
	public sealed class SceneStarData {
		/// <summary>
		/// Created the first time the class is used. The constructor is private, so every reader
		/// shares this one object and its public, mutable Rows list.
		/// </summary>
		public static readonly SceneStarData Instance = new SceneStarData();
		/// <summary>
		/// Filled in the same order as Rows, so a row added to one array must be added to the other
		/// at the same position.
		/// </summary>
		public string [] rowNames = { "NORMAL_0", "NORMAL_1", "NORMAL_2", "NORMAL_3", "NORMAL_4", "NORMAL_5", "CHALLENGING_0", "CHALLENGING_1", "CHALLENGING_2", "CHALLENGING_3", "CHALLENGING_4", "CHALLENGING_5" };
		public List<SceneStarDataRow> Rows = new List<SceneStarDataRow>();

		private SceneStarData()
		{
			// The '|' lists pair up by position. Here 60|25|15 are the chances of 20 money, 1
			// candy and 1 magnifier, and 50|30|20 gives three item chances that add up to 100.
			Rows.Add( new SceneStarDataRow("NORMAL_0", "1", "10", "6", "50|30|20", "20 money|1 candy|1 magnifier", "60|25|15"));
			Rows.Add( new SceneStarDataRow("NORMAL_1", "2", "12", "7", "50|30|20", "20 money|1 candy|1 magnifier", "60|25|15"));
			Rows.Add( new SceneStarDataRow("NORMAL_2", "3", "14", "8", "45|30|15|10", "30 money|1 candy|1 magnifier", "60|25|15"));
			Rows.Add( new SceneStarDataRow("NORMAL_3", "4", "16", "9", "45|30|15|10", "30 money|1 candy|1 magnifier", "60|25|15"));
			Rows.Add( new SceneStarDataRow("NORMAL_4", "5", "18", "10", "40|30|20|10", "40 money|1 chocolate|1 magnifier", "60|25|15"));
			Rows.Add( new SceneStarDataRow("NORMAL_5", "0", "20", "10", "40|30|20|10", "40 money|1 chocolate|1 magnifier", "60|25|15"));
			Rows.Add( new SceneStarDataRow("CHALLENGING_0", "2", "20", "10", "70|30", "50 money|1 chocolate|2 magnifier", "60|25|15"));
			Rows.Add( new SceneStarDataRow("CHALLENGING_1", "3", "24", "11", "70|30", "50 money|1 chocolate|2 magnifier", "60|25|15"));
			Rows.Add( new SceneStarDataRow("CHALLENGING_2", "4", "28", "12", "65|35", "60 money|1 chocolate|2 magnifier", "60|25|15"));
			Rows.Add( new SceneStarDataRow("CHALLENGING_3", "5", "32", "13", "65|35", "60 money|1 hamburger|2 magnifier", "60|25|15"));
			Rows.Add( new SceneStarDataRow("CHALLENGING_4", "6", "36", "14", "60|40", "80 money|1 hamburger|2 magnifier", "60|25|15"));
			Rows.Add( new SceneStarDataRow("CHALLENGING_5", "0", "40", "14", "60|40", "80 money|1 hamburger|2 magnifier", "60|25|15"));
		}
	}
}
