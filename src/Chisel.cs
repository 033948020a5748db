using UnityEngine;

/// <summary>
/// Engraves a headstone: a click on a dug grave with a headstone and no job, or on its headstone,
/// walks next to it and lists the accepted jobs that have no grave; the one chosen is assigned to
/// the grave.
/// </summary>
[AddComponentMenu("Tools/Chisel")]
public class Chisel : Tool, IMouseMover {
	public string engraveString = "Whose name goes on the headstone?";
	public string noJobsString = "No accepted job is waiting for a grave.";
	public string cancelString = "Cancel";

	private Square targetSquare;
	private Grave engraving;
	private Vector2 scrollPosition;

	Grave EngravableGrave(Square square) {
		if (!square) return null;
		Grave grave = square.HasGrave ? square.grave : Grave.GetGraveForHeadStoneSquare(square);
		return grave != null && grave.IsDone() && grave.headStone != null && grave.job == null ? grave : null;
	}

	public override bool CanUseOn(Square selection) {
		return EngravableGrave(selection) != null;
	}

	public override Color HighlightColor(Square square) {
		return CanUseOn(square) ? Color.white : Color.red;
	}

	public override void OnSwitchTo(string subtoolName) {
		if (Player.representation && Player.IsTractor()) Player.SwitchToPerson();
		if (Tutorials.instance) Tutorials.Action(Tutorials.instance.useChiselIndex);
	}

	public override bool MouseUp(Square square) {
		if (!CanUseOn(square) || !MoveControllerPathfinder.instance) return false;
		targetSquare = square;
		MoveControllerPathfinder.instance.MoveNextToSquare(square, this);
		return true;
	}

	/// <summary>
	/// The grave is checked again, since it may have changed while the player walked. The game stays
	/// paused in the menu state while the list is open.
	/// </summary>
	public void Arrived() {
		engraving = EngravableGrave(targetSquare);
		targetSquare = null;
		if (engraving != null) {
			TimeManager.Pause();
			InterfaceStates.SetAndPush(InterfaceState.MENU);
		}
	}

	public void Failed() {
		targetSquare = null;
	}

	void Close() {
		engraving = null;
		TimeManager.UnPause();
		InterfaceStates.Pop();
	}

	private void OnGUI() {
		if (engraving == null) return;

		GUI.skin = GraveyardGUI.skin;
		GUI.depth = -1;
		GUILayout.BeginArea(new Rect(Screen.width / 2 - 150, Screen.height / 2 - 150, 300, 300), GUI.skin.box);
		GUILayout.Label(Localization.Translate(engraveString), "Header");
		scrollPosition = GUILayout.BeginScrollView(scrollPosition);
		bool hadJob = false;
		foreach (Job job in JobManager.instance.jobQueue) {
			if (job == null || job.grave != null || job.state != JobState.Accepted) continue;
			hadJob = true;
			if (GUILayout.Button(job.name)) {
				Grave grave = engraving;
				Close();
				HelpScreen.Touch();
				grave.AssignJob(job);
				if (Tutorials.instance) Tutorials.Action(Tutorials.instance.engraveTheOneNameIndex);
				break;
			}
		}
		GUILayout.EndScrollView();
		if (!hadJob) GUILayout.Label(Localization.Translate(noJobsString));

		// While a tutorial forbids cancelling, Cancel is drawn as a grayed label.
		if (Tutorials.CanCancelEngrave()) {
			if (GUILayout.Button(Localization.Translate(cancelString))) Close();
		} else {
			GUILayout.Label(Localization.Translate(cancelString), "Button");
			Tutorials.GrayOutLastRect();
		}
		GUILayout.EndArea();
	}
}
