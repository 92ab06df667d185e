using UnityEngine;

/*
 * A monster's weapon model: its reach and the armor it adds.
 */

public class Weapon : MonoBehaviour {
	
	/// <summary>
	/// Only rendering toggles; the GameObject and this script stay active.
	/// </summary>
	public float Range = 1.0f;
	public int Armor;
	
	// Show or hide the model.
	public void SetActive( bool weaponActive ){
		renderer.enabled = weaponActive;
	}
}
