/*
 * Moves a player piece one grid cell at a time and lets it raise or lower the tile it faces. Each
 * frame, Update polls one of two input sets: forward calls Move, left or right turns the facing
 * through Rotate, and the action button calls Interaction. Move and Interaction find the cell
 * ahead from pos_x, pos_z and direction, and query the GameMaster component that Start fetches
 * from game_master, so Start must run first.
 */
using UnityEngine;

public class Player : MonoBehaviour 
{
	public GameObject game_master;
	public bool use_joystick;
	public bool Opposite;

	private GameMaster gm_script;

	public int pos_x;
	/// <summary>
	/// Height level in tile steps, compared with Tile.position.y and drawn at half a world unit per
	/// level.
	/// </summary>
	private int pos_y;
	public int pos_z;

	private int direction; // 0 = North, 1 = East, 2 = South, 3 = West

	/// <summary>
	/// Set after a step or a turn, and cleared in any frame where the checked axis reads zero.
	/// </summary>
	private bool lock_joy;

	private float movement_timer;
	/// <summary>
	/// Seconds during which forward and turn input are ignored after an accepted input.
	/// </summary>
	private float max_timer = 0.15f;

	// Use this for initialization
	void Start () 
	{
		gm_script = game_master.GetComponent<GameMaster>();
		// Starting at max_timer means forward and turn input are ignored for the first 0.15
		// seconds.
		movement_timer = max_timer;
		for(int i = 0; i < Input.GetJoystickNames().Length; i++)
		{
			Debug.Log(Input.GetJoystickNames()[i] );

		}

	}
	
	/// <summary>
	/// The int casts truncate toward zero, so 2.9 becomes 2.
	/// </summary>
	public void SetStart(Vector3 pos)
	{
		pos_x = (int)pos.x;
		pos_y = (int)pos.y;
		pos_z = (int)pos.z;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(use_joystick == false)
			CheckInput();
		else
			CheckJoystick();
	}

	public void colorswitch ()
	{
		Debug.Log("me llamaron?");
		if(Opposite == true)
			Opposite = false;
		else
			Opposite = true;
	}

	void CheckJoystick()
	{
		//ACTION
		if(Input.GetButtonDown("Joy_Action"))
		{
			Interaction(Opposite);
			movement_timer = max_timer;
		}

		// TIMER
		if(movement_timer > 0)
		{
			movement_timer -= Time.deltaTime;
		}
		else
		{
		// UP
		if((int)Input.GetAxisRaw("Joy_Up") > 0)
		{
			// The int cast keeps only full deflection: a raw reading of 0.7 truncates to 0 and
			// counts as released.
			if(!lock_joy)
			{
					if((int)Input.GetAxisRaw("Joy_Up") > 0)
					{
						Move();
						lock_joy = true;
						movement_timer = max_timer;
					}
			}

		}
		else
			lock_joy = false;
		//RIGHT
		if((int)Input.GetAxisRaw("Joy_Right") > 0 || (int)Input.GetAxisRaw("Joy_Right") < 0)
		{
			if(!lock_joy)
			{
					if((int)Input.GetAxisRaw("Joy_Right") > 0)
					{
						// Wraps the facing: East (1) plus one is South (2), and West (3) plus one
						// returns to North (0).
						direction++;
						if(direction > 3)
							direction = 0;
						Rotate();
					}
					else
					{
						direction--;
						if(direction < 0)
							direction = 3;
						Rotate();
					}
					movement_timer = max_timer;
					lock_joy = true;
			}

		}
		else
			lock_joy = false;
		}



	}

