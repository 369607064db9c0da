using UnityEngine;

public class StartGameButton : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	/// <summary>
	/// The scene named "Game" has to be in the build settings for this to load.
	/// </summary>
	public void StartGame()
	{
		Application.LoadLevel("Game");
	}
}
