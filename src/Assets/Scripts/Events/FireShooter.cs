using UnityEngine;

/// <summary>
/// Fires each projectile in turn at WarmUpTime + index * Interval, then waits CoolDownTime and
/// repeats. For example, with WarmUp 1, Interval 0.5, three projectiles and CoolDown 2, shots fire
/// after 1, 1.5 and 2 s, and the cycle restarts after 4 s. At most one shot fires per frame.
/// </summary>
public class FireShooter : MonoBehaviour {

    // GameObjects
    public GameObject[] Projectiles;

    public float WarmUpTime;
    public float CoolDownTime;
    public float Interval;

    private int currentProjectile;
    public float fireTimer;
    private bool coolDownActive;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

        // Fire Cycle.
        if (!coolDownActive) {

            // Check if it's time to fire.
            if (fireTimer > WarmUpTime + (currentProjectile * Interval)) {

                // Perform fire.
                Projectiles[currentProjectile].GetComponent<Fireball>().Fire();

                // Move onto the next projectile.
                currentProjectile++;
            }
        
            // 'All Projectiles Fired' check.
            if (currentProjectile >= Projectiles.Length) {
                coolDownActive = true;
            }

            // Increment fire timer.
            fireTimer += Time.deltaTime;
        }
        // Cool Down Cycle.
        else {

            // Check if it's back to square one.
            if (fireTimer > WarmUpTime + (Projectiles.Length * Interval) + CoolDownTime) {

                // Reset variables.
                fireTimer = 0.0f;
                currentProjectile = 0;
                coolDownActive = false;
            }
            else {

                // Increment fire timer.
                fireTimer += Time.deltaTime;
            }
        }
	}

    // Fixes a bug where 'coolDownActive' gets stuck at true until the shooter is enabled again to restart.
    void OnDisable() {
        // After a disable, re-enabling always restarts from the warm-up.
        fireTimer = 0.0f;
        currentProjectile = 0;
        coolDownActive = false;
    }
}
