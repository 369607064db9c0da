using UnityEngine;

// Door Level Object
public class Door : MonoBehaviour {
	//Position in int of the tile (Can be only z or only x)
	public IntVector3 position;
	
	//Bool if the door is closed or opened
	public bool doorOpen;

	/// <summary>
	/// Set only on an open/close transition, so the door sound plays once per change.
	/// </summary>
	public bool reproduction;

	public bool doorCorrect;

	// Use this for initialization
	void Start () {

		position = new IntVector3 ();

		position.x = (int)this.transform.position.x;
		
		position.y = (int)this.transform.position.y;
		
		position.z = (int)this.transform.position.z;


	}
	
	// Update is called once per frame
	void Update () {
		// State is updated before audio so a transition plays in the same frame.
		VerificateOpenDoor ();
		AudioDoor ();
	
	}


	// if the doors becomes all red(first) and blue(second) or blue(first) and red(second) then you win
	public bool GoVictoryEquals( bool player){
				if (DoorCountVictory.playerEquals) {
						if (DoorCountVictory.player1Estan && DoorCountVictory.player2Estan) {
								return true;
						}
				}

				return false;
		}

	/// <summary>
	/// A door opens when every crystal is counted for one side; otherwise it closes.
	/// </summary>
	void VerificateOpenDoor(){
		// player1 win or lose?
		if(DoorCountVictory.countVictory1==DoorCountVictory.CountTotalPitos){

			if(!doorOpen)
				reproduction = true;

			doorOpen = true;
			
			DoorCountVictory.player1 = true;
			
		}
		// player2 win or lose?
		else if(DoorCountVictory.countVictory2==DoorCountVictory.CountTotalPitos){

			if(!doorOpen)
				reproduction = true;
			
			doorOpen = true;
			
			DoorCountVictory.player2 = true;
			
		}
		else{

			if(doorOpen)
				reproduction = true;
			
			doorOpen = false;
		}
	}

	/// <summary>
	/// Plays the first clip with the matching name; if none exists, reproduction stays set and the
	/// search repeats each frame.
	/// </summary>
	public void AudioDoor(){

		if (reproduction) {
						AudioSource[] AS = this.gameObject.GetComponents<AudioSource> ();

						for (int i = 0; i < AS.Length; i++) {
								if (doorOpen) {

										if (AS [i].clip.name.Equals ("SFX_doorOpen")) {

												AS [i].Play ();
												reproduction = false;
												return;
										}

								} else {

										if (AS [i].clip.name.Equals ("SFX_doorClose")) {

												AS [i].Play ();
					
												reproduction = false;
												return;

										}
								}
						}
				}
	}
	

}
