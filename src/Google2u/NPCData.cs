/*
 * Builds the three NPC trade offers once into the shared Instance, in rowNames order; each row
 * gives number, portrait number, character, line, demands and rewards.
 */
using System.Collections.Generic;

namespace Google2u {
	/// <summary>
	/// The trade offers NPCs make on the map.
	/// </summary>
	public sealed class NPCData {
		public static readonly NPCData Instance = new NPCData();
		public string [] rowNames = { "NPC_1", "NPC_2", "NPC_3" };
		public List<NPCDataRow> Rows = new List<NPCDataRow>();

		private NPCData()
		{
			// Entries read "amount name", such as "5 lumber", one per pipe-separated part.
			Rows.Add( new NPCDataRow("NPC_1", "1", "1", "Ryan", "The old shed needs fixing. Can you spare some materials?", "5 lumber|3 nails", "1 quill|100 money"));
			Rows.Add( new NPCDataRow("NPC_2", "2", "2", "Rory", "I'm starving! Got anything to trade for my lunch?", "100 money", "1 rory's sandwich"));
			Rows.Add( new NPCDataRow("NPC_3", "3", "3", "Lily", "I'm writing a letter. Could you bring me a pen and some ink?", "1 pen|1 ink", "1 necklace|2 gem"));
		}
	}
}
