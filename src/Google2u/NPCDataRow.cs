/*
 * Turns one trade offer's cells into typed fields: number and portrait number are parsed as
 * integers, the character and line are trimmed, and the demands and rewards cells are split into
 * trimmed lists. A number that fails to parse is logged and left at 0, and construction carries
 * on. Fields read back as strings by position or by column name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Google2u {
	[Serializable]
	public class NPCDataRow : IGoogle2uRow {
		/// <summary>
		/// One NPC trade offer: Demands and Rewards are pipe-separated "amount name" entries; UsePic picks the portrait dp_N.
		/// </summary>
		public NPCDataRow(string __STRING_ID,string __No,string __UsePic,string __Character,string __Text,string __Demands,string __Rewards)
		{
			int OutNo;
			if(Int32.TryParse(__No, NumberStyles.Any, CultureInfo.InvariantCulture, out OutNo)) this._No = OutNo;
			else Debug.LogError("Failed To Convert _No string: " + __No + " to int");
			int OutUsePic;
			if(Int32.TryParse(__UsePic, NumberStyles.Any, CultureInfo.InvariantCulture, out OutUsePic)) this._UsePic = OutUsePic;
			else Debug.LogError("Failed To Convert _UsePic string: " + __UsePic + " to int");
			this._Character = __Character.Trim();
			this._Text = __Text.Trim();
			this._Demands = new List<string>();
			// Each entry keeps its "amount name" text whole, so "5 lumber|3 nails" gives ["5
			// lumber", "3 nails"]; splitting amount from name is left to the code that reads the
			// list.
			foreach (string item in __Demands.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)) this._Demands.Add(item.Trim());
			this._Rewards = new List<string>();
			foreach (string item in __Rewards.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)) this._Rewards.Add(item.Trim());
		}
		
		/// <summary>
		/// Six columns, 0 No to 5 Rewards; other indices or names return an empty string.
		/// </summary>
		public int Length { get { return 6; }}
		public string this[int i] { get { return GetStringDataByIndex(i); }}
		
		public string GetStringDataByIndex(int index)
		{
			string ret = string.Empty;
			switch(index)
			{
				case 0:ret = this._No.ToString();break;
				case 1:ret = this._UsePic.ToString();break;
				case 2:ret = this._Character.ToString();break;
				case 3:ret = this._Text.ToString();break;
				case 4:ret = this._Demands.ToString();break;
				case 5:ret = this._Rewards.ToString();break;
			}
			return ret;
		}
		
		public string GetStringData(string colID)
		{
			string ret = string.Empty;
			switch(colID)
			{
				case "No":ret = this._No.ToString();break;
				case "UsePic":ret = this._UsePic.ToString();break;
				case "Character":ret = this._Character.ToString();break;
				case "Text":ret = this._Text.ToString();break;
				case "Demands":ret = this._Demands.ToString();break;
				case "Rewards":ret = this._Rewards.ToString();break;
			}
			return ret;
		}
		
		public int _No;
		public int _UsePic;
		public string _Character;
		public string _Text;
		public List<string> _Demands;
		public List<string> _Rewards;
	}
}
