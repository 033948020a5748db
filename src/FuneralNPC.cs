using UnityEngine;

/// <summary>
/// The family's visitor that the hearse leaves after the funeral, or instead of one when the grave
/// is missing, too cheap or unreachable. Talking to it shows the report; closing it pays or refuses
/// through JobManager.FinishJob, frees the hearse's path, and the visitor leaves with the hearse.
/// </summary>
[AddComponentMenu("Funerals/Funeral NPC")]
public class FuneralNPC : CarNPC
{
	public static Texture perfectLarge;
	public static AudioClip perfectFanfare;

	public string okayString = "Okay";
	public Vector2 windowSize = new Vector2(620, 520);

	private Job job;

	/// <summary>
	/// CreateReport gives a tip only to a perfect grave.
	/// </summary>
	bool Perfect
	{
		get { return job.tip > 0; }
	}

	private void OnSpecial()
	{
		if (!car || car.job == null || !OpenWindow())
		{
			return;
		}
		job = car.job;
		job.CreateReport();
		if (Tutorials.instance)
		{
			Tutorials.Action(Tutorials.instance.talkToFuneralNPCIndex);
		}
		if (Perfect && perfectFanfare && Player.transform)
		{
			AudioSource.PlayClipAtPoint(perfectFanfare, Player.transform.position);
		}
	}

	private void OnGUI()
	{
		if (!showWindow || job == null)
		{
			return;
		}
		bool okay = false;

		BeginWindow(windowSize, null);

		if (Perfect && perfectLarge)
		{
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.Label(perfectLarge);
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
		}
		job.DisplayReport();

		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		okay = GUILayout.Button(Localization.Translate(okayString));
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();

		GUILayout.EndArea();

		if (okay)
		{
			// The report is drawn before this, because FinishJob caps scoreAtFuneral.
			JobManager.FinishJob(job);
			HelpScreen.Touch();
			FuneralScheduler.NotifyDone(car.carPath);
			EndVisit();
		}
	}
}
