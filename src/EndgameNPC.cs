using UnityEngine;

/// <summary>
/// The visitor who comes at full reputation once the last gift is bought: talking to it offers to
/// end the game, which EndgameManager scores and closes.
/// </summary>
[AddComponentMenu("Scripts/Endgame NPC")]
public class EndgameNPC : CarNPC
{
	public string offerString = "Your graveyard is the finest in the land. Retire and end the game?";
	public string endString = "End the game";
	public string continueString = "Keep playing";
	public Vector2 windowSize = new Vector2(420, 240);

	private void OnSpecial()
	{
		OpenWindow();
	}

	private void OnGUI()
	{
		if (!showWindow)
		{
			return;
		}
		BeginWindow(windowSize, null);
		GUILayout.Label(Localization.Translate(offerString));
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		bool end = GUILayout.Button(Localization.Translate(endString));
		GUILayout.FlexibleSpace();
		bool keep = GUILayout.Button(Localization.Translate(continueString));
		GUILayout.EndHorizontal();
		GUILayout.EndArea();

		if (end)
		{
			EndVisit();
			EndgameManager.instance.EndTheGame();
		}
		else if (keep)
		{
			EndVisit();
		}
	}
}
