using UnityEngine;

/// <summary>
/// Fades the GUITexture beside it through time windows counted, like the start button's unskippable
/// time, from the start of the game: in each window the alpha goes from fromAlpha to toAlpha, and
/// holds between windows.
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

	protected void Update() {
		float alpha = alphaTimes[0].fromAlpha;
		foreach (AlphaTime window in alphaTimes) {
			if (Time.time < window.startTime) {
				break;
			}
			alpha = Mathf.Lerp(window.fromAlpha, window.toAlpha, Mathf.InverseLerp(window.startTime, window.endTime, Time.time));
		}
		SetAlpha(alpha);
	}

	protected virtual void SetAlpha(float alpha) {
		Color color = guiTexture.color;
		color.a = alpha;
		guiTexture.color = color;
	}
}
