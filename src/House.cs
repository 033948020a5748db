using UnityEngine;

/// <summary>
/// Mr. Jones' house, on its special squares: going home asks whether to sleep, and sleeping ends the
/// day. In the day-1 tutorial these are the last steps (endTheDayIndex, clickSleepIndex) and the
/// question cannot be cancelled.
/// </summary>
[AddComponentMenu("Game Controllers/House")]
public class House : MonoBehaviour {
	public string sleepQuestionString = "Sleep until tomorrow?";
	public string sleepString = "Sleep";
	public string cancelString = "Cancel";
	public Vector2 windowSize = new Vector2(300, 150);

	bool asking;

	private void OnSpecial() {
		if (asking || !InterfaceStates.AllowedAction(InterfaceAction.MENUOPEN) || !Tutorials.Action(Tutorials.instance.endTheDayIndex)) return;
		asking = true;
		TimeManager.Pause();
		InterfaceStates.SetAndPush(InterfaceState.MENU);
	}

	private void OnGUI() {
		if (!asking) return;
		GUI.skin = GraveyardGUI.skin;
		GUI.depth = -1;
		GUILayout.BeginArea(new Rect((Screen.width - windowSize.x) / 2, (Screen.height - windowSize.y) / 2, windowSize.x, windowSize.y), GUI.skin.box);
		GUILayout.Label(Localization.Translate(sleepQuestionString));
		if (GUILayout.Button(Localization.Translate(sleepString)) && Tutorials.Action(Tutorials.instance.clickSleepIndex)) {
			Close();
			TimeManager.DayEnd();
		}
		if (Tutorials.CanCancelSleep() && GUILayout.Button(Localization.Translate(cancelString))) {
			Close();
		}
		GUILayout.EndArea();
	}

	void Close() {
		asking = false;
		TimeManager.UnPause();
		InterfaceStates.Pop();
	}
}
