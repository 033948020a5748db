using UnityEngine;

/// <summary>
/// FadeAlpha for the GUIText beside it, such as the copyright line on the splash screen.
/// </summary>
[AddComponentMenu("Effects/Fade Alpha Text")]
public class FadeAlphaText : FadeAlpha {
	protected override void SetAlpha(float alpha) {
		Color color = guiText.material.color;
		color.a = alpha;
		guiText.material.color = color;
	}
}
