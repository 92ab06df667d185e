using UnityEngine;

public class ParticleSystemStarter : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		for (int i = 0; i < 20; i++) {
	        particleEmitter.Simulate (0.5f);
	    }
	}
}
