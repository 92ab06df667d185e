using UnityEngine;

/* DESCRIPTION
 * Move forward until stopped or a certain time has passed.
 */

public class Fireball : MonoBehaviour {

    // Floats
    public float Life;
    public float lifeTimer;
    public float Speed;
    public float Damage;

    // Booleans
    private bool Moving;

    // Scripts
    PlayerControls playerScript;

    // Use this for initialization
	void Start () {
	    // Hide at start.
        gameObject.renderer.enabled = false;

        // Get script.
        GameObject playerObject = GameObject.Find("Dwarf");
        if (playerObject != null) {
            playerScript = playerObject.GetComponent<PlayerControls>();
        }
	}
	
	// FixedUpdate is called every fixed framerate frame
    void FixedUpdate() {

        // Currently Moving.
        if (Moving) {

            // Life Timer has Expired
            if (lifeTimer >= Life) {
                Stop();
            }
            else {
                transform.Translate(0, 0, Speed * Time.deltaTime);

                // Increment Life Timer
                lifeTimer += Time.deltaTime;
            }
        }
    }

    public void Fire() {
        // Enable renderer.
        gameObject.renderer.enabled = true;

        // Reset life timer.
        lifeTimer = 0;

        // Move.
        Moving = true;
    }

    // Collision Checks to Stop Movement
    void OnCollisionEnter(Collision collision) {

        // Hurt the Player.
        if (collision.collider.tag == "Player") {
            playerScript.ReceiveDamage(gameObject, Damage, false);
        }

        Stop();
    }

    void OnCollisionStay(Collision collision) {
        Stop();
    }

    void OnCollisionExit(Collision collision) {
        Stop();
    }
    
    // This prevent the fireball from restarting.
    void OnDisable() {
        Stop();
    }

    // Other functions.
    void Stop() {
        Moving = false;

        // Reset
        gameObject.renderer.enabled = false;
        gameObject.rigidbody.velocity = new Vector3(0, 0, 0);
        transform.localPosition = new Vector3(0, 0.1f, 0);
    }
}
