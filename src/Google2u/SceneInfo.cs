/*
 * Builds the four scenes once into the shared Instance in rowNames order, with unlock levels
 * rising 1, 2, 3, 5 and a normal|challenging exp pair per scene.
 */
using System.Collections.Generic;

namespace Google2u {
	/// <summary>
	/// The hidden-object scenes and the items they drop.
	/// </summary>
	public sealed class SceneInfo {
		public static readonly SceneInfo Instance = new SceneInfo();
		public string [] rowNames = { "SCENE_1", "SCENE_2", "SCENE_3", "SCENE_4" };
		public List<SceneInfoRow> Rows = new List<SceneInfoRow>();

		private SceneInfo()
		{
			// Only the attic passes "TRUE" for the challenging mode; the row parses that text
			// without regard to case.
			Rows.Add( new SceneInfoRow("SCENE_1", "Attic", "Normal", "pen|ink|paper|notebook|ruler", "eraser|pencil|stamp", "TRUE", "CW", "1", "10|25"));
			Rows.Add( new SceneInfoRow("SCENE_2", "Garage", "Normal", "bolt|wrench|screwdriver|wire|oil", "gears|plier", "FALSE", "CP", "2", "12|28"));
			Rows.Add( new SceneInfoRow("SCENE_3", "Jewelry Shop", "Normal", "ribbon|bracelet|brooch|locket", "jade|hairpin", "FALSE", "Mo", "3", "14|31"));
			Rows.Add( new SceneInfoRow("SCENE_4", "Toy Store", "Normal", "blocks|dice|card|kite|balloon|comics", "marbles|dominos|origami", "FALSE", "Up_40", "5", "16|34"));
		}
	}
}
