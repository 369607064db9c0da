/*
 * Each frame aims the camera at cameraLookat and looks up both players by tag until they are
 * found. For each player it casts a ray from the player back toward the camera, and if the first
 * hit is tagged Tile it sets a flag on that object's Tile component.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour {

	public GameObject cameraLookat;

	private GameObject player_1;
	private GameObject player_2;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		transform.LookAt(cameraLookat.transform.position);
		
		// RayCast 
		if (player_1 == null)
						player_1 = GameObject.FindGameObjectWithTag ("player_1");

		if (player_2 == null)
			player_2 = GameObject.FindGameObjectWithTag ("player_2");

		if (player_1 != null && player_2 != null) {

			// toward player 1
			Ray ray = new Ray(player_1.transform.position,-transform.forward);
			RaycastHit hit;
			
			// Raycast detect
			if(Physics.Raycast(ray, out hit)){
				
				if(hit.transform.gameObject.CompareTag("Tile")){
					
					Tile scrip; 
					
					scrip = hit.transform.gameObject.GetComponent<Tile>();
					
					scrip.fuckOff= true;
					
				}
			}

			// toward player 2
			ray = new Ray(player_2.transform.position,-transform.forward);
			
			
			
			// Raycast detect
			if(Physics.Raycast(ray, out hit)){
				
				if(hit.transform.gameObject.CompareTag("Tile")){
					
					Tile scrip; 
					
					scrip = hit.transform.gameObject.GetComponent<Tile>();
					
					scrip.fuckOff= true;
					
				}
			}
		}


	}

}
