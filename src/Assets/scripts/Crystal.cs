using UnityEngine;

// Crystal Level Object
// It shifts between blue(B) and red(R) colors.
public class Crystal : MonoBehaviour {

	/// <summary>
	/// Filled in Start from the spawn transform; GameMaster compares only x and z.
	/// </summary>
	public IntVector3 position;

	public bool pito2;

	//Crystal Difference

	Light luz; 
	Material mat;
	public Material counterMaterial;
	Renderer obj_renderer;

	bool whats = true;

	/// <summary>
	/// Bobs 0.5 units up and back every 0.75 s; position is read before the tween moves it, so the
	/// grid cell stays fixed.
	/// </summary>
	void Start () {
		//Crystal floating
		iTween.MoveAdd(this.gameObject, iTween.Hash(
			"amount", Vector3.up * 0.5f,
			"time", 0.75f,
			"looptype",iTween.LoopType.pingPong,
			"easetype", iTween.EaseType.easeInOutSine));

		position = new IntVector3 ();

		position.x = (int)this.transform.position.x;
		
		position.y = (int)this.transform.position.y;
		
		position.z = (int)this.transform.position.z;

		luz = this.gameObject.GetComponentInChildren<Light> ();
		 obj_renderer = this.gameObject.GetComponentInChildren<Renderer> ();

	}
	
	// Update is called once per frame
	void Update () {
		// 115 degrees per second, frame-rate independent.
		this.transform.Rotate (Vector3.up * Time.deltaTime * 115);
	
	}


	// The material of the Crystal shifts between a red and a blue crystal
	public void Convert(){

		// Swaps the two materials, so a second Convert restores the first look.
		Material mat = obj_renderer.material;
		obj_renderer.material = counterMaterial;
		counterMaterial = mat;
		luz.color = obj_renderer.material.color;

		// A crystal with pito2 set counts toward countVictory2; converting moves one point to the
		// other side, so the two counts always sum to CountTotalPitos.
		if (pito2) {
						DoorCountVictory.countVictory1++;
						DoorCountVictory.countVictory2--;
				} else {
						DoorCountVictory.countVictory2++;
						DoorCountVictory.countVictory1--;
				}


		// Flipped after the counts, so the sound below reflects the new side.
		pito2 = !pito2;

		AudioSource[] AS = this.gameObject.GetComponents<AudioSource>();

		for (int i = 0; i < AS.Length; i++) {
			if(pito2){

				if(AS[i].clip.name.Equals("SFX_paintA")){

					AS[i].Play();

				}

			}else{

				if(AS[i].clip.name.Equals("SFX_paintB")){

					AS[i].Play();

				}
			}
		} 


	}
}
