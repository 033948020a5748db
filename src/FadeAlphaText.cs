using UnityEngine;

/// <summary>
/// FadeAlpha for a GUIText, such as the copyright line on the splash screen.
/// </summary>
[AddComponentMenu("Effects/Fade Alpha Text")]
public class FadeAlphaText : FadeAlpha {
	public GUIText text;

	protected override void SetAlpha(float alpha) {
		if (!text) {
			text = guiText;
		}
		if (text && text.material) {
			Color color = text.material.color;
			color.a = alpha;
			text.material.color = color;
		}
	}
}
