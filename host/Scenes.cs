using UnityEngine;

/// <summary>
/// The scenes of the build: 0 the title menu, 1 the graveyard, and the closing cutscene, loaded by name.
/// </summary>
public static class Scenes {
	public static void Register() {
		Engine.RegisterScene(0, "Title", TitleScene.Build);
		Engine.RegisterScene(1, "Graveyard", GraveyardScene.Build);
		Engine.RegisterScene(2, "ClosingCutscene", ClosingScene.Build);
	}
}
