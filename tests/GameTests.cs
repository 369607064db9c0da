/*
 * Runs the game end to end on the stub engine. Most tests write a small Tiled level into a temp
 * folder, point Application.streamingAssetsPath at it, load the menu and send the start command
 * through Host, then send key commands and assert on the components in Engine.scene. The
 * constructor resets the game's static counters and flags and sends the console to output, where
 * the stubs' "sound:" and "log:" lines can be searched.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// One class, so the tests run one at a time: the game's statics and the current directory are shared.
public class GameTests {

	/// <summary>
	/// Collects all that the stubs write with Console.WriteLine, so a played clip shows up as
	/// "sound: " followed by its name.
	/// </summary>
	StringWriter output = new StringWriter();

	/// <summary>
	/// xUnit makes a new instance for each test, so these resets run before every one; without
	/// them, values that an earlier test left in the game's statics would carry into the next.
	/// </summary>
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
		// Width is the column count of the first row once a trailing comma is trimmed, and height
		// is the row count: for "1,0," and "3,2" both are 2.
		string size = "width=\"" + rows[0].TrimEnd(',').Split(',').Length + "\" height=\"" + rows.Length + "\"";
		string xml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<map " + size + ">\n <layer name=\"ground\" " + size + ">\n  <data encoding=\"csv\">\n"
			+ string.Join("\n", rows) + "\n</data>\n </layer>\n <objectgroup name=\"objects\">\n";
		for (int i = 0; i < objects.Length; i++) {
			string[] o = objects[i].Split(' ');
			// Positions are in pixels, 32 per cell, and the name adds the object's one-based
			// index: "pito2 2 1" given fourth becomes id 4, name "pito24", x 64, y 32.
			xml += "  <object id=\"" + (i + 1) + "\" name=\"" + o[0] + (i + 1) + "\" type=\"" + o[0] + "\" x=\"" + int.Parse(o[1]) * 32 + "\" y=\"" + int.Parse(o[2]) * 32 + "\"/>\n";
		}
		Directory.CreateDirectory(folder);
		string path = Path.Combine(folder, "level.tmx");
		File.WriteAllText(path, xml + " </objectgroup>\n</map>\n");
		return path;
	}

	// Makes a StreamingAssets folder holding only this level, loads the game scene as the start button does, and lets it start.
	static void Play(string[] rows, params string[] objects) {
		string root = Path.Combine(Path.GetTempPath(), "youtopia-tests");
		if (Directory.Exists(root))
			Directory.Delete(root, true);
		WriteLevel(Path.Combine(root, "Levels"), rows, objects);
		Application.streamingAssetsPath = root;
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
		// When no object has the tag, the stub gives null and the GetComponent call throws.
		return GameObject.FindGameObjectWithTag("player_" + number).GetComponent<Player>();
	}

	static string Colour(int player) {
		// Reading material gives the first Renderer found its own copy, which in the stub keeps
		// the original name, such as "red" or "blue".
		return Player(player).gameObject.GetComponentInChildren<Renderer>().material.name;
	}

	[Fact]
	public void LoadXMLLevelReadsHeightsHolesAndObjects() {
		GameMaster gm = new GameMaster();
		gm.ListRandomLevel.Add(WriteLevel(Path.Combine(Path.GetTempPath(), "youtopia-xml"), new[] { "1,0,", "3,2" }, "colormatcher 1 1"));

		BigMap map = gm.LoadXMLLevel();

		// One of the four cells is 0, so three fragments; Horizontal is expected to be the column,
		// vertical the row, and the elevation one below the CSV value (3 gives 2).
		Assert.Equal(3, map.listMapFragments.Count);
		fragmentMap hole = map.listMapFragments.Find(f => f.Horizontal == 1 && f.vertical == 0);
		Assert.Null(hole);
		fragmentMap high = map.listMapFragments.Find(f => f.Horizontal == 0 && f.vertical == 1);
		Assert.Equal(2, high.Elevation);
		fragmentMap matcher = map.listMapFragments.Find(f => f.Horizontal == 1 && f.vertical == 1);
		Assert.Equal(1, matcher.Elevation);
		Assert.Equal("colormatcher", matcher.objetGame.typeObjet);
		Assert.Equal("colormatcher1", matcher.objetGame.name);
		Assert.Null(map.listMapFragments.Find(f => f.Horizontal == 0 && f.vertical == 0).objetGame);
	}

	[Fact]
	public void MenuTilesRiseAndTheStartButtonLoadsTheGame() {
		Host.Load("Menu");
		Host.Run(1);
		Assert.Contains(All<Tile>(), t => t.position.y > 0);

		Play(new[] { "1,1" }, "player1 0 0", "player2 1 0");

		Assert.Equal("Game", Application.loadedLevelName);
	}

	[Fact]
	public void LoadLevelArchiveListsEachLevelAtMostOnce() {
		string root = Path.Combine(Path.GetTempPath(), "youtopia-archive");
		for (int i = 0; i < 3; i++)
			File.Move(WriteLevel(Path.Combine(root, "Levels"), new[] { "1" }), Path.Combine(root, "Levels", i + ".tmx"), true);
		// a built player: its levels are in its StreamingAssets, and the current directory holds no Assets
		Application.streamingAssetsPath = root;
		// The directory is not restored afterwards, so later tests run with this folder as their
		// current directory.
		Directory.SetCurrentDirectory(root);

		for (int run = 0; run < 20; run++) {
			GameMaster gm = new GameMaster();
			gm.LoadLevelArchive();
			Assert.NotEmpty(gm.ListRandomLevel);
			Assert.Equal(gm.ListRandomLevel.Count, new HashSet<string>(gm.ListRandomLevel).Count);
			Assert.All(gm.ListRandomLevel, level => Assert.EndsWith(".tmx", level));
		}
	}

	[Fact]
	public void GameSceneBuildsTheLevelAndPlaysTheMusic() {
		Play(new[] { "1,2,1,", "0,3,1" }, "player1 0 0", "player2 2 0", "pito1 1 1", "pito2 2 1");

		List<Tile> tiles = All<Tile>();
		// Six cells with one 0 leave five tiles; the tile at column 1, row 1 is written 3, so it
		// is expected at height 2 and world y 1.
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

	[Fact]
	public void PlayersWalkOnKeysAndJoystick() {
		Play(new[] { "1,1,1,", "1,1,1" }, "player1 0 0", "player2 2 0");

		Host.Command("w");
		Host.Command("d");
		Host.Command("w");
		Host.Command("j");
		Host.Command("i");

		Assert.Equal(1, Player(1).pos_x);
		Assert.Equal(1, Player(1).pos_z);
		Assert.Equal(new Vector3(1, 0.3f, 1), Player(1).transform.position);
		Assert.Equal(90f, Player(1).transform.eulerAngles.y);
		Assert.Equal(1, Player(2).pos_x);
		Assert.Equal(0, Player(2).pos_z);
	}

	[Fact]
	public void NoStepIntoAHoleOrAcrossTwoHeights() {
		// Player 1 starts on a cell written 1; (0,1) is 0, a hole, and (1,0) is written 3, two
		// above, so player 1 is expected to stay at (0,0).
		Play(new[] { "1,3,", "0,1" }, "player1 0 0", "player2 1 1");

		Host.Command("w");
		Host.Command("d");
		Host.Command("w");

		Assert.Equal(0, Player(1).pos_x);
		Assert.Equal(0, Player(1).pos_z);
	}

	[Fact]
	public void Player1RaisesAndPlayer2LowersTheTileAheadUntilItGoesBack() {
		Play(new[] { "1,1,2,", "1,1,2" }, "player1 0 0", "player2 2 0");

		Host.Command("d");
		Host.Command("e");
		Host.Command("o");

		Tile raised = All<Tile>().Find(t => t.position.x == 1 && t.position.z == 0);
		Tile lowered = All<Tile>().Find(t => t.position.x == 2 && t.position.z == 1);
		// Tile (1,0) is written 1 and so starts at height 0, and tile (2,1) is written 2 and
		// starts at 1; each is expected to move one step, then return after the wait.
		Assert.Equal(1, raised.position.y);
		Assert.Equal(0.5f, raised.transform.position.y);
		Assert.Equal(0, lowered.position.y);
		Host.Command("wait 10");
		Assert.Equal(0, raised.position.y);
		Assert.Equal(0f, raised.transform.position.y);
		Assert.Equal(1, lowered.position.y);
	}

	[Fact]
	public void TileActionDoesNothingOnSomethingAheadOrAnotherHeight() {
		Play(new[] { "1,2,1,", "1,1,1" }, "player1 0 0", "player2 2 0", "pito1 0 1");

		Host.Command("e");
		Host.Command("d");
		Host.Command("e");

		Assert.Equal(0, All<Tile>().Find(t => t.position.x == 0 && t.position.z == 1).position.y);
		Assert.Equal(1, All<Tile>().Find(t => t.position.x == 1 && t.position.z == 0).position.y);
	}

	[Fact]
	public void SteppingOnACrystalOfTheOtherColourRepaintsItAndCountsIt() {
		Play(new[] { "1,1,", "1,1" }, "player1 0 0", "player2 1 0", "pito2 0 1");
		Crystal crystal = All<Crystal>()[0];

		Host.Command("w");

		Assert.False(crystal.pito2);
		Assert.Equal("red", crystal.renderer.material.name);
		Assert.Equal(1f, crystal.GetComponent<Light>().color.r);
		Assert.Contains("sound: SFX_paintB", output.ToString());
		Assert.Equal(new[] { "Player 1: 1", "Player 2: 0" }, All<UnityEngine.UI.Text>().ConvertAll(t => t.text));
		Assert.NotEqual(0.5f, crystal.transform.position.y);
		Assert.NotEqual(0f, crystal.transform.eulerAngles.y);
	}

	[Fact]
	public void DoorsOpenWhenAllCrystalsShareAColourAndAnOpenDoorEndsTheLevel() {
		Play(new[] { "1,1,", "1,1,", "1,1" }, "player1 0 0", "player2 1 0", "pito2 0 1", "door1 0 2", "door2 1 2");

		Host.Command("w");

		Assert.All(All<Door>(), door => Assert.True(door.doorOpen));
		Assert.Contains("sound: SFX_doorOpen", output.ToString());
		Host.Command("w");
		// The second w takes player 1 onto the open door at (0,2), which is expected to load the
		// scene named "both".
		Assert.Equal("both", Application.loadedLevelName);
	}

	[Fact]
	public void DoorsCloseAgainWhenACrystalIsRepaintedBack() {
		Play(new[] { "1,1,", "1,1,", "1,1" }, "player1 0 0", "player2 1 1", "pito2 0 1", "pito1 1 2", "door1 0 2");

		Host.Command("w");
		Assert.True(All<Door>()[0].doorOpen);
		Host.Command("i");

		Assert.False(All<Door>()[0].doorOpen);
		Assert.Contains("sound: SFX_doorClose", output.ToString());
	}

	[Fact]
	public void OnceTheMatcherMadeTheColoursEqualBothPlayersOnDoorsLoadOnewin() {
		Play(new[] { "1,1,1,", "1,1,1,", "1,1,1" }, "player1 0 0", "player2 1 0", "pito2 2 0", "colormatcher 0 1", "colormatcher 1 1", "door2 0 2", "door1 1 2");

		Host.Command("w");
		Host.Command("i");
		Host.Command("w");

		// After three moves only player 1 stands on a door, so Game is still the scene asked for;
		// player 2's step onto the other door then loads onewin.
		Assert.Equal("Game", Application.loadedLevelName);
		Host.Command("i");
		Assert.Equal("onewin", Application.loadedLevelName);
	}

	[Fact]
	public void BothPlayersOnSwitchersSwapColours() {
		Play(new[] { "1,1,", "1,1" }, "player1 0 0", "player2 1 0", "colorswitcher1 0 1", "colorswitcher2 1 1");

		Host.Command("w");
		Host.Command("i");

		Assert.True(Player(1).Opposite);
		Assert.False(Player(2).Opposite);
		Assert.Equal("blue", Colour(1));
		Assert.Equal("red", Colour(2));
		Assert.Contains("sound: SFX_switch", output.ToString());
	}

	[Fact]
	public void MatcherGivesTheMoversColourThenChangesBothWhenTheyMatch() {
		Play(new[] { "1,1,", "1,1,", "1,1" }, "player1 0 0", "player2 1 0", "colormatcher 0 1", "colormatcher 1 1");

		Host.Command("w");
		Host.Command("i");

		Assert.True(DoorCountVictory.playerEquals);
		Assert.True(Player(1).Opposite);
		Assert.Equal("blue", Colour(1));
		Host.Command("w");
		Host.Command("d");
		Host.Command("d");
		Host.Command("w");
		Assert.False(Player(1).Opposite);
		Assert.False(Player(2).Opposite);
		Assert.Equal("red", Colour(1));
		Assert.Equal("red", Colour(2));
	}

	[Fact]
	public void CameraLooksAtThePlayersAndATileInFrontOfOneGoesSeeThrough() {
		Play(new[] { "1,1,1,", "1,3,1,", "1,1,1" }, "player1 1 2", "player2 0 0");

		Vector3 midpoint = Vector3.Lerp(Player(1).transform.position, Player(2).transform.position, 0.5f);
		Assert.Equal(midpoint, All<LookatPlayers>()[0].transform.position);
		// Only the tile at (1,1), written 3 and next to player 1 at (1,2), is expected half
		// transparent; every other tile keeps alpha 1.
		foreach (Tile tile in All<Tile>())
			Assert.Equal(tile.position.x == 1 && tile.position.z == 1 ? 0.5f : 1f, tile.renderer.material.color.a);
	}
}
