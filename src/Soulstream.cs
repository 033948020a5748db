using UnityEngine;
using System.Collections;

/// <summary>
/// The soul rising from a burial: emits for a while, then removes itself once its particles are
/// gone.
/// </summary>
[AddComponentMenu("Effects/Soulstream")]
public class Soulstream : MonoBehaviour {
	public float emitTime = 3f;
	public float lifetime = 6f;

	IEnumerator Start() {
		if (particleEmitter) {
			particleEmitter.emit = true;
		}
		yield return new WaitForSeconds(emitTime);
		if (particleEmitter) {
			particleEmitter.emit = false;
		}
		Destroy(gameObject, Mathf.Max(0, lifetime - emitTime));
	}
}
