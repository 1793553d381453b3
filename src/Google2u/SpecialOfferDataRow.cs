/*
 * Parses one special-offer row from text cells into typed fields and reads them back as strings.
 * Numbers use invariant-culture parsing and log an error on a bad cell. The two enum cells throw
 * instead. Both IGoogle2uRow lookups go through one switch: GetStringDataByIndex turns the index
 * into a name from columns and then calls GetStringData.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Google2u {
	[Serializable]
	public class SpecialOfferDataRow : IGoogle2uRow {
		/// <summary>
		/// One item of a special offer. Rewards are "N name" entries separated by '|'; Duration is in hours.
		/// </summary>
		public SpecialOfferDataRow(string __STRING_ID,string __OfferID,string __ButtonID,string __Requirement,string __Duration,string __PrefabName,string __Headline,string __Description,string __Name,string __TextureName,string __PurchaseID,string __Price,string __PriceBefore,string __Rewards)
		{
			// TryParse writes straight into the field, so a bad cell logs an error and leaves
			// _OfferID at 0.
			if(!Int32.TryParse(__OfferID, NumberStyles.Any, CultureInfo.InvariantCulture, out this._OfferID)) Debug.LogError("Failed To Convert _OfferID string: " + __OfferID + " to int");
			// The cell is trimmed before parsing. Enum.Parse is case-sensitive and throws when the
			// name is not defined or the cell is empty, so such a row stops the constructor.
			this._ButtonID = (SpecialOfferButtonID)Enum.Parse(typeof(SpecialOfferButtonID), __ButtonID.Trim());
			this._Requirement = (SpecialOfferRequirement)Enum.Parse(typeof(SpecialOfferRequirement), __Requirement.Trim());
			// Parsing with the invariant culture makes "1.5" read as 1.5 hours whatever the
			// device's language. A bad cell logs an error and gives 0.
			if(!Single.TryParse(__Duration, NumberStyles.Any, CultureInfo.InvariantCulture, out this._Duration)) Debug.LogError("Failed To Convert _Duration string: " + __Duration + " to float");
			this._PrefabName = __PrefabName.Trim();
			this._Headline = __Headline.Trim();
			this._Description = __Description.Trim();
			this._Name = __Name.Trim();
			this._TextureName = __TextureName.Trim();
			this._PurchaseID = __PurchaseID.Trim();
			// NumberStyles.Any also accepts thousands separators, so "1,999.5" reads as 1999.5.
			if(!Single.TryParse(__Price, NumberStyles.Any, CultureInfo.InvariantCulture, out this._Price)) Debug.LogError("Failed To Convert _Price string: " + __Price + " to float");
			if(!Single.TryParse(__PriceBefore, NumberStyles.Any, CultureInfo.InvariantCulture, out this._PriceBefore)) Debug.LogError("Failed To Convert _PriceBefore string: " + __PriceBefore + " to float");
			this._Rewards = new List<string>();
			// Empty entries are skipped and each entry is trimmed, so "10 gems||1 amulet " gives
			// two rewards.
			foreach (string item in __Rewards.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)) this._Rewards.Add(item.Trim());
		}

		/// <summary>
		/// Thirteen, the same as columns.Length. The row name is not counted.
		/// </summary>
		public int Length { get { return 13; }}
		public string this[int i] { get { return GetStringDataByIndex(i); }}

		/// <summary>
		/// The position of a name here is its column index, so index 3 reads "Duration". Reordering
		/// this array changes what every index returns.
		/// </summary>
		static readonly string[] columns = { "OfferID", "ButtonID", "Requirement", "Duration", "PrefabName", "Headline", "Description", "Name", "TextureName", "PurchaseID", "Price", "PriceBefore", "Rewards" };

		public string GetStringDataByIndex(int index)
		{
			// An index that is negative or past the end gives an empty string instead of an
			// exception.
			return index >= 0 && index < columns.Length ? GetStringData(columns[index]) : string.Empty;
		}

		public string GetStringData(string colID)
		{
			switch(colID)
			{
				case "OfferID": return this._OfferID.ToString();
				case "ButtonID": return this._ButtonID.ToString();
				case "Requirement": return this._Requirement.ToString();
				// Float columns are written with the current culture's format, while they were
				// parsed with the invariant one.
				case "Duration": return this._Duration.ToString();
				case "PrefabName": return this._PrefabName;
				case "Headline": return this._Headline;
				case "Description": return this._Description;
				case "Name": return this._Name;
				case "TextureName": return this._TextureName;
				case "PurchaseID": return this._PurchaseID;
				case "Price": return this._Price.ToString();
				case "PriceBefore": return this._PriceBefore.ToString();
				case "Rewards": return this._Rewards.ToString();
			}
			// An unknown column name falls through to an empty string.
			return string.Empty;
		}

		public int _OfferID;
		public SpecialOfferButtonID _ButtonID;
		public SpecialOfferRequirement _Requirement;
		public float _Duration;
		public string _PrefabName;
		public string _Headline;
		public string _Description;
		public string _Name;
		public string _TextureName;
		public string _PurchaseID;
		public float _Price;
		public float _PriceBefore;
		public List<string> _Rewards;
	}
}
