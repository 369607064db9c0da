// The host's part, the one Unity plays: builds what the Menu and Game scenes and their prefabs hold, loads
// the scene asked for, runs the frames, feeds the typed keys and shows what a screen would show.
// Run it from src/Youtopia, the game's root.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Engine, Input and Application are static, so each Load, frame and command acts on one
/// process-wide scene and one input state.
/// </summary>
public static class Host {

	/// <summary>
	/// At 1/30 s per step, Run(1) advances the scene by 30 frames.
	/// </summary>
	const float frame = 1f / 30;

	// a command, the axis or button it holds for one frame, and the axis' value
	static string[] keys = { "w Joy_Up_1 1", "a Joy_Right_1 -1", "d Joy_Right_1 1", "e Joy_Action_1",
		"i Joy_Up 1", "j Joy_Right -1", "l Joy_Right 1", "o Joy_Action" };

	/// <summary>
	/// This is the name of the scene that was last built. Step compares it with
	/// Application.loadedLevelName to notice when a script has asked for a different scene.
	/// </summary>
	static string loaded;

	/// <summary>
	/// One second runs before the first print so that the menu scripts' first frames have happened.
	/// After that, each input line is one command followed by a printout, until input ends.
	/// </summary>
	static void Main() {
		Load("Menu");
		Run(1);
		Console.Write(State());
		string line;
		while ((line = Console.ReadLine()) != null) {
			Command(line.Trim());
			Console.Write(State());
		}
	}

	/// <summary>
	/// Every object is cleared first. A name other than Menu or Game leaves an empty scene, but it
	/// is still recorded as loaded, so Step will not reload it.
	/// </summary>
	public static void Load(string level) {
		Engine.Clear();
		Application.loadedLevelName = loaded = level;
		if (level == "Menu")
			BuildMenu();
		if (level == "Game")
			BuildGame();
	}

