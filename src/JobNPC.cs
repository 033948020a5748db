using UnityEngine;

/// <summary>
/// The visitor who offers its car's job: talking to it shows the job, and once the player accepts
/// or declines it the visitor leaves and the car drives on.
/// </summary>
[AddComponentMenu("Scripts/Job NPC")]
public class JobNPC : CarNPC
{
	/// <summary>
	/// Set by StaticInitializer (seeJobTutorialIndex); the job's tutorial steps are Tutorials'
	/// speakToNPCIndex, acceptJobIndex and declineJobIndex.
	/// </summary>
	public static int tutorialIndex;

	public string acceptString = "Accept";
	public string declineString = "Decline";
	public Vector2 windowSize = new Vector2(420, 420);

	private void OnSpecial()
	{
		if (!car || car.job == null)
		{
			return;
		}
		if (OpenWindow() && Tutorials.instance)
		{
			Tutorials.Action(Tutorials.instance.speakToNPCIndex);
		}
	}

	private void OnGUI()
	{
		if (!showWindow || !car || car.job == null)
		{
			return;
		}
		Job job = car.job;
		JobTypeDef typeDef = job.GetTypeDef();
		bool accept = false;
		bool decline = false;

		BeginWindow(windowSize, job.name);

		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label("$" + GraveyardGUI.Cash(typeDef.lowerPrice) + " - $" + GraveyardGUI.Cash(typeDef.upperPrice));
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GraveyardGUI.HorizontalRule();

		GraveyardGUI.IconLikesList(job.likes, true, true, job);
		GraveyardGUI.IconLikesList(job.dislikes, false, true, job);
		GraveyardGUI.EverythingElse(true);

		GUILayout.FlexibleSpace();
		GraveyardGUI.HorizontalRule();
		GUILayout.BeginHorizontal();
		// A button the tutorial forbids is drawn as a grayed label that cannot be clicked.
		if (Tutorials.AllowedToAcceptJob(job))
		{
			accept = GUILayout.Button(Localization.Translate(acceptString));
		}
		else
		{
			GUILayout.Label(Localization.Translate(acceptString), "Button");
			Tutorials.GrayOutLastRect();
		}
		GUILayout.FlexibleSpace();
		if (Tutorials.AllowedToDeclineJob())
		{
			decline = GUILayout.Button(Localization.Translate(declineString));
		}
		else
		{
			GUILayout.Label(Localization.Translate(declineString), "Button");
			Tutorials.GrayOutLastRect();
		}
		GUILayout.EndHorizontal();

		GUILayout.EndArea();

		if (accept)
		{
			job.Accept();
			if (Tutorials.instance)
			{
				Tutorials.Action(Tutorials.instance.acceptJobIndex);
			}
			EndVisit();
		}
		else if (decline)
		{
			// Rich jobs are the types above QUEST, which Tutorials.AllowedToAcceptJob holds back.
			if (job.type > JobType.QUEST)
			{
				Tutorials.hasDeclinedRich = true;
			}
			if (Tutorials.instance)
			{
				Tutorials.Action(Tutorials.instance.declineJobIndex);
			}
			EndVisit();
		}
	}
}
