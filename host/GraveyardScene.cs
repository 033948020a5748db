using UnityEngine;

/// <summary>Builds scene 1, the graveyard.</summary>
public static class GraveyardScene {
	public static void Build() {
		GameObject camera = new GameObject("Main Camera", typeof(Camera));
		camera.tag = "MainCamera";
	}
}
