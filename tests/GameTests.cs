using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// One class, so the tests run one at a time: the game's statics and the current directory are shared.
public class GameTests {

	StringWriter output = new StringWriter();

	public GameTests() {
		DoorCountVictory.countVictory1 = 0;
		DoorCountVictory.countVictory2 = 0;
		DoorCountVictory.player1 = false;
		DoorCountVictory.player2 = false;
		DoorCountVictory.player1Estan = false;
		DoorCountVictory.player2Estan = false;
		DoorCountVictory.playerEquals = false;
		DoorCountVictory.CountTotalPitos = 0;
		colorswitcherList.countTotal = 0;
		colorswitcherList.EventFinish = false;
		ColorMatcherList.countTotal = 0;
		ColorMatcherList.EventFinish = false;
		System.Console.SetOut(output);
	}

	// Writes a level in Tiled's form: rows of the CSV layer, and objects as "type col row".
	static string WriteLevel(string folder, string[] rows, params string[] objects) {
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

	// Makes a game root holding only this level, loads the game scene there as the start button does, and lets it start.
	static void Play(string[] rows, params string[] objects) {
		string root = Path.Combine(Path.GetTempPath(), "youtopia-tests");
		if (Directory.Exists(root))
			Directory.Delete(root, true);
		WriteLevel(Path.Combine(root, "Assets", "Levels"), rows, objects);
		Directory.SetCurrentDirectory(root);
		Host.Load("Menu");
		Host.Command("start");
	}

	static List<T> All<T>() where T : Component {
		List<T> found = new List<T>();
		foreach (GameObject g in Engine.scene)
			found.AddRange(g.GetComponents<T>());
		return found;
	}

	static Player Player(int number) {
		return GameObject.FindGameObjectWithTag("player_" + number).GetComponent<Player>();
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

	[Fact]
	public void GameSceneBuildsTheLevelAndPlaysTheMusic() {
		Play(new[] { "1,2,1,", "0,3,1" }, "player1 0 0", "player2 2 0", "pito1 1 1", "pito2 2 1");

		Assert.Equal("Game", Application.loadedLevelName);
		List<Tile> tiles = All<Tile>();
		Assert.Equal(5, tiles.Count);
		Tile high = tiles.Find(t => t.position.x == 1 && t.position.z == 1);
		Assert.Equal(2, high.position.y);
		Assert.Equal(1f, high.transform.position.y);
		Assert.DoesNotContain(tiles, t => t.position.x == 0 && t.position.z == 1);
		List<Crystal> crystals = All<Crystal>();
		Assert.Equal(2, crystals.Count);
		Assert.Contains(crystals, c => c.position.x == 1 && c.position.y == 2 && c.position.z == 1 && !c.pito2);
		Assert.Contains(crystals, c => c.position.x == 2 && c.position.z == 1 && c.pito2);
		Assert.Equal(2, Player(2).pos_x);
		Assert.Equal(2, DoorCountVictory.CountTotalPitos);
		Assert.Contains("sound: music", output.ToString());
	}
}
