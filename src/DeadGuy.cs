/*
 * Poses the model at the last frame of its dead animation without playing it.
 */
using UnityEngine;

public class DeadGuy : MonoBehaviour {

	void Awake () {
		// set speed
		animation.Play("dead", PlayMode.StopAll);
		animation["dead"].normalizedTime = 1;
		animation["dead"].enabled = true;
		animation.Sample();
		animation["dead"].enabled = false;
	}
}
