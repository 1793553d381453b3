/*
 * Holds a fixed in-memory table of shop amulets, built once into a single shared instance.
 * rowNames and Rows are parallel lists: GetRow finds a name's position in rowNames and returns the
 * row at that same position in Rows. The amulet-use quest tasks look up a row by AmuletID text and
 * compare its type, so both lists must keep the same names and order for those lookups to reach
 * the right row.
 */
using System.Collections.Generic;

namespace Google2u {
	/// <summary>
	/// The shop's amulets, one row per AmuletID (the row name), in AmuletID order, then its crates.
	/// </summary>
	public sealed class BoosterData {
		/// <summary>
		/// Built when the type is first used; the private constructor keeps this the only instance.
		/// </summary>
		public static readonly BoosterData Instance = new BoosterData();
		/// <summary>
		/// Lookup keys for GetRow. Entry i must name Rows[i], so a name added here needs a row
		/// added at the same position below.
		/// </summary>
		public string [] rowNames = { "Magnifier", "Thermometer", "Compass", "Binocular", "Magnet", "Candy", "Chocolate", "Hamburger", "RorysSandwich", "RorysLunchbox", "TortoiseToken", "PhoenixToken", "StaminaDrink", "FairyPendant", "Chronograph", "Hourglass", "FirstGradeOcha", "ManekiNeko", "CoinBox", "ToyRabbitsFoot", "SheepToken", "BiggerSocks", "SuperLoup", "NanoBatteries", "OwlToken", "Picturesque", "GraduationCap", "ExpressPass", "IsotonicDrink", "Bomb", "Detonator", "ShuffleOrb", "FourLeafClover", "RegularPass", "ExpertTicket", "WoodenCrate" };
		/// <summary>
		/// Filled once by the constructor in rowNames order. The list is public and mutable, and
		/// reordering or appending to it alone breaks the index match with rowNames.
		/// </summary>
		public List<BoosterDataRow> Rows = new List<BoosterDataRow>();

