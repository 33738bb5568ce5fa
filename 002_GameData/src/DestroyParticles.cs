/*
 * Destroys its game object once the attached particle system has finished playing.
 */
using UnityEngine;

public class DestroyParticles : MonoBehaviour {
	private ParticleSystem particles;

	void Start() {
		particles = particleSystem;
	}

	void Update() {
		if (particles != null && !particles.IsAlive()) {
			Object.Destroy(gameObject);
		}
	}
}