	/// <summary>
	/// Same logic as CheckJoystick, but it reads the axes and button with the "_1" suffix.
	/// </summary>
	void CheckInput()
	{
		//ACTION
		if(Input.GetButtonDown("Joy_Action_1"))
		{
			Interaction(Opposite);			
			movement_timer = max_timer;
		}


		// TIMER
		if(movement_timer > 0)
		{
			movement_timer -= Time.deltaTime;
		}
		else
		{
		// UP
		if((int)Input.GetAxisRaw("Joy_Up_1") > 0)
		{

			if(!lock_joy)
			{
					if((int)Input.GetAxisRaw("Joy_Up_1") > 0)
					{
						Move();
						lock_joy = true;
						movement_timer = max_timer;
					}
			}

		}
		else
			lock_joy = false;
		//RIGHT
		if((int)Input.GetAxisRaw("Joy_Right_1") > 0 || (int)Input.GetAxisRaw("Joy_Right_1") < 0)
		{

			if(!lock_joy)
			{
					if((int)Input.GetAxisRaw("Joy_Right_1") > 0)
					{
						direction++;
						if(direction > 3)
							direction = 0;
						Rotate();
					}
					else
					{
						direction--;
						if(direction < 0)
							direction = 3;
						Rotate();
					}
					movement_timer = max_timer;
					lock_joy = true;
			}

		}
		else
			lock_joy = false;			
		}

	}

	void Interaction(bool down)
	{
		// Check if a tile is in the way
		GameObject action_tile = CheckAction();
		int check_z = pos_z;
		int check_x = pos_x;
		switch(direction)
		{
		case 0:
			check_z++;
			break;
		case 1:
			check_x++;
			break;
		case 2:
			check_z--;
			break;
		case 3:
			check_x--;
			break;
		}
		// The tile ahead is only moved when the GameMaster reports no object on that cell.
		bool nothing_is_there = !gm_script.IsObjectThere(check_x, check_z);
		// If there is a tile
		if(action_tile != null && nothing_is_there)
		{
			Tile tile_script = action_tile.GetComponent<Tile>();
			// If they are at the same height
			if(tile_script.position.y == pos_y)
			{
				// Opposite arrives as down: false raises the tile and true lowers it, and Tile
				// keeps levels between 0 and 2.
				if(!down)
					tile_script.MoveUp();
				if(down)
					tile_script.MoveDown();
			}
		}
	}

	private GameObject CheckAction()
	{
		int check_z = pos_z;
		int check_x = pos_x;
		switch(direction)
		{
		case 0:
			check_z++;
			break;
		case 1:
			check_x++;
			break;
		case 2:
			check_z--;
			break;
		case 3:
			check_x--;
			break;
		}
		return gm_script.GetTileIn(check_x, check_z);
	}

	private void Rotate()
	{
		int rotate = 0;
		
		switch(direction)
		{
		case 0:
			rotate = 0;
			break;
		case 1:
			rotate = 90;
			break;
		case 2:
			rotate = 180;
			break;
		case 3:
			rotate = 270;
			break;
		}
		// Maps the facing to a yaw around the up axis, so South turns the piece to 180 degrees
		// over half a second.
		iTween.RotateTo(gameObject, iTween.Hash("rotation", Vector3.up * rotate, "time", 0.5f, "oncomplete", "AnimationComplete"));
	}

	private void Move()
	{
		gm_script.Exit(pos_x, pos_z, Opposite);
		// If there is a tile there
		GameObject action_tile = CheckAction();
		if(action_tile == null)
			return;


		Tile tile_script = action_tile.GetComponent<Tile>();

		// A step may change height by at most one level, so a move between levels 0 and 2 is
		// refused.
		if(pos_y == 0 && tile_script.position.y == 2)
			return;
		if(tile_script.position.y == 0 && pos_y == 2)
			return;
	
		if(pos_y != tile_script.position.y)
		{
			pos_y = tile_script.position.y;
		}
		//If so, then move Player in that tile's position
		switch(direction)
		{
		case 0:
			pos_z++;
			break;
		case 1:
			pos_x++;
			break;
		case 2:
			pos_z--;
			break;
		case 3:
			pos_x--;
			break;
		}
		// Get to that position

		Vector3 move_to = transform.position;
		move_to.x = pos_x;
		// Level 2 gives a world height of 2 * 0.5 + 0.3 = 1.3, which follows Tile's half unit per
		// level.
		move_to.y = pos_y * 0.5f + 0.3f;
		move_to.z = pos_z;
		iTween.MoveTo(gameObject, iTween.Hash("position", move_to, "time", 0.5f, "oncomplete", "AnimationComplete") );
		// The grid position is already updated here, while the tween is still moving the piece.
		gm_script.CheckForObject(pos_x, pos_z,Opposite);
	}

	public void PitoCollected(bool good)
	{
		Debug.Log(good);
	}
}
