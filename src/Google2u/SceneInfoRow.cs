/*
 * Converts one scene's text cells into typed fields: name, type and mode code are trimmed, the two
 * drop cells become trimmed lists, the challenging flag and unlock level are parsed, and the exp
 * cell becomes a list of integers. Flag and level failures are logged and leave false or 0, but
 * the exp cell is parsed strictly. Fields read back as strings by position or by column name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Google2u {
	[Serializable]
	public class SceneInfoRow : IGoogle2uRow {
		/// <summary>
		/// One hidden-object scene: the lower-case items it drops (ItemDrop first, ItemDrop2 less often), its game
		/// mode's code ("CW"; "_N" after it makes a bonus mode costing N energy), the player level that unlocks it
		/// and the exp of a round at each level (normal|challenging).
		/// </summary>
		public SceneInfoRow(string __STRING_ID,string __Name,string __Type,string __ItemDrop,string __ItemDrop2,string __ChallengingModeAvailable,string __GameMode,string __UnlockLevel,string __ExpReward)
		{
			this._Name = __Name.Trim();
			this._Type = __Type.Trim();
			this._ItemDrop = new List<string>();
			foreach (string item in __ItemDrop.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)) this._ItemDrop.Add(item.Trim());
			this._ItemDrop2 = new List<string>();
			foreach (string item in __ItemDrop2.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)) this._ItemDrop2.Add(item.Trim());
			bool OutChallengingModeAvailable;
			// Boolean.TryParse ignores case and surrounding spaces, so the table's "TRUE" and
			// "FALSE" parse; "yes" would log an error and leave false.
			if(Boolean.TryParse(__ChallengingModeAvailable, out OutChallengingModeAvailable)) this._ChallengingModeAvailable = OutChallengingModeAvailable;
			else Debug.LogError("Failed To Convert _ChallengingModeAvailable string: " + __ChallengingModeAvailable + " to bool");
			this._GameMode = __GameMode.Trim();
			// TryParse writes straight into the field and sets it to 0 when parsing fails, the
			// same result as the other numeric columns.
			if(!Int32.TryParse(__UnlockLevel, NumberStyles.Any, CultureInfo.InvariantCulture, out this._UnlockLevel)) Debug.LogError("Failed To Convert _UnlockLevel string: " + __UnlockLevel + " to int");
			this._ExpReward = new List<int>();
			// Unlike the other columns, Int32.Parse throws on a bad entry such as "ten", ending
			// construction; "10|25" gives [10, 25], normal first, then challenging.
			foreach (string exp in __ExpReward.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)) this._ExpReward.Add(Int32.Parse(exp, CultureInfo.InvariantCulture));
		}
		
		/// <summary>
		/// Eight columns, 0 Name to 7 ExpReward; the mode code is returned as is, and other indices
		/// or names return an empty string.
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
				case 2:ret = this._ItemDrop.ToString();break;
				case 3:ret = this._ItemDrop2.ToString();break;
				case 4:ret = this._ChallengingModeAvailable.ToString();break;
				case 5:ret = this._GameMode;break;
				case 6:ret = this._UnlockLevel.ToString();break;
				case 7:ret = this._ExpReward.ToString();break;
			}
			return ret;
		}
		
		public string GetStringData(string colID)
		{
			string ret = string.Empty;
			switch(colID)
			{
				case "Name":ret = this._Name.ToString();break;
				case "Type":ret = this._Type.ToString();break;
				case "ItemDrop":ret = this._ItemDrop.ToString();break;
				case "ItemDrop2":ret = this._ItemDrop2.ToString();break;
				case "ChallengingModeAvailable":ret = this._ChallengingModeAvailable.ToString();break;
				case "GameMode":ret = this._GameMode;break;
				case "UnlockLevel":ret = this._UnlockLevel.ToString();break;
				case "ExpReward":ret = this._ExpReward.ToString();break;
			}
			return ret;
		}
		
		public string _Name;
		public string _Type;
		public List<string> _ItemDrop;
		public List<string> _ItemDrop2;
		public bool _ChallengingModeAvailable;
		public string _GameMode;
		public int _UnlockLevel;
		public List<int> _ExpReward;
	}
}
