/*
 * Keeps the particle system moving while the game is paused by stepping it with unscaled time
 * whenever timeScale falls below 0.01.
 */
using UnityEngine;

public class ParticleNoTimeScale : MonoBehaviour {
	private ParticleSystem particle;
	private ParticleSystemRenderer psRenderer; 

	void Awake () {
		particle = GetComponent<ParticleSystem> ();                
		psRenderer = GetComponent<ParticleSystemRenderer> ();
		psRenderer.sortingOrder = 1;
	}

	void Update () {
		if (Time.timeScale < 0.01f) {
			particle.Simulate (Time.unscaledDeltaTime, true, false); 
		}
	}
}