		private BoosterData()
		{
			// Each row gives its name, display name, kind, a TRUE/FALSE flag, an amount with
			// "money" or "gem", an optional condition such as "level:5", a description and its
			// position as text, here 0. Kind "helper" is what HintUseQuestTask matches.
			Rows.Add( new BoosterDataRow("Magnifier", "Magnifier", "helper", "FALSE", "50", "money", "", "Shows one hidden object.", "0"));
			Rows.Add( new BoosterDataRow("Thermometer", "Thermometer", "helper", "FALSE", "60", "money", "", "Tells how close you are to a hidden object.", "1"));
			Rows.Add( new BoosterDataRow("Compass", "Compass", "helper", "FALSE", "80", "money", "", "Points to the nearest hidden object.", "2"));
			Rows.Add( new BoosterDataRow("Binocular", "Binocular", "helper", "FALSE", "100", "money", "", "Shows three hidden objects for a moment.", "3"));
			Rows.Add( new BoosterDataRow("Magnet", "Magnet", "helper", "FALSE", "3", "gem", "", "Pulls one hidden object out of the scene.", "4"));
			// Rows of kind "consumable" are the ones BoosterRefillEnergyQuestTask counts when
			// used.
			Rows.Add( new BoosterDataRow("Candy", "Candy", "consumable", "FALSE", "40", "money", "", "Restores 5 energy.", "5"));
			Rows.Add( new BoosterDataRow("Chocolate", "Chocolate", "consumable", "FALSE", "75", "money", "", "Restores 10 energy.", "6"));
			Rows.Add( new BoosterDataRow("Hamburger", "Hamburger", "consumable", "FALSE", "2", "gem", "", "Restores 20 energy.", "7"));
			Rows.Add( new BoosterDataRow("RorysSandwich", "Rory's Sandwich", "consumable", "FALSE", "3", "gem", "", "Restores 30 energy.", "8"));
			Rows.Add( new BoosterDataRow("RorysLunchbox", "Rory's Lunchbox", "consumable", "FALSE", "5", "gem", "", "Restores 60 energy.", "9"));
			// Kind "booster" is what BoosterUseQuestTask matches.
			Rows.Add( new BoosterDataRow("TortoiseToken", "Tortoise Token", "booster", "FALSE", "5", "gem", "", "Slows the scene timer for an hour.", "10"));
			Rows.Add( new BoosterDataRow("PhoenixToken", "Phoenix Token", "booster", "FALSE", "5", "gem", "", "A second chance in failed scenes for an hour.", "11"));
			Rows.Add( new BoosterDataRow("StaminaDrink", "Stamina Drink", "consumable", "FALSE", "2", "gem", "", "Restores social energy.", "12"));
			Rows.Add( new BoosterDataRow("FairyPendant", "Fairy Pendant", "booster", "FALSE", "6", "gem", "limited:Special_Booster_2", "Scenes cost 20% less energy for an hour.", "13"));
			Rows.Add( new BoosterDataRow("Chronograph", "Chronograph", "booster", "FALSE", "300", "money", "", "Adds 60 seconds to the next timed round.", "14"));
			Rows.Add( new BoosterDataRow("Hourglass", "Hourglass", "booster", "FALSE", "400", "money", "", "Halves the time drain of the next timed round.", "15"));
			Rows.Add( new BoosterDataRow("FirstGradeOcha", "First Grade Ocha", "consumable", "FALSE", "4", "gem", "", "Restores 40 energy.", "16"));
			Rows.Add( new BoosterDataRow("ManekiNeko", "Maneki Neko", "booster", "FALSE", "8", "gem", "", "Earns 50% more coins for an hour.", "17"));
			Rows.Add( new BoosterDataRow("CoinBox", "Coin Box", "booster", "FALSE", "4", "gem", "", "Earns 25% more coins for an hour.", "18"));
			Rows.Add( new BoosterDataRow("ToyRabbitsFoot", "Toy Rabbit's Foot", "booster", "FALSE", "6", "gem", "", "Rare items drop from the next scene.", "19"));
			Rows.Add( new BoosterDataRow("SheepToken", "Sheep Token", "booster", "FALSE", "5", "gem", "", "More items from scenes for an hour.", "20"));
			Rows.Add( new BoosterDataRow("BiggerSocks", "Bigger Socks", "booster", "FALSE", "5", "gem", "", "Bigger drops from the next scene.", "21"));
			Rows.Add( new BoosterDataRow("SuperLoup", "Super Loup", "helper", "FALSE", "150", "money", "level:5", "Shows every hidden object for a moment.", "22"));
			Rows.Add( new BoosterDataRow("NanoBatteries", "Nano Batteries", "helper", "FALSE", "120", "money", "", "Powers the helpers for longer.", "23"));
			Rows.Add( new BoosterDataRow("OwlToken", "Owl Token", "booster", "FALSE", "4", "gem", "", "Earns 25% more exp for an hour.", "24"));
			Rows.Add( new BoosterDataRow("Picturesque", "Picturesque", "booster", "FALSE", "4", "gem", "", "Shows the picture of every object in the next scene.", "25"));
			Rows.Add( new BoosterDataRow("GraduationCap", "Graduation Cap", "booster", "FALSE", "6", "gem", "", "Earns 50% more exp for an hour.", "26"));
			// Rows of kind "event" are the only ones with the flag set to TRUE.
			Rows.Add( new BoosterDataRow("ExpressPass", "Express Pass", "event", "TRUE", "10", "gem", "", "Skips the wait of an event task.", "27"));
			Rows.Add( new BoosterDataRow("IsotonicDrink", "Isotonic Drink", "consumable", "FALSE", "150", "money", "", "Restores 15 energy.", "28"));
			Rows.Add( new BoosterDataRow("Bomb", "Bomb", "helper", "FALSE", "200", "money", "", "Clears the tiles around it in a mini-game.", "29"));
			Rows.Add( new BoosterDataRow("Detonator", "Detonator", "helper", "FALSE", "300", "money", "", "Sets off every bomb on the board.", "30"));
			Rows.Add( new BoosterDataRow("ShuffleOrb", "Shuffle Orb", "helper", "FALSE", "200", "money", "", "Shuffles the board of a mini-game.", "31"));
			Rows.Add( new BoosterDataRow("FourLeafClover", "Four Leaf Clover", "booster", "FALSE", "6", "gem", "", "Items drop more often for an hour.", "32"));
			Rows.Add( new BoosterDataRow("RegularPass", "Regular Pass", "event", "TRUE", "5", "gem", "", "Opens the event's regular rewards.", "33"));
			Rows.Add( new BoosterDataRow("ExpertTicket", "Expert Ticket", "event", "TRUE", "8", "gem", "", "Plays an event scene in expert mode.", "34"));
			// The last row, at position 35, is the only crate, and its name also closes rowNames.
			Rows.Add( new BoosterDataRow("WoodenCrate", "Wooden Crate", "crate", "FALSE", "10", "gem", "", "A sturdy crate for your storage.", "35"));
		}

		/// <summary>
		/// Exact, case-sensitive search: GetRow("Candy") finds index 5 and returns Rows[5], while
		/// "candy" or an unknown name gives -1 and returns null.
		/// </summary>
		public BoosterDataRow GetRow(string in_RowString)
		{
			int idx = System.Array.IndexOf(rowNames, in_RowString);
			return idx >= 0 ? Rows[idx] : null;
		}
	}
}
