using UnityEngine;

/// <summary>
/// The closing cutscene, loaded by name when the game ends: the trophy shelf EndgameManager finds by name, a
/// trophy for each prize (named after it, shown when owned). The newspaper is EndgameManager's, kept from the
/// graveyard.
/// </summary>
public static class ClosingScene {
	// The names of the graveyard's prizes (GraveyardScene).
	static readonly string[] Trophies = { "Tractor Shovel", "Tractor Path", "Tractor Saw", "Zomb-B-Gone", "Magic Garden", "Magic Lights" };

	public static void Build() {
		GameObject camera = new GameObject("Main Camera", typeof(Camera));
		camera.tag = "MainCamera";
		// The one shot: the camera dollies and zooms in on the shelf.
		DollyZoom dolly = camera.AddComponent<DollyZoom>();
		dolly.dollyToThisPoint = new GameObject("Dolly Point").transform;
		dolly.dollyToThisPoint.position = new Vector3(0, 0, 5);
		dolly.dollyOverSeconds = dolly.zoomOverSeconds = 4;
		dolly.zoomToThisAngle = 40;
		EndgameTrophyManager shelf = new GameObject("EndgameTrophyManager").AddComponent<EndgameTrophyManager>();
		shelf.trophies = System.Array.ConvertAll(Trophies, name => new GameObject(name, typeof(MeshRenderer)));
	}
}
