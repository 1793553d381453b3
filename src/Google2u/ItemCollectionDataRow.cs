/*
 * Converts one collection row's text cells into typed fields: the number is parsed, name and type
 * are trimmed, and the two pipe-separated cells become trimmed lists. A number that fails to parse
 * logs an error and leaves _No at 0. The fields read back as strings by position or by column
 * name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Google2u {
	[Serializable]
	public class ItemCollectionDataRow : IGoogle2uRow {
		/// <summary>
		/// One item collection: Type is normal or event; Items and ExtraItems are pipe-separated item names.
		/// </summary>
		public ItemCollectionDataRow(string __STRING_ID,string __No,string __Name,string __Type,string __Items,string __ExtraItems)
		{
			int OutNo;
			if(Int32.TryParse(__No, NumberStyles.Any, CultureInfo.InvariantCulture, out OutNo)) this._No = OutNo;
			else Debug.LogError("Failed To Convert _No string: " + __No + " to int");
			this._Name = __Name.Trim();
			this._Type = __Type.Trim();
			this._Items = new List<string>();
			// Blank entries are dropped, so the nine-name cell "Pen|Ink|...|Quill" yields nine
			// items, and an empty ExtraItems cell would yield an empty list.
			foreach (string item in __Items.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)) this._Items.Add(item.Trim());
			this._ExtraItems = new List<string>();
			foreach (string item in __ExtraItems.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)) this._ExtraItems.Add(item.Trim());
		}
		
		/// <summary>
		/// Five columns, 0 No to 4 ExtraItems; anything else returns an empty string.
		/// </summary>
		public int Length { get { return 5; }}
		public string this[int i] { get { return GetStringDataByIndex(i); }}
		
		public string GetStringDataByIndex(int index)
		{
			string ret = string.Empty;
			switch(index)
			{
				case 0:ret = this._No.ToString();break;
				case 1:ret = this._Name.ToString();break;
				case 2:ret = this._Type.ToString();break;
				case 3:ret = this._Items.ToString();break;
				case 4:ret = this._ExtraItems.ToString();break;
			}
			return ret;
		}
		
		public string GetStringData(string colID)
		{
			string ret = string.Empty;
			switch(colID)
			{
				case "No":ret = this._No.ToString();break;
				case "Name":ret = this._Name.ToString();break;
				case "Type":ret = this._Type.ToString();break;
				case "Items":ret = this._Items.ToString();break;
				case "ExtraItems":ret = this._ExtraItems.ToString();break;
			}
			return ret;
		}
		
		public int _No;
		public string _Name;
		public string _Type;
		public List<string> _Items;
		public List<string> _ExtraItems;
	}
}
