using UnityEngine;
using UnityEngine.UI;

public class TextController : MonoBehaviour 
{
	
	public bool player2;
	private Text text0;
	// Use this for initialization
	void Start () 
	{
		text0 = gameObject.GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(player2)
		{
			text0.text = "Player 2: " + DoorCountVictory.countVictory2;
		}
		else
		{
			text0.text = "Player 1: " + DoorCountVictory.countVictory1;
		}
	}
}
