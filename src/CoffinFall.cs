/*
 * DoFallEffect starts a coroutine that lifts the transform dropHeight above where it was placed,
 * eases it back down over fallTime, and then plays the landing sound and dust at the resting
 * point.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Drops the coffin from above into the grave pit it was placed in.
/// </summary>
[AddComponentMenu("Effects/Coffin Fall")]
public class CoffinFall : MonoBehaviour {
	public float dropHeight = 3f;
	public float fallTime = 0.6f;
	public AudioClip landSound;
	public ParticleEmitter dust;

	public void DoFallEffect() {
		StartCoroutine(Fall());
	}

	IEnumerator Fall() {
		Vector3 end = transform.position;
		Vector3 start = end + Vector3.up * dropHeight;
		transform.position = start;

		float time = 0;
		while (time < fallTime) {
			time += Time.deltaTime;
			float t = Mathf.Clamp01(time / fallTime);
			// Squaring t makes the fall speed up: halfway through fallTime the coffin has covered
			// only a quarter of the drop.
			transform.position = Vector3.Lerp(start, end, t * t);
			yield return 0;
		}
		// When fallTime is zero or less the loop never runs, so this is what puts the coffin back
		// in the pit.
		transform.position = end;

		if (landSound) {
			AudioSource.PlayClipAtPoint(landSound, end);
		}
		if (dust) {
			dust.Emit();
		}
	}
}
