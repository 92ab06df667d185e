/*
 * Draws the credits as one fixed-width label down the left edge of the screen.
 */
using UnityEngine;

public class Credits : MonoBehaviour {
	
	public GUISkin DQSkin;
	
	void Start()
	{
	}
	
	void Update()
	{
	}
	
	void OnGUI()
	{
		GUI.skin=DQSkin;
		GUI.Label(new Rect(0, 0, 300, Screen.height), "A\nB\nC\n", "Main Menu Button");
	}
}
