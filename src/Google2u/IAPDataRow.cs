/*
 * Builds a record for a purchasable product from ten text cells. Info and Requirement are
 * "|"-separated lists that are split and trimmed into List<string> fields, and Price and Bonus are
 * parsed as floats with the invariant culture. Any other cell is trimmed and stored as text. A
 * failed number parse is only logged and leaves that value at 0. The fields can then be read back
 * as strings by index, by column name or as one summary string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Google2u {
	[Serializable]
	public class IAPDataRow : IGoogle2uRow {
		public IAPDataRow(string __STRING_ID,string __ProductID,string __ProductType,string __Name,string __Info,string __Price,string __Bonus,string __Requirement,string __Sticker,string __Type,string __Description)
		{
			// Both lists are created before parsing, so an empty cell leaves an empty list rather
			// than null.
			this._Info = new List<string>();
			this._Requirement = new List<string>();
			this._ProductID = __ProductID.Trim();
			this._ProductType = __ProductType.Trim();
			this._Name = __Name.Trim();
			// "a | b||c" splits into "a ", " b" and "c", which are trimmed to a, b and c. A piece
			// made only of spaces survives the split and becomes "" after trimming.
			string[] _Info_Array = __Info.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			for (int i=0; i<_Info_Array.Length; ++i) {
				this._Info.Add(_Info_Array[i].Trim());
			}
			float OutPrice;
			// "0.99" becomes 0.99f. NumberStyles.Any also accepts "1,000" as 1000, because "," is
			// the invariant thousands separator.
			if(float.TryParse(__Price, NumberStyles.Any, CultureInfo.InvariantCulture, out OutPrice))
			{
				this._Price = OutPrice;
			}
			else
			{
				Debug.LogError("Failed To Convert _Price string: " + __Price + " to float");
			}
			float OutBonus;
			// Bonus follows the same rule as Price. A failure in one does not stop the other from
			// being set.
			if(float.TryParse(__Bonus, NumberStyles.Any, CultureInfo.InvariantCulture, out OutBonus))
			{
				this._Bonus = OutBonus;
			}
			else
			{
				Debug.LogError("Failed To Convert _Bonus string: " + __Bonus + " to float");
			}
			// Requirement is split and trimmed exactly like Info.
			string[] _Requirement_Array = __Requirement.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			for (int i=0; i<_Requirement_Array.Length; ++i) {
				this._Requirement.Add(_Requirement_Array[i].Trim());
			}
			this._Sticker = __Sticker.Trim();
			this._Type = __Type.Trim();
			this._Description = __Description.Trim();
		}
		
		/// <summary>
		/// Ten columns, counting every constructor argument except the first.
		/// </summary>
		public int Length { get { return 10; }}
		public string this[int i] { get { return GetStringDataByIndex(i); }}
		
		public string GetStringDataByIndex(int index)
		{
			string ret = string.Empty;
			// Indexes follow the constructor's argument order, from ProductID at 0 to Description
			// at 9. Any other index gives an empty string.
			switch(index)
			{
				case 0:ret = this._ProductID.ToString();break;
				case 1:ret = this._ProductType.ToString();break;
				case 2:ret = this._Name.ToString();break;
				case 3:ret = this._Info.ToString();break;
				case 4:ret = this._Price.ToString();break;
				case 5:ret = this._Bonus.ToString();break;
				case 6:ret = this._Requirement.ToString();break;
				case 7:ret = this._Sticker.ToString();break;
				case 8:ret = this._Type.ToString();break;
				case 9:ret = this._Description.ToString();break;
			}
			return ret;
		}
		
		public string GetStringData(string colID)
		{
			string ret = string.Empty;
			// Names are case-sensitive and written without the underscore, so "productid" returns
			// an empty string.
			switch(colID)
			{
				case "ProductID":ret = this._ProductID.ToString();break;
				case "ProductType":ret = this._ProductType.ToString();break;
				case "Name":ret = this._Name.ToString();break;
				case "Info":ret = this._Info.ToString();break;
				case "Price":ret = this._Price.ToString();break;
				case "Bonus":ret = this._Bonus.ToString();break;
				case "Requirement":ret = this._Requirement.ToString();break;
				case "Sticker":ret = this._Sticker.ToString();break;
				case "Type":ret = this._Type.ToString();break;
				case "Description":ret = this._Description.ToString();break;
			}
			return ret;
		}
		
		public override string ToString()
		{
			string str = string.Empty;
			// All ten columns are listed in index order, each as "{Name : value} " with a trailing
			// space.
			str += "{ProductID : " + this._ProductID.ToString() + "} ";
			str += "{ProductType : " + this._ProductType.ToString() + "} ";
			str += "{Name : " + this._Name.ToString() + "} ";
			str += "{Info : " + this._Info.ToString() + "} ";
			str += "{Price : " + this._Price.ToString() + "} ";
			str += "{Bonus : " + this._Bonus.ToString() + "} ";
			str += "{Requirement : " + this._Requirement.ToString() + "} ";
			str += "{Sticker : " + this._Sticker.ToString() + "} ";
			str += "{Type : " + this._Type.ToString() + "} ";
			str += "{Description : " + this._Description.ToString() + "} ";
			return str;
		}
		
		/// <summary>
		/// The public fields of this [Serializable] class are what Unity's serializer stores.
		/// </summary>
		public string _ProductID;
		public string _ProductType;
		public string _Name;
		public List<string> _Info;
		public float _Price;
		public float _Bonus;
		public List<string> _Requirement;
		public string _Sticker;
		public string _Type;
		public string _Description;
	}
}
