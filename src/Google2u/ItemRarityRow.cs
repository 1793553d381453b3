/*
 * Keeps one rarity's items as a trimmed list split from a pipe-separated cell; empty entries are
 * dropped, so an empty cell gives no items. Its only column, index 0 or "Items", is read back as a
 * string, and anything else returns an empty string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Google2u {
	[Serializable]
	public class ItemRarityRow : IGoogle2uRow {
		/// <summary>
		/// The items of one rarity; rows follow ItemRarityID. Items is a pipe-separated list.
		/// </summary>
		public ItemRarityRow(string __STRING_ID,string __Items)
		{
			this._Items = new List<string>();
			foreach (string item in __Items.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)) this._Items.Add(item.Trim());
		}
		
		public int Length { get { return 1; }}
		public string this[int i] { get { return GetStringDataByIndex(i); }}
		
		public string GetStringDataByIndex(int index)
		{
			string ret = string.Empty;
			switch(index)
			{
				case 0:ret = this._Items.ToString();break;
			}
			return ret;
		}
		
		public string GetStringData(string colID)
		{
			string ret = string.Empty;
			switch(colID)
			{
				case "Items":ret = this._Items.ToString();break;
			}
			return ret;
		}
		
		public List<string> _Items;
	}
}
