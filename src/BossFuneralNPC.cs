using UnityEngine;

/// <summary>
/// The visitor the hearse leaves after a boss funeral: talking to it reads the boss's eulogy, and
/// closing it completes the boss.
/// </summary>
[AddComponentMenu("Funerals/Boss Funeral NPC")]
public class BossFuneralNPC : CarNPC
{
	public string okayString = "Okay";
	public Vector2 windowSize = new Vector2(420, 420);

	private void OnSpecial()
	{
		BossJob boss = JobManager.CurrentBossJob();
		if (boss != null && boss.state == BossState.Buried)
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
		GUILayout.Label(Localization.Translate(boss.eulogy));

		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		bool okay = GUILayout.Button(Localization.Translate(okayString));
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();

		if (okay)
		{
			boss.Complete();
			FuneralScheduler.NotifyDone(car.carPath);
			EndVisit();
		}
	}
}
