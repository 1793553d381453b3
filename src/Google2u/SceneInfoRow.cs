using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Google2u {
	[Serializable]
	public class SceneInfoRow : IGoogle2uRow {
		/// <summary>
		/// One hidden-object scene: the lower-case items it drops (ItemDrop first, ItemDrop2 less often).
		/// </summary>
		public SceneInfoRow(string __STRING_ID,string __Name,string __Type,string __ItemDrop,string __ItemDrop2,string __ChallengingModeAvailable)
		{
			this._Name = __Name.Trim();
			this._Type = __Type.Trim();
			this._ItemDrop = new List<string>();
			foreach (string item in __ItemDrop.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)) this._ItemDrop.Add(item.Trim());
			this._ItemDrop2 = new List<string>();
			foreach (string item in __ItemDrop2.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)) this._ItemDrop2.Add(item.Trim());
			bool OutChallengingModeAvailable;
			if(Boolean.TryParse(__ChallengingModeAvailable, out OutChallengingModeAvailable)) this._ChallengingModeAvailable = OutChallengingModeAvailable;
			else Debug.LogError("Failed To Convert _ChallengingModeAvailable string: " + __ChallengingModeAvailable + " to bool");
		}
		
		public int Length { get { return 5; }}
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
			}
			return ret;
		}
		
		public string _Name;
		public string _Type;
		public List<string> _ItemDrop;
		public List<string> _ItemDrop2;
		public bool _ChallengingModeAvailable;
	}
}
