/*
 * Builds one record from text cells holding a name and two "x,y" pairs, which are parsed into
 * Vector2 position and scale values. Each pair is handled by the same split-then-parse steps, and
 * every problem is logged rather than thrown, so a bad cell still yields an object. The values are
 * then readable as strings by index, by column name or as one summary string.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace Google2u {
	[Serializable]
	public class HOCustomerPositionsRow : IGoogle2uRow {
		public HOCustomerPositionsRow(string __STRING_ID,string __Name,string __Position,string __Scale)
		{
			this._Name = __Name.Trim();
			// Empty pieces are dropped, so "3,,4" still gives two parts and parses as (3, 4).
			string[] __Position_Array = __Position.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			if(__Position_Array.Length != 2)
			{
				// A wrong count is only logged, and parsing goes on to read the first two parts; a
				// missing part stays 0.
				Debug.LogError("Incorrect number of parameters for Vector2 in " + __Position);
			}
			// The new array starts as zeros, so a missing or unparsable component leaves that axis
			// at 0.
			float[] __Position_Float_Array = new float[2];
			// The loop reads at most two parts. "1,2,3" logs the count error above and still
			// yields (1, 2), while "5" yields (5, 0).
			for (int i=0; i<2 && i<__Position_Array.Length; ++i) {
				float OutFloat;
				// The invariant culture makes "." the decimal separator, so "0.5" parses the same
				// on every machine locale.
				if(float.TryParse(__Position_Array[i], NumberStyles.Any, CultureInfo.InvariantCulture, out OutFloat))
				{
					__Position_Float_Array[i] = OutFloat;
				}
				else
				{
					Debug.LogError("Error parsing " + __Position + " Component: " + __Position_Array[i] + " parameter " + i + " of variable _Position");
				}
			}
			this._Position.x = __Position_Float_Array [0];
			this._Position.y = __Position_Float_Array [1];
			// Scale is parsed independently of Position with the same rules, so one bad cell does
			// not affect the other.
			string[] __Scale_Array = __Scale.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			if(__Scale_Array.Length != 2)
			{
				Debug.LogError("Incorrect number of parameters for Vector2 in " + __Scale);
			}
			float[] __Scale_Float_Array = new float[2];
			for (int i=0; i<2 && i<__Scale_Array.Length; ++i) {
				float OutFloat;
				if(float.TryParse(__Scale_Array[i], NumberStyles.Any, CultureInfo.InvariantCulture, out OutFloat))
				{
					__Scale_Float_Array[i] = OutFloat;
				}
				else
				{
					Debug.LogError("Error parsing " + __Scale + " Component: " + __Scale_Array[i] + " parameter " + i + " of variable _Scale");
				}
			}
			this._Scale.x = __Scale_Float_Array [0];
			this._Scale.y = __Scale_Float_Array [1];
		}
		
		/// <summary>
		/// Three columns: Name, Position and Scale.
		/// </summary>
		public int Length { get { return 3; }}
		public string this[int i] { get { return GetStringDataByIndex(i); }}
		
		public string GetStringDataByIndex(int index)
		{
			string ret = string.Empty;
			switch(index)
			{
				case 0:ret = this._Name.ToString();break;
				// The text comes from Vector2.ToString, not from the original cell.
				case 1:ret = this._Position.ToString();break;
				case 2:ret = this._Scale.ToString();break;
			}
			return ret;
		}
		
		public string GetStringData(string colID)
		{
			string ret = string.Empty;
			switch(colID)
			{
				// Keys are case-sensitive names without the underscore. An unknown key gives an
				// empty string.
				case "Name":ret = this._Name.ToString();break;
				case "Position":ret = this._Position.ToString();break;
				case "Scale":ret = this._Scale.ToString();break;
			}
			return ret;
		}
		
		public override string ToString()
		{
			string str = string.Empty;
			// All three columns appear in index order, each followed by a space.
			str += "{Name : " + this._Name.ToString() + "} ";
			str += "{Position : " + this._Position.ToString() + "} ";
			str += "{Scale : " + this._Scale.ToString() + "} ";
			return str;
		}
		
		public string _Name;
		public Vector2 _Position;
		public Vector2 _Scale;
	}
}
