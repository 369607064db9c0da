using UnityEngine;
using UnityEngine.UI;

public class TextController : MonoBehaviour 
{
	
	public bool player2;
	private Text text;
	// Use this for initialization
	void Start () 
	{
		text = gameObject.GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The label is rebuilt every frame from the static counters, so nothing has to notify it.
		if(player2)
		{
			text.text = "Player 2: " + DoorCountVictory.countVictory2;
		}
		else
		{
			text.text = "Player 1: " + DoorCountVictory.countVictory1;
		}
	}
}
