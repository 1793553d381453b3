/*
 * Keeps the five social levels in one shared table, built once in the private constructor and
 * reached through Instance. Here the values are passed as ints, so no parsing takes place.
 */
using System.Collections.Generic;

namespace Google2u {
	/// <summary>
	/// The social levels: the influence each level needs and the social energy (stamina) it gives.
	/// </summary>
	public sealed class SocialLevel {
		public static readonly SocialLevel Instance = new SocialLevel();
		/// <summary>
		/// Rows[i] is named by rowNames[i], so the two arrays must keep the same order.
		/// </summary>
		public string [] rowNames = { "LEVEL_1", "LEVEL_2", "LEVEL_3", "LEVEL_4", "LEVEL_5" };
		public List<SocialLevelRow> Rows = new List<SocialLevelRow>();

		private SocialLevel()
		{
			// Each level is given its two values in order: first the influence, then the stamina.
			Rows.Add( new SocialLevelRow("LEVEL_1", 50, 10));
			Rows.Add( new SocialLevelRow("LEVEL_2", 120, 12));
			Rows.Add( new SocialLevelRow("LEVEL_3", 250, 15));
			Rows.Add( new SocialLevelRow("LEVEL_4", 500, 18));
			Rows.Add( new SocialLevelRow("LEVEL_5", 1000, 20));
		}
	}

	/// <summary>
	/// Exposes two columns by position and by name. Index 0 or "InfluenceNeeded" returns the
	/// influence, index 1 or "Stamina" returns the stamina, and anything else returns an empty
	/// string.
	/// </summary>
	public class SocialLevelRow : IGoogle2uRow {
		public SocialLevelRow(string __STRING_ID, int __InfluenceNeeded, int __Stamina)
		{
			this._InfluenceNeeded = __InfluenceNeeded;
			this._Stamina = __Stamina;
		}

		public int Length { get { return 2; }}
		public string this[int i] { get { return GetStringDataByIndex(i); }}
		public string GetStringDataByIndex(int index) { return index == 0 ? _InfluenceNeeded.ToString() : index == 1 ? _Stamina.ToString() : string.Empty; }
		public string GetStringData(string colID) { return colID == "InfluenceNeeded" ? _InfluenceNeeded.ToString() : colID == "Stamina" ? _Stamina.ToString() : string.Empty; }

		public int _InfluenceNeeded;
		public int _Stamina;
	}
}
