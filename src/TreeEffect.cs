using UnityEngine;
using System.Collections;

/// <summary>
/// Fells the tree item it sits on, away from the player, and then frees its square.
/// </summary>
[AddComponentMenu("Effects/Tree Effect")]
public class TreeEffect : MonoBehaviour {
	public float fallTime = 1.5f;
	public float removeDelay = 2f;
	public AudioClip fallSound;
	public AudioClip sawedSound;
	public ParticleEmitter landingParticles;

	private bool falling;

	public bool Falling {
		get { return falling; }
	}

	/// <param name="sawed">True when the tractor's saw cut the tree, false after the axe.</param>
	public IEnumerator DoFall(bool sawed) {
		if (falling) {
			yield break;
		}
		falling = true;

		AudioClip sound = sawed && sawedSound ? sawedSound : fallSound;
		if (sound) {
			AudioSource.PlayClipAtPoint(sound, transform.position);
		}

		Vector3 away = Player.transform ? transform.position - Player.transform.position : Vector3.forward;
		away.y = 0;
		if (away.sqrMagnitude < 0.0001f) {
			away = Vector3.forward;
		}
		Quaternion start = transform.rotation;
		Quaternion end = Quaternion.FromToRotation(Vector3.up, away.normalized) * start;

		// The angle grows with the square of the time, so the tree speeds up as it falls.
		float time = 0;
		while (time < fallTime) {
			time += Time.deltaTime;
			float t = Mathf.Clamp01(time / fallTime);
			transform.rotation = Quaternion.Slerp(start, end, t * t);
			yield return 0;
		}
		transform.rotation = end;
		if (landingParticles) {
			landingParticles.Emit();
		}

		SquareItem item = (SquareItem)GetComponent(typeof(SquareItem));
		if (item && item.square && item.square.item == item) {
			item.square.item = null;
		}
		Destroy(gameObject, removeDelay);
	}
}
