using UnityEngine;

 /* DESCRIPTION
  * If the player is in range, health will gradually increase.
  */

public class HealingFountain : MonoBehaviour {

    // Floats
    public float HealSpeed;

    // GameObjects
    GameObject playerObject;

    // Scripts
    PlayerControls playerScript;

	// Use this for initialization
	void Start () {
        // Get script.
        playerObject = GameObject.Find("Dwarf");
        playerScript = playerObject.GetComponent<PlayerControls>();
	}
	
	// Update is called once per frame
	void Update () {
        float distanceToPlayer = Vector3.Distance(new Vector3(transform.position.x, playerObject.transform.position.y, transform.position.z), playerObject.transform.position);

        // Check if the player is in range.
        if (distanceToPlayer < 1.05f) {
            
            // Increment the player's HP.
            playerScript.HealthPoints += (HealSpeed * Time.deltaTime);

            // Ceiling.
            if (playerScript.HealthPoints > playerScript.MaxHealthPoints) {
                playerScript.HealthPoints = playerScript.MaxHealthPoints;
            }
        }
	}
}
