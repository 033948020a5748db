using UnityEngine;

/// <summary>
/// The visitor the boss car brings while the current boss is Available: talking to it offers the
/// boss, and accepting pans the camera to the boss grave, where its lithode spot waits.
/// </summary>
[AddComponentMenu("Bosses/Boss NPC")]
public class BossNPC : CarNPC
{
	public string acceptString = "Accept";
	public string declineString = "Decline";
	public string lithodesString = "Lithodes needed: {0}";
	public string daysLeftString = "Days Left: {0}";
	public Vector2 windowSize = new Vector2(420, 420);
	public float panSeconds = 3;
	public Vector2 panImageOffset;

	private void OnSpecial()
	{
		BossJob boss = JobManager.CurrentBossJob();
		if (boss != null && boss.state == BossState.Available)
		{
			OpenWindow();
		}
	}

	private void OnGUI()
	{
		BossJob boss = JobManager.CurrentBossJob();
		if (!showWindow || boss == null)
		{
			return;
		}
		BeginWindow(windowSize, Localization.Translate(boss.name));
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if (boss.icon)
		{
			GUILayout.Label(boss.icon);
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.Label(Localization.Translate(boss.introductionText));
		GraveyardGUI.HorizontalRule();
		GUILayout.Label(string.Format(Localization.Translate(lithodesString), boss.requiredLithodes));
		GUILayout.Label(string.Format(Localization.Translate(daysLeftString), boss.daysLeft));

		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		bool accept = GUILayout.Button(Localization.Translate(acceptString));
		GUILayout.FlexibleSpace();
		bool decline = GUILayout.Button(Localization.Translate(declineString));
		GUILayout.EndHorizontal();
		GUILayout.EndArea();

		if (accept)
		{
			boss.Accept();
			// After the window has closed: the pan warns when the game is paused.
			EndVisit();
			PlayerCameraControl.BossGraveCameraPan(boss.structure.cameraPoint, panSeconds, boss.icon, panImageOffset);
		}
		else if (decline)
		{
			EndVisit();
		}
	}
}
