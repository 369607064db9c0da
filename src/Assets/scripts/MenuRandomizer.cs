using UnityEngine;

public class MenuRandomizer : MonoBehaviour {

	private float timer = 0.0f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Timer
		timer += Time.deltaTime;

		// 1/20 of a second
		if (timer > 0.05f) {
						//Select a random child
						int randomIndex = Random.Range (0, transform.childCount);

			// child
						Transform child = transform.GetChild (randomIndex);
			//script
						Tile script = child.GetComponent<Tile>();
						
						// Integer Range excludes 50, so 0..25 moves up: 26 of 50 draws.
						int upOrDown = Random.Range (0, 50);
						if (upOrDown <= 25) {
								// Every child must carry a Tile component.
								script.MoveUp ();
						} else {
								script.MoveDown ();
						}

						// Resetting to zero drops the overshoot, so intervals run slightly over
						// 0.05 s.
						timer = 0.0f;
				}
	}
}
