using System.IO;
using Xunit;

public class LevelTests {

	// Writes a level in Tiled's form: rows of the CSV layer, and objects as "type col row".
	public static string WriteLevel(string folder, string[] rows, params string[] objects) {
		string size = "width=\"" + rows[0].TrimEnd(',').Split(',').Length + "\" height=\"" + rows.Length + "\"";
		string xml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<map " + size + ">\n <layer name=\"ground\" " + size + ">\n  <data encoding=\"csv\">\n"
			+ string.Join("\n", rows) + "\n</data>\n </layer>\n <objectgroup name=\"objects\">\n";
		for (int i = 0; i < objects.Length; i++) {
			string[] o = objects[i].Split(' ');
			xml += "  <object id=\"" + (i + 1) + "\" name=\"" + o[0] + (i + 1) + "\" type=\"" + o[0] + "\" x=\"" + int.Parse(o[1]) * 32 + "\" y=\"" + int.Parse(o[2]) * 32 + "\"/>\n";
		}
		Directory.CreateDirectory(folder);
		string path = Path.Combine(folder, "level.tmx");
		File.WriteAllText(path, xml + " </objectgroup>\n</map>\n");
		return path;
	}

	[Fact]
	public void LoadXMLLevelReadsHeightsHolesAndObjects() {
		GameMaster gm = new GameMaster();
		gm.ListRandomLevel.Add(WriteLevel(Path.Combine(Path.GetTempPath(), "youtopia-xml"), new[] { "1,0,", "3,2" }, "colormatcher 1 1"));

		BigMap map = gm.LoadXMLLevel();

		Assert.Equal(3, map.listMapFramgents.Count);
		fragmentMap hole = map.listMapFramgents.Find(f => f.Horizontal == 1 && f.vertical == 0);
		Assert.Null(hole);
		fragmentMap high = map.listMapFramgents.Find(f => f.Horizontal == 0 && f.vertical == 1);
		Assert.Equal(2, high.Elevation);
		fragmentMap matcher = map.listMapFramgents.Find(f => f.Horizontal == 1 && f.vertical == 1);
		Assert.Equal(1, matcher.Elevation);
		Assert.Equal("colormatcher", matcher.objetGame.typeObjet);
		Assert.Equal("colormatcher1", matcher.objetGame.name);
		Assert.Null(map.listMapFramgents.Find(f => f.Horizontal == 0 && f.vertical == 0).objetGame);
	}
}
