/*
 * Builds a typed record from one row of text cells: a trimmed name and a price parsed to an int.
 * The values are exposed as strings by index, by column name and in a debug string. The first
 * constructor argument is not stored.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace Google2u {
	[Serializable]
	public class ExtraItemRow : IGoogle2uRow {
		public ExtraItemRow(string __STRING_ID,string __Name,string __Price)
		{
			this._Name = __Name.Trim();
			int OutPrice;
			// The invariant culture with NumberStyles.Any turns " 1,200 " into 1200. A cell like
			// "abc" only logs an error and leaves _Price at 0.
			if(Int32.TryParse(__Price, NumberStyles.Any, CultureInfo.InvariantCulture, out OutPrice))
			{
				this._Price = OutPrice;
			}
			else
			{
				Debug.LogError("Failed To Convert _Price string: " + __Price + " to int");
			}
		}
		
		public int Length { get { return 2; }}
		public string this[int i] { get { return GetStringDataByIndex(i); }}
		
		/// <summary>
		/// The column order here is Name then Price. An index outside 0–1 yields an empty string.
		/// </summary>
		public string GetStringDataByIndex(int index)
		{
			string ret = string.Empty;
			switch(index)
			{
				case 0:ret = this._Name.ToString();break;
				case 1:ret = this._Price.ToString();break;
			}
			return ret;
		}
		
		/// <summary>
		/// The lookup is case-sensitive on names without the underscore, so "price" returns an
		/// empty string.
		/// </summary>
		public string GetStringData(string colID)
		{
			string ret = string.Empty;
			switch(colID)
			{
				case "Name":ret = this._Name.ToString();break;
				case "Price":ret = this._Price.ToString();break;
			}
			return ret;
		}
		
		public override string ToString()
		{
			string str = string.Empty;
			// A row named "Box" with price 30 prints "{Name : Box} {Price : 30} ".
			str += "{Name : " + this._Name.ToString() + "} ";
			str += "{Price : " + this._Price.ToString() + "} ";
			return str;
		}
		
		public string _Name;
		public int _Price;
	}
}
