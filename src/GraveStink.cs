using UnityEngine;

/// <summary>
/// Stink over an unhappy grave; Grave switches the emitter on and off, and this sets how thick the
/// stink is.
/// </summary>
[AddComponentMenu("Effects/Grave Stink")]
public class GraveStink : MonoBehaviour {
	public float emissionWhenHappy = 1f;
	public float emissionWhenUnhappy = 10f;

	/// <param name="happiness">0 (unhappy) to 1 (happy).</param>
	public void StinkFromHappiness(float happiness) {
		if (!particleEmitter) {
			return;
		}
		float emission = Mathf.Lerp(emissionWhenUnhappy, emissionWhenHappy, Mathf.Clamp01(happiness));
		particleEmitter.minEmission = emission;
		particleEmitter.maxEmission = emission;
	}
}
