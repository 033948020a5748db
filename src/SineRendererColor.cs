using UnityEngine;

/// <summary>
/// Pulses a renderer's colour between two colours along a sine wave; Reset starts the wave over.
/// </summary>
[AddComponentMenu("Effects/Sine Renderer Color")]
public class SineRendererColor : MonoBehaviour {
	public Renderer target;
	public Color colorA = Color.black;
	public Color colorB = Color.white;
	/// Pulses a second.
	public float frequency = 1f;

	private float startTime;

	protected void Awake() {
		if (!target) {
			target = renderer;
		}
		startTime = Time.time;
	}

	public void Reset() {
		startTime = Time.time;
		SetColor(colorA);
	}

	protected void Update() {
		// Starts at colorA: the wave is shifted so that its first value is its lowest.
		float t = (1 - Mathf.Cos((Time.time - startTime) * frequency * 2 * Mathf.PI)) / 2;
		SetColor(Color.Lerp(colorA, colorB, t));
	}

	void SetColor(Color color) {
		if (target && target.material) {
			target.material.color = color;
		}
	}
}
