/*
 * Holds one shop amulet row as typed public fields, converting the text cells handed to the
 * constructor: names are trimmed, the flag and numbers are parsed, and the pipe-separated
 * requirement cell becomes a list. A cell that fails to parse logs an error and leaves its field
 * at the type's default (false or 0), so construction carries on past bad input. The indexer and
 * both getters read the fields back as strings, by position or by column name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Google2u {
	[Serializable]
	public class BoosterDataRow : IGoogle2uRow {
		/// <summary>
		/// One amulet of the shop. Type is helper, consumable, booster, crate or event; PriceType money or gem; Idx is its AmuletID (a crate's numbers it after them).
		/// </summary>
		public BoosterDataRow(string __STRING_ID,string __Name,string __Type,string __HideInShop,string __Price,string __PriceType,string __ShopRequirement,string __Description,string __Idx)
		{
			this._Name = __Name.Trim();
			this._Type = __Type.Trim();
			bool OutHideInShop;
			if(Boolean.TryParse(__HideInShop, out OutHideInShop)) this._HideInShop = OutHideInShop;
			else Debug.LogError("Failed To Convert _HideInShop string: " + __HideInShop + " to bool");
			int OutPrice;
			// NumberStyles.Any with the invariant culture accepts signs, spaces and group
			// separators, so "1,500" becomes 1500; on failure _Price stays 0.
			if(Int32.TryParse(__Price, NumberStyles.Any, CultureInfo.InvariantCulture, out OutPrice)) this._Price = OutPrice;
			else Debug.LogError("Failed To Convert _Price string: " + __Price + " to int");
			this._PriceType = __PriceType.Trim();
			this._ShopRequirement = new List<string>();
			// Empty entries are dropped before trimming, so "a||b" gives two requirements and an
			// empty cell gives an empty list rather than one blank entry.
			foreach (string item in __ShopRequirement.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)) this._ShopRequirement.Add(item.Trim());
			this._Description = __Description.Trim();
			int OutIdx;
			if(Int32.TryParse(__Idx, NumberStyles.Any, CultureInfo.InvariantCulture, out OutIdx)) this._Idx = OutIdx;
			else Debug.LogError("Failed To Convert _Idx string: " + __Idx + " to int");
		}
		
		/// <summary>
		/// Eight readable columns, indices 0 to 7; the string id passed to the constructor is
		/// neither stored nor counted.
		/// </summary>
		public int Length { get { return 8; }}
		public string this[int i] { get { return GetStringDataByIndex(i); }}
		
		public string GetStringDataByIndex(int index)
		{
			string ret = string.Empty;
			switch(index)
			{
				case 0:ret = this._Name.ToString();break;
				case 1:ret = this._Type.ToString();break;
				case 2:ret = this._HideInShop.ToString();break;
				case 3:ret = this._Price.ToString();break;
				case 4:ret = this._PriceType.ToString();break;
				case 5:ret = this._ShopRequirement.ToString();break;
				case 6:ret = this._Description.ToString();break;
				case 7:ret = this._Idx.ToString();break;
			}
			return ret;
		}
		
		public string GetStringData(string colID)
		{
			string ret = string.Empty;
			// Column names match exactly and case-sensitively; an unknown name, like an index
			// outside 0 to 7 above, yields an empty string.
			switch(colID)
			{
				case "Name":ret = this._Name.ToString();break;
				case "Type":ret = this._Type.ToString();break;
				case "HideInShop":ret = this._HideInShop.ToString();break;
				case "Price":ret = this._Price.ToString();break;
				case "PriceType":ret = this._PriceType.ToString();break;
				case "ShopRequirement":ret = this._ShopRequirement.ToString();break;
				case "Description":ret = this._Description.ToString();break;
				case "Idx":ret = this._Idx.ToString();break;
			}
			return ret;
		}
		
		public string _Name;
		public string _Type;
		public bool _HideInShop;
		public int _Price;
		public string _PriceType;
		public List<string> _ShopRequirement;
		public string _Description;
		public int _Idx;
	}
}
