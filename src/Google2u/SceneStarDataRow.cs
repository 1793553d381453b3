/*
 * Turns one row of text cells into typed public fields and reads them back as strings through the
 * IGoogle2uRow members. The constructor parses each cell with invariant-culture rules and splits
 * the '|' lists. GetStringData maps a column name to the same index that GetStringDataByIndex
 * switches on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Google2u {
	[Serializable]
	public class SceneStarDataRow : IGoogle2uRow {
		/// <summary>
		/// One star of a scene's mastery (rows 0-5 normal, 6-11 challenging, by stars held): the rounds that fill it,
		/// the round's energy and item count, the chances of the scene's items (first ones first) and the
		/// regulars dropped when no item drops.
		/// </summary>
		public SceneStarDataRow(string __STRING_ID,string __PlayCount,string __BonusModeEnergyCost,string __TotalItems,string __ItemDropChance,string __DropRegular,string __DropRegularChance)
		{
			this._PlayCount = ToInt(__PlayCount);
			this._BonusModeEnergyCost = ToInt(__BonusModeEnergyCost);
			this._TotalItems = ToInt(__TotalItems);
			this._ItemDropChance = ToFloats(__ItemDropChance);
			// Splits the list, drops empty entries and trims each one, so "20 money| 1 candy"
			// becomes ["20 money", "1 candy"], in the same order as _DropRegularChance.
			this._DropRegular = __DropRegular.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToList();
			this._DropRegularChance = ToFloats(__DropRegularChance);
		}

		/// <summary>
		/// When parsing fails, TryParse leaves OutInt at 0, so a bad cell logs an error and reads
		/// as 0 rather than stopping the load.
		/// </summary>
		static int ToInt(string s)
		{
			int OutInt;
			if(!Int32.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out OutInt)) Debug.LogError("Failed To Convert string: " + s + " to int");
			return OutInt;
		}

		/// <summary>
		/// Unlike ToInt, float.Parse throws on a bad entry, so one malformed chance aborts the row.
		/// An empty cell gives an empty list.
		/// </summary>
		static List<float> ToFloats(string s)
		{
			return s.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Select(f => float.Parse(f, CultureInfo.InvariantCulture)).ToList();
		}

		/// <summary>
		/// Counts the six data columns only. The row name is not a column.
		/// </summary>
		public int Length { get { return 6; }}
		public string this[int i] { get { return GetStringDataByIndex(i); }}

		public string GetStringDataByIndex(int index)
		{
			switch(index)
			{
				case 0:return this._PlayCount.ToString();
				case 1:return this._BonusModeEnergyCost.ToString();
				case 2:return this._TotalItems.ToString();
				case 3:return this._ItemDropChance.ToString();
				case 4:return this._DropRegular.ToString();
				case 5:return this._DropRegularChance.ToString();
			}
			// Any index outside 0-5 gives an empty string and never throws.
			return string.Empty;
		}

		public string GetStringData(string colID)
		{
			// The names are listed in the same order as the switch above, so "TotalItems" finds
			// index 2. An unknown name gives -1, which returns an empty string.
			int i = Array.IndexOf(new[] { "PlayCount", "BonusModeEnergyCost", "TotalItems", "ItemDropChance", "DropRegular", "DropRegularChance" }, colID);
			return i < 0 ? string.Empty : GetStringDataByIndex(i);
		}

		public int _PlayCount;
		public int _BonusModeEnergyCost;
		public int _TotalItems;
		public List<float> _ItemDropChance;
		public List<string> _DropRegular;
		public List<float> _DropRegularChance;
	}
}
