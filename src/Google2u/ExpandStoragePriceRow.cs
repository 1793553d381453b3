/*
 * Turns one row of text cells into a typed record: the price is parsed to an int and the type is
 * trimmed. The two values are then read back as strings by position, by column name or as one
 * debug string. The first constructor argument is accepted but not stored.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace Google2u {
	[Serializable]
	public class ExpandStoragePriceRow : IGoogle2uRow {
		public ExpandStoragePriceRow(string __STRING_ID,string __Price,string __Type)
		{
			int OutPrice;
			// NumberStyles.Any with the invariant culture accepts surrounding spaces and ","
			// thousands separators, so "1,500" becomes 1500. If parsing fails, the error is only
			// logged and _Price stays 0.
			if(Int32.TryParse(__Price, NumberStyles.Any, CultureInfo.InvariantCulture, out OutPrice))
			{
				this._Price = OutPrice;
			}
			else
			{
				Debug.LogError("Failed To Convert _Price string: " + __Price + " to int");
			}
			this._Type = __Type.Trim();
		}
		
		/// <summary>
		/// Counts only the two stored columns, which match indexes 0 and 1 below.
		/// </summary>
		public int Length { get { return 2; }}
		public string this[int i] { get { return GetStringDataByIndex(i); }}
		
		public string GetStringDataByIndex(int index)
		{
			string ret = string.Empty;
			// Index 0 is Price and 1 is Type. Any other index returns an empty string instead of
			// throwing.
			switch(index)
			{
				case 0:ret = this._Price.ToString();break;
				case 1:ret = this._Type.ToString();break;
			}
			return ret;
		}
		
		public string GetStringData(string colID)
		{
			string ret = string.Empty;
			switch(colID)
			{
				// Column names match exactly, are case-sensitive and have no underscore. An
				// unknown name returns an empty string.
				case "Price":ret = this._Price.ToString();break;
				case "Type":ret = this._Type.ToString();break;
			}
			return ret;
		}
		
		public override string ToString()
		{
			string str = string.Empty;
			// Price 250 and Type "Coin" give "{Price : 250} {Type : Coin} ", ending in a space.
			str += "{Price : " + this._Price.ToString() + "} ";
			str += "{Type : " + this._Type.ToString() + "} ";
			return str;
		}
		
		public int _Price;
		public string _Type;
	}
}