	public static void Command(string line) {
		string[] words = line.Split(' ');
		float seconds;
		// The number is parsed with the invariant culture, so "wait 0.5" means half a second under
		// any locale. "wait x" fails the parse and, matching no key, ends in the help line.
		if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) {
			Run(seconds);
			return;
		}
		// StartGame is called on every object that carries StartGameButton, then a second of
		// frames runs. In the Game scene no object has one, so this only waits.
		if (words[0] == "start") {
			foreach (GameObject g in Engine.scene) {
				if (g.GetComponent<StartGameButton>() != null)
					g.GetComponent<StartGameButton>().StartGame();
			}
			Run(1);
			return;
		}
		// A two-word entry presses a button and a three-word entry sets an axis; "a", for example,
		// sets Joy_Right_1 to -1. The input lasts exactly one Step and is then cleared, so each
		// key is a single-frame press, followed by a second of frames for any move to play out.
		foreach (string k in keys) {
			string[] key = k.Split(' ');
			// The whole trimmed line must match, so "w w" is not a key and gets the help line.
			if (key[0] != line)
				continue;
			if (key.Length == 2)
				Input.buttonsDown.Add(key[1]);
			else
				Input.axes[key[1]] = float.Parse(key[2]);
			Step();
			Input.axes.Clear();
			Input.buttonsDown.Clear();
			Run(1);
			return;
		}
		Console.WriteLine("commands: start; player 1: w a d e; player 2: i j l o; wait N");
	}

	public static void Run(float seconds) {
		// The frame count is rounded, so "wait 0.01" (0.3 frames) runs none and a negative time
		// runs none.
		for (int i = (int)Math.Round(seconds / frame); i > 0; i--)
			Step();
	}

	// one frame, then the scene that a script asked for is loaded, as Unity does at the end of a frame
	static void Step() {
		// A scene change that a script requests during this frame takes effect only after the
		// whole frame has run.
		Engine.Frame(frame);
		if (Application.loadedLevelName != loaded)
			Load(Application.loadedLevelName);
	}

	/// <summary>
	/// Eight tiles at x 0 to 7 share one material and are children of the background.
	/// </summary>
	static void BuildMenu() {
		GameObject background = new GameObject("Background");
		background.AddComponent<MenuRandomizer>();
		Material material = Blank("tile");
		for (int x = 0; x < 8; x++) {
			GameObject tile = NewTile(material);
			tile.transform.position = new Vector3(x, 0, 0);
			tile.transform.parent = background.transform;
		}
		GameObject button = new GameObject("StartButton");
		button.AddComponent<StartGameButton>();
		Engine.Add(background);
		Engine.Add(button);
	}

	/// <summary>
	/// Only master, lookat, camera and the two HUDs enter the scene. Everything assigned to gm is a
	/// template that is never added here.
	/// </summary>
	static void BuildGame() {
		// Each colour is set right after Blank, before CrystalPrefab copies it into a light.
		Material red = Blank("red"), blue = Blank("blue");
		red.color = new Color(1, 0, 0, 1);
		blue.color = new Color(0, 0, 1, 1);

		GameObject master = new GameObject("GameMaster");
		Sound(master, "music");
		GameMaster gm = master.AddComponent<GameMaster>();
		gm.tile_prefab = NewTile(Blank("tile"));
		gm.player_1 = PlayerPrefab("player_1", false, red);
		gm.player_2 = PlayerPrefab("player_2", true, blue);
		// Each crystal gets its own colour as its material and the other player's colour as
		// counterMaterial.
		gm.pito1 = CrystalPrefab("pito1", false, red, blue);
		gm.pito2 = CrystalPrefab("pito2", true, blue, red);
		gm.colorswitcher1 = Sounding<ColorSwitcher>("colorswitcher1", "SFX_switch");
		gm.colorswitcher2 = Sounding<ColorSwitcher>("colorswitcher2", "SFX_switch");
		gm.colormatcher = Sounding<ColorMatcher>("colormatcher", "SFX_match");
		gm.Door_1 = DoorPrefab("Door_1", false);
		gm.Door_2 = DoorPrefab("Door_2", true);

		GameObject lookat = new GameObject("CameraLookat");
		lookat.AddComponent<LookatPlayers>();
		GameObject camera = new GameObject("Camera");
		camera.transform.position = new Vector3(3, 6, -4);
		camera.AddComponent<CameraControl>().cameraLookat = lookat;
		Engine.Add(master);
		Engine.Add(lookat);
		Engine.Add(camera);
		for (int i = 0; i < 2; i++) {
			GameObject hud = new GameObject("HUD");
			hud.AddComponent<Text>();
			// The second HUD, with i equal to 1, is the one marked for player 2.
			hud.AddComponent<TextController>().player2 = i == 1;
			Engine.Add(hud);
		}
	}

	/// <summary>
	/// Materials start opaque white, and their names show up in State's player lines.
	/// </summary>
	static Material Blank(string name) {
		Material material = new Material();
		material.name = name;
		material.color = new Color(1, 1, 1, 1);
		return material;
	}

	static void Sound(GameObject g, string clip) {
		AudioSource source = g.AddComponent<AudioSource>();
		source.clip = new AudioClip();
		source.clip.name = clip;
	}

	static GameObject Sounding<T>(string name, string clip) where T : Component, new() {
		GameObject g = new GameObject(name);
		g.AddComponent<T>();
		Sound(g, clip);
		return g;
	}

	static GameObject NewTile(Material material) {
		GameObject tile = new GameObject("tile");
		tile.tag = "Tile";
		tile.AddComponent<Tile>();
		tile.AddComponent<Renderer>().sharedMaterial = material;
		tile.AddComponent<BoxCollider>();
		return tile;
	}

	/// <summary>
	/// Opposite is given the same value as use_joystick, so player 2 has both set and player 1 has
	/// neither.
	/// </summary>
	static GameObject PlayerPrefab(string tag, bool joystick, Material material) {
		GameObject player = new GameObject(tag);
		player.tag = tag;
		Player script = player.AddComponent<Player>();
		script.use_joystick = joystick;
		script.Opposite = joystick;
		GameObject body = new GameObject("body");
		body.AddComponent<Renderer>().sharedMaterial = material;
		body.transform.parent = player.transform;
		return player;
	}

	static GameObject CrystalPrefab(string name, bool pito2, Material material, Material counter) {
		GameObject crystal = new GameObject(name);
		Crystal script = crystal.AddComponent<Crystal>();
		script.pito2 = pito2;
		script.counterMaterial = counter;
		crystal.AddComponent<Renderer>().sharedMaterial = material;
		crystal.AddComponent<Light>().color = material.color;
		Sound(crystal, "SFX_paintA");
		Sound(crystal, "SFX_paintB");
		return crystal;
	}

	static GameObject DoorPrefab(string name, bool doorCorrect) {
		GameObject door = new GameObject(name);
		door.AddComponent<Door>().doorCorrect = doorCorrect;
		Sound(door, "SFX_doorOpen");
		Sound(door, "SFX_doorClose");
		return door;
	}

	// the scene, as the players' screen would show it
	public static string State() {
		// Cells are keyed as x*1000+z, so a tile at x 2, z 3 gets key 2003. A cell's text is the
		// tile's height followed by "~" when its colour alpha is below 1, otherwise a space: "0 "
		// for an opaque tile at height 0.
		StringBuilder s = new StringBuilder("scene: " + loaded + "\n");
		List<string> hud = new List<string>(), doors = new List<string>();
		Dictionary<int, string> cells = new Dictionary<int, string>();
		int width = 0, depth = 0;
		foreach (GameObject g in Engine.scene) {
			if (g.GetComponent<Text>() != null && g.GetComponent<Text>().text != null)
				hud.Add(g.GetComponent<Text>().text);
			if (g.GetComponent<Door>() != null)
				doors.Add(g.GetComponent<Door>().doorOpen ? "open" : "closed");
			Tile tile = g.GetComponent<Tile>();
			// Tiles without a position are left out, and the grid size is the largest x and z plus
			// one.
			if (tile != null && tile.position != null) {
				width = Math.Max(width, tile.position.x + 1);
				depth = Math.Max(depth, tile.position.z + 1);
				cells[tile.position.x * 1000 + tile.position.z] = tile.position.y + (tile.renderer.material.color.a < 1 ? "~" : " ");
			}
		}
		if (hud.Count > 0)
			s.AppendLine("HUD: " + string.Join(" | ", hud));
		for (int i = 1; i <= 2; i++) {
			GameObject g = GameObject.FindGameObjectWithTag("player_" + i);
			if (g == null)
				continue;
			Player p = g.GetComponent<Player>();
			// The yaw is rounded to quarter turns and brought into 0..3, so 270 and -90 both give
			// 3, which is W in "NESW".
			int facing = ((int)Math.Round(g.transform.eulerAngles.y / 90) % 4 + 4) % 4;
			s.AppendLine("player " + i + ": cell " + p.pos_x + "," + p.pos_z + ", facing " + "NESW"[facing] + ", " + g.GetComponentInChildren<Renderer>().material.name);
			// The first character of the cell text is kept and A or B replaces the rest. The
			// player's cell must already have a tile entry.
			cells[p.pos_x * 1000 + p.pos_z] = cells[p.pos_x * 1000 + p.pos_z][0] + (i == 1 ? "A" : "B");
		}
		if (doors.Count > 0)
			s.AppendLine("doors: " + string.Join(" ", doors));
		// Rows run from the largest z down to 0 and x from left to right, and cells without a tile
		// print as ". ".
		for (int z = depth - 1; z >= 0; z--) {
			s.Append("z=" + z + " ");
			for (int x = 0; x < width; x++)
				s.Append(" " + (cells.ContainsKey(x * 1000 + z) ? cells[x * 1000 + z] : ". "));
			s.AppendLine();
		}
		return s.ToString();
	}
}
