using UnityEngine;

/// <summary>
/// The glow and sound on the player as lithodes reach them.
/// </summary>
[AddComponentMenu("Effects/Lithode Collector Effect")]
public class LithodeCollectorEffect : MonoBehaviour {
	public ParticleEmitter emitter;
	public int particlesPerLithode = 1;
	public AudioClip collectSound;
	public float volume = 1f;

	public void Collect(int count) {
		if (emitter) {
			emitter.Emit(count * particlesPerLithode);
		}
		if (collectSound) {
			AudioSource.PlayClipAtPoint(collectSound, transform.position, volume);
		}
	}
}
