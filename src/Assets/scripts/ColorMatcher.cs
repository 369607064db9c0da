/*
 * Stores its cell as truncated integer coordinates when it starts and plays its AudioSource on
 * request; GameMaster reads position, use and playerUse to count occupied matchers.
 */
using UnityEngine;

public class ColorMatcher : MonoBehaviour {

	//Position in int of the tile
	public IntVector3 position;

	public bool playerUse;

	public bool use;

	void Start () {

		position = new IntVector3 ();

		position.x = (int)this.transform.position.x;
		
		position.y = (int)this.transform.position.y;
		
		position.z = (int)this.transform.position.z;

	}


	public void SoundMatcher(){
		
		AudioSource AS = this.gameObject.GetComponent<AudioSource>();
		
		AS.Play();
	}
	
}
