/*
 * Builds a level and applies its board rules. Start shuffles the .tmx files found under
 * StreamingAssets/Levels, parses one into a BigMap, spawns a tile for each grid cell and an object
 * for each cell that carries one, then stores the crystal total in DoorCountVictory and starts the
 * music. After setup, IsObjectThere reports whether a cell is blocked, CheckForObject applies the
 * effect of the cell a player landed on, and Exit drops a player's hold on a switcher or matcher.
 * Cross-object state lives in the static classes DoorCountVictory, colorswitcherList and
 * ColorMatcherList.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml;
using System.IO;


public class GameMaster : MonoBehaviour {
	
	public GameObject tile_prefab;
	public GameObject player_1;
	public GameObject player_2;

	/// <summary>
	/// Set in CreateObject. IsObjectThere and CheckForObject read pos_x and pos_z from both, so the
	/// level must spawn both players.
	/// </summary>
	Player script_1;
	Player script_2;

	public GameObject colorswitcher1;
	public GameObject colorswitcher2;

	public GameObject colormatcher;

	public GameObject Door_1;
	public GameObject Door_2;


	Color colorPitosRojo;
	

	Color colorPitosAzul;

	public GameObject pito1;
	public GameObject pito2;

	/// <summary>
	/// Number of crystals of both colors spawned, copied to DoorCountVictory.CountTotalPitos at the
	/// end of Start.
	/// </summary>
	int countPitos = 0;


	//TileMake Level
	List<Transform> tiles = new List<Transform>();
	/// <summary>
	/// Crystals, switchers, matchers and doors in spawn order. Players and tiles are kept
	/// elsewhere; the query methods scan this list from the start.
	/// </summary>
	List<GameObject> objects = new List<GameObject>();

	//List Objects
	public List<string> ListRandomLevel = new List<string>();

	/// <summary>
	/// Static, so all instances share the last loaded map; Start replaces it.
	/// </summary>
	public static BigMap map = new BigMap ();

	/// <summary>
	/// Index of the ListRandomLevel entry that LoadXMLLevel loads next. Each call advances it by
	/// one.
	/// </summary>
	private int Level = 0;



	// Use this for initialization
	void Start () {

		// Must run before LoadXMLLevel, which indexes ListRandomLevel. If no .tmx files are found,
		// the list stays empty and that indexing throws.
		LoadLevelArchive ();

		map = LoadXMLLevel ();

		#region LoadMap Level

		for (int i = 0; i < map.listMapFragments.Count; i++) {

			Vector3 pos;
			// The map column becomes world x, elevation becomes y and the map row becomes z, at
			// one world unit per cell.
			pos = new Vector3(map.listMapFragments[i].Horizontal, map.listMapFragments[i].Elevation, map.listMapFragments[i].vertical);

			UnityEngine.Object tile;

			tile =  UnityEngine.Object.Instantiate(tile_prefab, pos, Quaternion.identity);
			// Kept for GetTileIn, which searches this list.
			tiles.Add ((((GameObject)tile).transform));


			((GameObject)tile).transform.parent = this.transform;

			ObjetsGame objectMap;
			if((objectMap = map.listMapFragments[i].objetGame) != null){

				CreateObject(objectMap,pos);

			}
		}

		audioBGM =  GetComponent<AudioSource> ();

		audioBGM.Play ();

		// Set after the loop so it holds the total of both colors. CreateObject also counted each
		// crystal in countVictory1 or countVictory2, so their sum equals this total at level
		// start; for example, two pito1 and one pito2 give 3 = 2 + 1.
		DoorCountVictory.CountTotalPitos = countPitos;

		#endregion
	}

	/// <summary>
	/// Spawns the prefab that matches the type string, lifted 0.3 above the tile for players and
	/// 0.5 for everything else. An unknown type spawns nothing.
	/// </summary>
	void CreateObject(ObjetsGame obj,Vector3 pos){


		UnityEngine.Object ob = null;
		Player script = null;
		switch (obj.typeObjet) {
		case "player1":
			pos.y = pos.y + 0.3f;
			ob =UnityEngine.Object.Instantiate(player_1, pos, Quaternion.identity);
			script = ((GameObject)ob).GetComponent<Player>();
			script.game_master = this.gameObject;
			script.SetStart(pos);

			// Players stay out of the objects list and are tracked here; their starting material
			// is saved for the color-swap rules.
			script_1 = script;
			
			Player1Material = script_1.gameObject.GetComponentInChildren<Renderer>().renderer.material;

			break;

		case "player2":
			pos.y = pos.y +0.3f;			
			ob =UnityEngine.Object.Instantiate(player_2, pos, Quaternion.identity);
			script  = ((GameObject)ob).GetComponent<Player>();
			script.game_master = this.gameObject;
			script.SetStart(pos);

			script_2 = script;

			
			Player2Material= script_2.gameObject.GetComponentInChildren<Renderer>().renderer.material;
			break;

		case "pito1":
			pos.y = pos.y + 0.5f;			
			ob = UnityEngine.Object.Instantiate (pito1, pos, Quaternion.identity);
			objects.Add(((GameObject)ob));

			// Each crystal counts toward the total and toward the counter of its starting color.
			// Crystal.Convert later moves one unit between the two counters, so their sum stays
			// equal to the total.
			countPitos++;				

			DoorCountVictory.countVictory1 ++;

			break;

		case "pito2":
          
			pos.y = pos.y + 0.5f;			
			ob = UnityEngine.Object.Instantiate (pito2, pos, Quaternion.identity);
			objects.Add(((GameObject)ob));

			countPitos++;				
			DoorCountVictory.countVictory2 ++;
			break;


		case "colorswitcher1":
			pos.y = pos.y + 0.5f;			
			ob = UnityEngine.Object.Instantiate (colorswitcher1, pos, Quaternion.identity);
			ob.name = obj.name;

			objects.Add(((GameObject)ob));


			break;

		case "colorswitcher2":
			pos.y = pos.y + 0.5f;			
			ob = UnityEngine.Object.Instantiate (colorswitcher2, pos, Quaternion.identity);
			ob.name = obj.name;
			objects.Add(((GameObject)ob));

			break;
	
		case "colormatcher":
			pos.y = pos.y + 0.5f;			
			ob = UnityEngine.Object.Instantiate (colormatcher, pos, Quaternion.identity);
			ob.name = obj.name;

			objects.Add(((GameObject)ob));

			break;	
		case "door1":
			pos.y = pos.y + 0.5f;			
			ob = UnityEngine.Object.Instantiate (Door_1, pos, Quaternion.identity);
			
			objects.Add(((GameObject)ob));
			
			break;

		case "door2":
			pos.y = pos.y + 0.5f;			
			ob = UnityEngine.Object.Instantiate (Door_2, pos, Quaternion.identity);
			
			objects.Add(((GameObject)ob));
			break;


		}


	}

	// Given logic position, find the tile GameObject with the script
	public GameObject GetTileIn( int _x , int _z){
		
		// Linear search that compares only x and z of each Tile component's position. It returns
		// the first match, or null if no tile is on that cell.
		for(int i = 0; i<tiles.Count; i++){
			
			Transform t = tiles[i];
			
			Tile script = t.GetComponent<Tile>();
			
			if(script.position.x == _x && script.position.z == _z){
				
				
				return t.gameObject;
				
				
			}
		}
		
		return null;
	}
	
	//Test if exist Object other than tiles in x and z value
	public bool IsObjectThere(int _x, int _z){

		// An object blocks only through a Crystal, ColorSwitcher or ColorMatcher component. If it
		// carries several, the one checked last supplies the position; an object with none of them
		// never blocks.
		for (int i=0; i<objects.Count; i++){
			GameObject o = objects[i];


			Crystal scriptCrys = o.GetComponent<Crystal>();
			ColorSwitcher scrip = o.GetComponent<ColorSwitcher>();
			ColorMatcher scripMatch = o.GetComponent<ColorMatcher>();

			IntVector3 pos= null;

			if(scriptCrys != null){
				pos = scriptCrys.position;
			}

			if(scrip != null){
				pos = scrip.position;
			}

			if(scripMatch != null){
				pos = scripMatch.position;
			}
			
			if(pos !=null && pos.x == _x && pos.z == _z){
				return true;
			}
			
		}

		// A player standing on the cell also blocks it.
		if (script_1.pos_x == _x && script_1.pos_z== _z) {
			
			return true;
		}	
		if (script_2.pos_x == _x && script_2.pos_z== _z) {
				
				return true;
		}

		return false; 
	}


	public GameObject CheckForObject( int _x, int _z, bool player2 )	{
		// Reset on each call. It is set when a matcher recolors a player, and after that no later
		// matcher in the same scan applies its rule.
		bool colorAzulAzul = false;
		// Objects are visited in list order. The object on (_x,_z) applies its effect, while
		// switchers and matchers elsewhere are released if their player has left.
		for (int i=0; i<objects.Count; i++){
			GameObject o = objects[i];

			//detect a crystal
			Crystal script = o.GetComponent<Crystal>();
			
			ColorSwitcher scrip = o.GetComponent<ColorSwitcher>();
			
			ColorMatcher scripMatch = o.GetComponent<ColorMatcher>();


			Door scripDoor = o.GetComponent<Door>();

			if(scripDoor !=null){
				//Door
				if(scripDoor.position.x == _x && scripDoor.position.z== _z){

					// which player stands on a door
					if(script_1.pos_x == _x && script_1.pos_z == _z){
						// Records which players stand on this door; nothing in this method clears
						// these flags.
						DoorCountVictory.player1Estan = true;
					}
					if(script_2.pos_x == _x && script_2.pos_z == _z){
						DoorCountVictory.player2Estan = true;
					}

					// check door is permit 
					if(DoorCountVictory.CountTotalPitos == DoorCountVictory.countVictory1){
						// player1 and player2 are set by Door.VerificateOpenDoor once every
						// crystal has the first or second color, which is also when the door
						// opens.
						if(DoorCountVictory.player1){
							

							// if the two player end, open the door and they can go victory or crash 
								if(scripDoor.GoVictoryEquals(player2)){
								// GoVictoryEquals needs playerEquals from the matcher rule and
								// both players on doors; when it holds, the onewin scene loads.
								if(DoorCountVictory.player1Estan && DoorCountVictory.player2Estan ){
								Application.LoadLevel("onewin");
								}
							}else if(scripDoor.doorCorrect == player2){

								
								// Reached when the matcher condition fails. Landing on a door
								// whose doorCorrect equals the lander's player2 flag loads the
								// both scene; in the second-color branch below, the test is
								// inverted.
								Application.LoadLevel("both");
								
							}
						}
						
					}else if(DoorCountVictory.CountTotalPitos == DoorCountVictory.countVictory2){
						// Same rules, applied when every crystal has the second color.
						if(DoorCountVictory.player2){
								if(scripDoor.GoVictoryEquals(player2)){
								if(DoorCountVictory.player1Estan && DoorCountVictory.player2Estan ){
								Application.LoadLevel("onewin");
								}

							}else if(scripDoor.doorCorrect != player2){
								
								Application.LoadLevel("both");
								
							}

						}
						
					}

				}
				
			}
			
			
			// A switcher is claimed the first time a player stands on it. countTotal rises by one
			// and use marks the switcher, so standing still does not count it twice.
			if(scrip !=null){
				if(scrip.position.x == _x && scrip.position.z == _z){

					// pass for all player 
					if(!scrip.use){
						colorswitcherList.countTotal++;
						scrip.use = true;
						scrip.playerUse = true;

					}



					// When two switchers are occupied at once, the players swap materials and each
					// runs colorswitch; EventFinish blocks a repeat until a switcher is released.
					// Example: player 1 on one switcher makes the count 1, and player 2 stepping
					// on the other makes it 2 and triggers the swap.
					if(!colorswitcherList.EventFinish){
						if(colorswitcherList.countTotal == 2){
							// colorswitch, both players swap colors
							colorswitcherList.EventFinish = true;


							script_1.gameObject.GetComponentInChildren<Renderer>().renderer.material = Player2Material;
							script_2.gameObject.GetComponentInChildren<Renderer>().renderer.material = Player1Material;
							
							script_1.colorswitch();
							script_2.colorswitch();

							scrip.SoundMatcher();
						}
					}

				}else if(scrip.use && !scrip.playerUse){

					// Release: a switcher on another cell whose playerUse was cleared by Exit
					// gives back its count and re-arms the swap. This happens only on a
					// CheckForObject call that runs after Exit.
					colorswitcherList.countTotal--;

					scrip.use = false;

					colorswitcherList.EventFinish = false;
				}

			}
			

			if(scripMatch != null){

				// Matchers are claimed and released the same way as switchers, counted in
				// ColorMatcherList.
				if(scripMatch.position.x == _x && scripMatch.position.z == _z){

					// pass for all player 
					if(!scripMatch.use){
						ColorMatcherList.countTotal++;
						scripMatch.use = true;
						scripMatch.playerUse = true;
						


					}



					if(!ColorMatcherList.EventFinish){
						
						// With two matchers occupied, the outcome depends on whether the players'
						// Opposite values differ.
						if(ColorMatcherList.countTotal == 2){
							// cambiar los materiales de los jugadores
							if(colorAzulAzul == false){
							ColorMatcherList.EventFinish = true;
							
							
							// one is red the other is blue, you won
							if(script_1.Opposite != script_2.Opposite){
							
								//is player blue?
								if(scripMatch.position.x == script_1.pos_x && scripMatch.position.z == script_1.pos_z ){
									
									// Different colors: the player not on this matcher takes the
									// starting material of the player who is on it, and runs
									// colorswitch.
									script_2.gameObject.GetComponentInChildren<Renderer>().renderer.material = Player1Material;
									
									
									script_2.colorswitch();
									Debug.Log("Entro el azul");
									colorAzulAzul = true;
									
								}

								//is player red?
								if(scripMatch.position.x == script_2.pos_x && scripMatch.position.z == script_2.pos_z ){
									
									script_1.gameObject.GetComponentInChildren<Renderer>().renderer.material = Player2Material;
									
									
									script_1.colorswitch();
									colorAzulAzul = true;
									Debug.Log("Entro el rojo");
								}
								
								
								// Read by Door.GoVictoryEquals, so from now on two players
								// standing on doors can reach the onewin scene.
								DoorCountVictory.playerEquals = true;
								
								// play sound
								scripMatch.SoundMatcher();
							}else{
								//red or red or blue or blue
								Debug.Log ("Master Race");
								// Same colors: if player 1 currently wears Player1Material, both
								// players get Player2Material; otherwise both get Player1Material.
								// Then each runs colorswitch.
								if(script_1.gameObject.GetComponentInChildren<Renderer>().renderer.material == Player1Material){
									
									
									script_2.gameObject.GetComponentInChildren<Renderer>().renderer.material = Player2Material;
									
									script_1.gameObject.GetComponentInChildren<Renderer>().renderer.material = Player2Material;
								}else{
									script_2.gameObject.GetComponentInChildren<Renderer>().renderer.material = Player1Material;
									
									script_1.gameObject.GetComponentInChildren<Renderer>().renderer.material = Player1Material;
									
								}
								
								script_1.colorswitch();
								script_2.colorswitch();
								scripMatch.SoundMatcher();
							}
						}
					}
					}

				}else if(scripMatch.use && !scripMatch.playerUse){
					

					ColorMatcherList.countTotal--;
					
					scripMatch.use = false;
					
					ColorMatcherList.EventFinish = false;
					
				}
				
			}
			
			
			//if there is a crystal
			if(script!= null){
				// A crystal is converted only when its pito2 flag differs from the lander's
				// player2 flag. Either way the method returns here, so objects later in the list
				// are not visited on this call.
				if(script.position.x == _x && script.position.z == _z){
					//Is the player in the right color crystal?
					
					if((player2==true && script.pito2== false) || (player2 ==false && script.pito2 == true)){
						//false
						script.Convert();	
					}
					
					return null;
					
				}
			}
			
			
			
		}
		
		// The method always returns null; it works only through its side effects.
		return null;
		
	}


	public void LoadLevelArchive(){
		// Get Directory StreamingAssets, which a built player holds as it is
		string myRootPath = Application.streamingAssetsPath;
		// Get Files from directory Levels in StreamingAssets
		string[] ArrayLevels = Directory.GetFiles (myRootPath + "/Levels", "*.tmx");

		List<String> levelsArchives = new List<string> ();

		// Convert Array in List
		for (int i=0; i < ArrayLevels.Length; i++) {
						levelsArchives.Add (ArrayLevels [i]);
				}

		// Create Random Variable
		List<int> RandomIndex = new List<int> ();
		bool toExit = false;
		System.Random random = new System.Random ();


		// Shuffles by drawing one random index per file. A repeated draw is dropped rather than
		// redrawn, so ListRandomLevel holds each file at most once and can hold fewer than all of
		// them.
		for (int i=0; i < levelsArchives.Count; i++) {

			// Random Index 
			int KeyIndex = random.Next (0, levelsArchives.Count);

			// Compare all Random index and key to not repeat
			for (int a =0; a < RandomIndex.Count; a++) {
				
				if (KeyIndex == RandomIndex[a]) {
					toExit = true;
				}
			}

			// If don't exit then add and continue the ramdom
			if (!toExit) {
				RandomIndex.Add(KeyIndex);
				ListRandomLevel.Add(levelsArchives[KeyIndex]);
			}
			// reset condition for not exit
			toExit = false;
		}
	}
	
	public BigMap LoadXMLLevel ()
	{

		BigMap TiledMap = new BigMap ();

		TiledMap.listMapFragments = new List<fragmentMap> ();
		XmlDocument xmlDoc = new XmlDocument ();
		// External resources such as DTDs are not resolved while the .tmx file loads.
		xmlDoc.XmlResolver = null;
		// Loads the entry at Level, then advances Level, so repeated calls walk through the
		// shuffled list.
		xmlDoc.Load (ListRandomLevel [Level]);
		Level++;


		XmlNodeList mapContent = xmlDoc.GetElementsByTagName ("map");

		// Uses the first map element and expects at least one layer and one objectgroup inside it;
		// layerContent[0] and objectTile[0] are read below.
		XmlNodeList layerContent = ((XmlElement)mapContent [0]).GetElementsByTagName ("layer");

		int number = 0;

		// Each layer overwrites name, width and height, so these come from the last layer, while
		// cell data is read from the first.
		foreach (XmlElement LC in layerContent) {
			TiledMap.nameMap = LC.GetAttribute ("name");

			number = 0;

			// A failed parse sets number to 0, so a missing width makes the row loop below read no
			// cells.
			Int32.TryParse (LC.GetAttribute ("width"), out number);
			TiledMap.width = number;

			Int32.TryParse (LC.GetAttribute ("height"), out number);
			TiledMap.height = number;
		}

		XmlNodeList objectTile = ((XmlElement)mapContent [0]).GetElementsByTagName ("objectgroup");


		XmlNodeList objects = ((XmlElement)objectTile [0]).GetElementsByTagName ("object");
		
		
		XmlNodeList dataContent = ((XmlElement)layerContent [0]).GetElementsByTagName ("data");
		int vertical = 0;
		int Horizontal = 0;
		
		foreach (XmlElement data in dataContent) {
			
			
			
			string MapTable = data.InnerText;
			
			// Cell data is comma-separated text with one map row per non-empty line.
			string[] jumpLine = MapTable.Split ('\n');
			
			for (int i = 0; i < jumpLine.Length; i++) {
				if (!string.IsNullOrEmpty (jumpLine [i])) {
					
					string[] commaPos = jumpLine [i].Split (',');
					
					// Reads exactly width entries per row. Horizontal advances only for non-empty
					// entries, so it serves as the column index.
					for (int j = 0; j < TiledMap.width; j++) {
						
						string cmPos = commaPos [j];
						
						if (!string.IsNullOrEmpty (cmPos)) {
							
							
							// 0 or unparsable text means no tile. Any other value n gives
							// elevation n-1; for example, 3 gives elevation 2.
							Int32.TryParse (cmPos, out number);
							
							int elevation = number;
							if (elevation != 0) {
								
								elevation -= 1;
								TiledMap.listMapFragments.Add (new fragmentMap () { Elevation = elevation, Horizontal = Horizontal, vertical = vertical });
								
							}
							
							
							
							Horizontal++;
						}
					}
					
					Horizontal = 0;
					vertical++;
				}

			}

		}


		foreach(XmlElement obj in objects){
			
			// Pixel coordinates become cell indices by integer division by 32; for example, x=100
			// gives column 3.
			Int32.TryParse (obj.GetAttribute("x"), out number);
			int piX = number ;
			piX /= 32;


			Int32.TryParse (obj.GetAttribute("y"), out number);

			int piY = number ;
			piY /= 32;

			
			// The object attaches to the fragment at that column and row. It is dropped if no tile
			// exists there, and a later object on the same cell replaces an earlier one.
			for(int i =0 ; i<TiledMap.listMapFragments.Count; i++){
				
				if(piX == TiledMap.listMapFragments[i].Horizontal && piY == TiledMap.listMapFragments[i].vertical){																												
					
					
					
					TiledMap.listMapFragments[i].objetGame = new ObjetsGame { id = obj.GetAttribute("id"), name = obj.GetAttribute("name"), typeObjet = obj.GetAttribute("type"), x = piX, y = piY};
				}
				
				
			}
			
		}

		return TiledMap;
	}


	
	//if player exit a space
	internal void Exit(int pos_x, int pos_z, bool player2){

		// Only clears playerUse on the switcher or matcher at the cell being left. Its count is
		// returned later, when CheckForObject sees use still set without playerUse.
		for (int i=0; i<objects.Count; i++){
			GameObject o = objects[i];

			ColorSwitcher scrip = o.GetComponent<ColorSwitcher>();
			
			if(scrip !=null){

				
				if(scrip.position.x == pos_x && scrip.position.z == pos_z){

					scrip.playerUse = false;

				}

			}



			ColorMatcher scripMatch = o.GetComponent<ColorMatcher>();
			
			if(scripMatch != null){


				if(scripMatch.position.x == pos_x && scripMatch.position.z == pos_z){
					
					scripMatch.playerUse = false;
					
				}
				
			}

		}
	}
	
	

	/// <summary>
	/// Starting materials of players 1 and 2, saved in CreateObject; the switcher and matcher rules
	/// copy them between the players.
	/// </summary>
	Material Player1Material;

	Material Player2Material;



	AudioSource audioBGM;
	
}
