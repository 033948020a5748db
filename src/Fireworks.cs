/*
 * CreateShow adds a Fireworks component to a new object and sets its count; Start runs later, so
 * count is already set when it is read. It then launches count rockets at random delays and
 * destroys the object afterwards.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// A fireworks show over the player; CreateShow makes a short-lived object that sets off the
/// rockets one after another and then removes itself.
/// </summary>
[AddComponentMenu("Effects/Fireworks")]
public class Fireworks : MonoBehaviour {
	public static Object firework;
	public static AudioClip sound;

	public float spread = 8f;
	public float minHeight = 6f;
	public float maxHeight = 10f;
	public float minDelay = 0.1f;
	public float maxDelay = 0.5f;
	public float rocketLifetime = 5f;

	private int count;

	public static void CreateShow(int count) {
		if (!firework) {
			return;
		}
		GameObject show = new GameObject("Fireworks");
		Fireworks fireworks = (Fireworks)show.AddComponent(typeof(Fireworks));
		fireworks.count = count;
	}

	IEnumerator Start() {
		// The centre is read once, so the show stays where the player stood when it began.
		Vector3 centre = Player.transform ? Player.transform.position : Vector3.zero;
		// Checking firework on every pass ends the show early if the prefab is cleared partway
		// through.
		for (int i = 0; i < count && firework; i++) {
			Vector3 position = centre + new Vector3(Random.Range(-spread, spread), Random.Range(minHeight, maxHeight), Random.Range(-spread, spread));
			Object rocket = Instantiate(firework, position, Quaternion.identity);
			// Destroying a Component alone would leave its object behind, so the whole instance is
			// removed after rocketLifetime.
			Destroy(rocket is Component ? ((Component)rocket).gameObject : rocket, rocketLifetime);
			if (sound) {
				AudioSource.PlayClipAtPoint(sound, position);
			}
			yield return new WaitForSeconds(Random.Range(minDelay, maxDelay));
		}
		Destroy(gameObject);
	}
}
