using UnityEngine;

/// <summary>
/// position is the tile's integer grid cell, and its y stays within 0..2. The tile is drawn at y *
/// 0.5.
/// </summary>
public class Tile : MonoBehaviour 
{
	public IntVector3 starting_position;
	public IntVector3 position;
	public bool fuckOff;
	
	private Vector3 reposition_vector;
	private float reset_timer;
	private float reset_time = 10f;

	
	// Use this for initialization
	void Start () 
	{
		position = new IntVector3();
		position.x = (int)transform.position.x;
		position.y = (int)transform.position.y;
		position.z = (int)transform.position.z;

		starting_position = new IntVector3();
		starting_position.x = position.x;
		starting_position.y = position.y;
		starting_position.z = position.z;

		// This is done so that the position INT is 1, but you still see that the tile has a height of 0.5
		// when at position 1. So I can position objects with INTs and render then with .5f
		Vector3 aux_pos = transform.position;
		// For example, a tile placed at y = 2 keeps position.y 2 but is drawn at 1.0.
		aux_pos.y = aux_pos.y * 0.5f;
		transform.position = aux_pos;
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Downward on a timer
		if(reset_timer > 0)
		{
			// After MoveUp or MoveDown the tile returns to its starting height 10 seconds after
			// the last change. Every move restarts the count.
			reset_timer -= Time.deltaTime;
		}
		else if(position.y != starting_position.y)
		{
			Reset();
		}

		// The transparency lasts only while another script sets fuckOff every frame, because it is
		// cleared at the end of Update.
		if(fuckOff == true)
		{
			Color col = renderer.material.color;
			col.a = 0.5f;
			renderer.material.color = col;
		}
		else
		{
			Color col = renderer.material.color;
			col.a = 1f;
			renderer.material.color = col;
		}
		fuckOff = false;

	}

	public void MoveUp()
	{
		// A call at the limit does nothing and leaves the reset timer alone.
		if(position.y < 2)
		{
			position.y++;
			reposition_vector = transform.position;
			reposition_vector.y = position.y * 0.5f;
			iTween.MoveTo(gameObject, reposition_vector, 1f);
			reset_timer = reset_time;
		}
	}

	public void MoveDown()
	{
		if(position.y > 0)
		{
			position.y--;
			reposition_vector = transform.position;
			reposition_vector.y = position.y * 0.5f;
			iTween.MoveTo(gameObject, reposition_vector, 1f);
			reset_timer = reset_time;
		}
	}

	public void Reset()
	{
		position.y = starting_position.y;
		reposition_vector = transform.position;
		reposition_vector.y = position.y * 0.5f;
		iTween.MoveTo(gameObject, reposition_vector, 1f);
		reset_timer = 0;
	}
}
