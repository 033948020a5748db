using UnityEngine;

/// <summary>
/// Fades a GUITexture or a renderer through timed windows counted from the start of the scene:
/// during each window the alpha goes from its fromAlpha to its toAlpha, and holds between windows.
/// </summary>
[AddComponentMenu("Effects/Fade Alpha")]
public class FadeAlpha : MonoBehaviour {
	[System.Serializable]
	public class AlphaTime {
		public float startTime;
		public float endTime;
		public float fromAlpha = 1f;
		public float toAlpha = 0f;
	}

	public AlphaTime[] alphaTimes;
	public GUITexture guiTextureTarget;
	public Renderer rendererTarget;

	private float sceneStart;

	protected void Start() {
		sceneStart = Time.time;
		UpdateAlpha();
	}

	protected void Update() {
		UpdateAlpha();
	}

	void UpdateAlpha() {
		if (alphaTimes == null || alphaTimes.Length == 0) {
			return;
		}
		float time = Time.time - sceneStart;
		float alpha = alphaTimes[0].fromAlpha;
		foreach (AlphaTime window in alphaTimes) {
			if (time >= window.endTime) {
				alpha = window.toAlpha;
			} else {
				if (time > window.startTime) {
					alpha = Mathf.Lerp(window.fromAlpha, window.toAlpha, Mathf.InverseLerp(window.startTime, window.endTime, time));
				}
				break;
			}
		}
		SetAlpha(alpha);
	}

	protected virtual void SetAlpha(float alpha) {
		if (guiTextureTarget) {
			Color color = guiTextureTarget.color;
			color.a = alpha;
			guiTextureTarget.color = color;
		}
		if (rendererTarget && rendererTarget.material) {
			Color color = rendererTarget.material.color;
			color.a = alpha;
			rendererTarget.material.color = color;
		}
	}
}
