/*
 * Each frame moves this object to the midpoint between the two players, which it looks up by tag
 * until both are found. Until then its position stays unchanged.
 */
using UnityEngine;

public class LookatPlayers : MonoBehaviour {

	private GameObject player_1;
	private GameObject player_2;
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

			if (player_1 == null)
				player_1 = GameObject.FindGameObjectWithTag ("player_1");
			
			if (player_2 == null)
				player_2 = GameObject.FindGameObjectWithTag ("player_2");


			if (player_1 != null && player_2 != null) {

				// Lerp at 0.5 returns the average of the two positions.
				Vector3 p = Vector3.Lerp (player_1.transform.position, player_2.transform.position, 0.5f);
			
				transform.position = p ;

		}
	}
}
