/*
 * Turns one costume's text cells into typed fields: the two indices are parsed as integers, the
 * pipe-separated pieces cell becomes a trimmed list, and name, description and type are trimmed. A
 * failed number logs an error and stays 0, a value no row in the costume table uses since both
 * indices start at 1. Values read back as strings by column position or by name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Google2u {
	[Serializable]
	public class CatOutfitRow : IGoogle2uRow {
		/// <summary>
		/// One cat costume: CategoryIdx and OptionsIdx are 1-based; no Pieces means it comes only from events.
		/// </summary>
		public CatOutfitRow(string __STRING_ID,string __Name,string __CategoryIdx,string __OptionsIdx,string __Pieces,string __Description,string __Type)
		{
			this._Name = __Name.Trim();
			int OutCategoryIdx;
			if(Int32.TryParse(__CategoryIdx, NumberStyles.Any, CultureInfo.InvariantCulture, out OutCategoryIdx)) this._CategoryIdx = OutCategoryIdx;
			else Debug.LogError("Failed To Convert _CategoryIdx string: " + __CategoryIdx + " to int");
			int OutOptionsIdx;
			if(Int32.TryParse(__OptionsIdx, NumberStyles.Any, CultureInfo.InvariantCulture, out OutOptionsIdx)) this._OptionsIdx = OutOptionsIdx;
			else Debug.LogError("Failed To Convert _OptionsIdx string: " + __OptionsIdx + " to int");
			this._Pieces = new List<string>();
			// With RemoveEmptyEntries an empty cell gives an empty list, which is how options
			// without a piece end up with Count 0; "attic1" gives the one-entry list ["attic1"].
			foreach (string item in __Pieces.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)) this._Pieces.Add(item.Trim());
			this._Description = __Description.Trim();
			this._Type = __Type.Trim();
		}
		
		/// <summary>
		/// Six columns, 0 Name to 5 Type; other indices and unknown column names return an empty
		/// string.
		/// </summary>
		public int Length { get { return 6; }}
		public string this[int i] { get { return GetStringDataByIndex(i); }}
		
		public string GetStringDataByIndex(int index)
		{
			string ret = string.Empty;
			switch(index)
			{
				case 0:ret = this._Name.ToString();break;
				case 1:ret = this._CategoryIdx.ToString();break;
				case 2:ret = this._OptionsIdx.ToString();break;
				case 3:ret = this._Pieces.ToString();break;
				case 4:ret = this._Description.ToString();break;
				case 5:ret = this._Type.ToString();break;
			}
			return ret;
		}
		
		public string GetStringData(string colID)
		{
			string ret = string.Empty;
			switch(colID)
			{
				case "Name":ret = this._Name.ToString();break;
				case "CategoryIdx":ret = this._CategoryIdx.ToString();break;
				case "OptionsIdx":ret = this._OptionsIdx.ToString();break;
				case "Pieces":ret = this._Pieces.ToString();break;
				case "Description":ret = this._Description.ToString();break;
				case "Type":ret = this._Type.ToString();break;
			}
			return ret;
		}
		
		public string _Name;
		public int _CategoryIdx;
		public int _OptionsIdx;
		public List<string> _Pieces;
		public string _Description;
		public string _Type;
	}
}
