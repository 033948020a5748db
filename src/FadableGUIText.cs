using UnityEngine;
using System.Collections;

/// <summary>
/// A GUIText that is switched fully on and then faded out, such as the "Saved" message.
/// </summary>
[AddComponentMenu("Interface/Fadable GUIText")]
public class FadableGUIText : MonoBehaviour {
	public GUIText text;
	public bool startHidden = true;

	protected void Awake() {
		if (!text) {
			text = guiText;
		}
		if (startHidden) {
			SetAlpha(0);
		}
	}

	public void TurnOn() {
		StopAllCoroutines();
		SetAlpha(1);
	}

	public void FadeOutOverSeconds(float seconds) {
		StopAllCoroutines();
		StartCoroutine(FadeOut(seconds));
	}

	IEnumerator FadeOut(float seconds) {
		float time = 0;
		while (time < seconds) {
			SetAlpha(1 - time / seconds);
			yield return 0;
			time += Time.deltaTime;
		}
		SetAlpha(0);
	}

	void SetAlpha(float alpha) {
		if (!text || !text.material) {
			return;
		}
		Color color = text.material.color;
		color.a = alpha;
		text.material.color = color;
	}
}
