using UnityEngine;

/// <summary>Builds scene 0, the title menu.</summary>
public static class TitleScene {
	public static void Build() {
		GameObject camera = new GameObject("Main Camera", typeof(Camera));
		camera.tag = "MainCamera";
	}
}
