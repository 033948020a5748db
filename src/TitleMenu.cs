/*
 * A screen-by-screen state machine drawn with immediate-mode GUI. OnGUI dispatches on mode to one
 * Do method per screen, and every button that changes screen goes through SwitchToMode, which
 * clears the per-screen state and loads what the new screen needs. Profile carries the chosen
 * profile and graveyard between screens. Choosing or creating a graveyard ends at PleaseWait,
 * which Update turns into a level load once that screen has been painted. Awake applies the stored
 * audio, fullscreen and resolution preferences before any screen is shown.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The title scene's menu: profiles, graveyards, leaderboards, options and credits, one screen per
/// MenuMode. It stays Closed until the start button (EmitParticlesMouseOver) switches it on.
/// </summary>
[AddComponentMenu("Interface/TitleMenu")]
public class TitleMenu : MonoBehaviour {

	public GUISkin skin;
	public Vector2 menuSize = new Vector2(640, 520);
	public Vector2 screenshotSize = new Vector2(128, 96);
	public int leaderboardEntries = 10;

	/// <summary>
	/// Each of these strings is passed through Localization.Translate before display; those with
	/// {0} are then filled by string.Format with a name, day, amount or rounded percentage.
	/// </summary>
	public string chooseProfileString = "Choose a Profile";
	public string newProfileString = "New Profile";
	public string enterProfileNameString = "Enter a Profile Name";
	public string confirmDeleteProfileString = "Delete the profile \"{0}\" and all its graveyards?";
	public string chooseGraveyardString = "Choose a Graveyard";
	public string newGraveyardString = "New Graveyard";
	public string enterGraveyardNameString = "Enter a Graveyard Name";
	public string graveyardExistsString = "A graveyard with the name \"{0}\" already exists.";
	public string selectDifficultyString = "Select a Difficulty";
	public string confirmDeleteGraveyardString = "Delete the graveyard \"{0}\"?";
	public string dayString = "Day {0}";
	public string moneyString = "${0}";
	public string reputationString = "Reputation {0}%";
	public string pleaseWaitString = "Please wait...";
	public string leaderboardsString = "Leaderboards";
	/// <summary>
	/// One index, sortIndex, picks both the toolbar label here and the key in sortKeys, so the two
	/// arrays must keep the same length and order.
	/// </summary>
	public string[] sortStrings = new string[2] { "By Days", "By Cash" };
	public string playerString = "Player";
	public string graveyardString = "Graveyard";
	public string daysString = "Days";
	public string cashString = "Cash";
	public string difficultyString = "Difficulty";
	public string optionsString = "Options";
	public string creditsString = "Credits";
	public string creditsTextString = "";
	public string okString = "OK";
	public string cancelString = "Cancel";
	public string deleteString = "Delete";
	public string backString = "Back";

	/// <summary>
	/// The keys Leaderboards2.GetListSortedBy takes, in the order of sortStrings.
	/// </summary>
	static string[] sortKeys = new string[2] { "days", "cash" };

	/// <summary>
	/// Assigned only inside SwitchToMode, so the message, scroll position and wait flag always
	/// reset together with the screen.
	/// </summary>
	MenuMode mode;
	/// <summary>
	/// The screen that Leaderboards, Options and Credits go back to.
	/// </summary>
	MenuMode returnMode = MenuMode.ChooseProfile;
	/// <summary>
	/// The typed names live in fields because OnGUI redraws the text field each event from this
	/// value; graveyardName also carries the chosen name on into the difficulty screen.
	/// </summary>
	string profileName = "";
	string graveyardName = "";
	/// <summary>
	/// Set by a row's Delete button and read by the matching confirmation screen, which may be
	/// drawn many frames later.
	/// </summary>
	string profileToDelete;
	string graveyardToDelete;
	/// <summary>
	/// Cleared by every SwitchToMode, so code that wants a message on the new screen must set it
	/// after switching.
	/// </summary>
	string message = "";
	int sortIndex;
	List<LeaderboardEntry> leaderboard;
	Vector2 scrollPosition;
	/// <summary>
	/// False until a Repaint of the PleaseWait screen has happened; reset on every screen change.
	/// </summary>
	bool pleaseWaitShown;

	protected void Awake() {
		// The options page stores these in PlayerPrefs on Back; the game starts here, so they take
		// effect here. Defaults are the values before any options were stored.
		SystemMenu.SetAudio(PlayerPrefs.GetFloat("Volume", 1), PlayerPrefs.GetInt("Mute", 0) == 1, PlayerPrefs.GetInt("Music", 1) == 1);
		// A chained assignment: the stored flag, or the current screen state when none is stored,
		// goes into both SystemMenu copies and the screen at once, so all three start equal.
		SystemMenu.fullscreen = SystemMenu.prevFullscreen = Screen.fullScreen = PlayerPrefs.GetInt("Fullscreen", Screen.fullScreen ? 1 : 0) == 1;
		if (PlayerPrefs.HasKey("Resolution")) {
			SystemMenu.selectedRes = PlayerPrefs.GetInt("Resolution");
			// The stored index is used directly, so it must still fall within
			// SystemMenu.ValidResolutions on this machine.
			Resolution r = SystemMenu.ValidResolutions[SystemMenu.selectedRes];
			Screen.SetResolution(r.width, r.height, SystemMenu.fullscreen, r.refreshRate);
		}
	}

	public void SwitchToMode(MenuMode newMode) {
		mode = newMode;
		message = "";
		scrollPosition = Vector2.zero;
		pleaseWaitShown = false;
		// The leaderboard is fetched once on entry and again only when the sort changes, not on
		// every GUI event.
		if (mode == MenuMode.Leaderboards) {
			leaderboard = Leaderboards2.GetListSortedBy(sortKeys[sortIndex], leaderboardEntries);
		}
		if (mode == MenuMode.Options) {
			SystemMenu.ReadQuality();
		}
	}

	protected void Update() {
		// SystemMenu does this in the graveyard; here the options page is the title menu's.
		SystemMenu.CheckFullScreen();
		// The level loads only after "please wait" has been drawn once.
		if (mode == MenuMode.PleaseWait && pleaseWaitShown) {
			Application.LoadLevel(1);
		}
	}

	/// <summary>
	/// OnGUI runs several times per frame (layout, input and repaint events), so every branch must
	/// make the same Begin and End calls in the same order.
	/// </summary>
	protected void OnGUI() {
		if (mode == MenuMode.Closed) {
			return;
		}
		GUI.skin = skin;
		// Options draws its own area without the box style; a true result from DoOptions means
		// leave, and the screen goes back to returnMode.
		if (mode == MenuMode.Options) {
			GUILayout.BeginArea(GUIUtilityx.CentredRect(menuSize));
			if (SystemMenu.DoOptions()) {
				SwitchToMode(returnMode);
			}
			GUILayout.EndArea();
			return;
		}
		GUILayout.BeginArea(GUIUtilityx.CentredRect(menuSize), GUI.skin.box);
		switch (mode) {
			case MenuMode.ChooseProfile:
				DoChooseProfile();
				break;
			case MenuMode.EnterProfileName:
				DoEnterProfileName();
				break;
			case MenuMode.ConfirmDeleteProfile:
				DoConfirmDeleteProfile();
				break;
			case MenuMode.ChooseGraveyard:
				DoChooseGraveyard();
				break;
			case MenuMode.EnterGraveyardName:
				DoEnterGraveyardName();
				break;
			case MenuMode.SelectDifficulty:
				DoSelectDifficulty();
				break;
			case MenuMode.ConfirmDeleteGraveyard:
				DoConfirmDeleteGraveyard();
				break;
			case MenuMode.PleaseWait:
				GUILayout.FlexibleSpace();
				GUILayout.Label(Localization.Translate(pleaseWaitString), "Header");
				GUILayout.FlexibleSpace();
				// Layout events draw nothing, so only a Repaint proves the label reached the
				// screen before Update starts the load.
				if (Event.current.type == EventType.Repaint) {
					pleaseWaitShown = true;
				}
				break;
			case MenuMode.Leaderboards:
				DoLeaderboards();
				break;
			case MenuMode.Credits:
				DoCredits();
				break;
		}
		GUILayout.EndArea();
	}

	void DoChooseProfile() {
		GUILayout.Label(Localization.Translate(chooseProfileString), "Header");
		scrollPosition = GUILayout.BeginScrollView(scrollPosition);
		foreach (string name in Profile.ListProfiles()) {
			GUILayout.BeginHorizontal();
			if (GUILayout.Button(name)) {
				Profile.CurrentProfile = name;
				// A profile with no saved graveyard skips the empty list and goes straight to
				// naming its first graveyard.
				SwitchToMode(Profile.HasGraveyard() ? MenuMode.ChooseGraveyard : MenuMode.EnterGraveyardName);
			}
			GUILayout.FlexibleSpace();
			if (GUILayout.Button(Localization.Translate(deleteString))) {
				profileToDelete = name;
				SwitchToMode(MenuMode.ConfirmDeleteProfile);
			}
			GUILayout.EndHorizontal();
		}
		GUILayout.EndScrollView();
		GUILayout.FlexibleSpace();
		if (GUILayout.Button(Localization.Translate(newProfileString))) {
			profileName = "";
			SwitchToMode(MenuMode.EnterProfileName);
		}
		DoMainMenuButtons();
	}

	void DoEnterProfileName() {
		GUILayout.Label(Localization.Translate(enterProfileNameString), "Header");
		// TextField returns the edited text; storing it back is what keeps each keystroke.
		profileName = GUILayout.TextField(profileName);
		GUILayout.Label(message);
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		if (GUILayout.Button(Localization.Translate(cancelString))) {
			SwitchToMode(MenuMode.ChooseProfile);
		}
		GUILayout.FlexibleSpace();
		// An empty name is not accepted; Create returns its message when the name is taken, else
		// "" and the new profile is the current one.
		if (GUILayout.Button(Localization.Translate(okString)) && profileName.Trim() != "") {
			// The trimmed name is both tested and created, so "  Ann " is saved as "Ann", and a
			// name of only spaces is never sent.
			message = Profile.Create(profileName.Trim());
			if (message == "") {
				SwitchToMode(Profile.HasGraveyard() ? MenuMode.ChooseGraveyard : MenuMode.EnterGraveyardName);
			}
		}
		GUILayout.EndHorizontal();
	}

	void DoConfirmDeleteProfile() {
		// The name shown is the one stored when the row's Delete was clicked.
		GUILayout.Label(string.Format(Localization.Translate(confirmDeleteProfileString), profileToDelete));
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		if (GUILayout.Button(Localization.Translate(cancelString))) {
			SwitchToMode(MenuMode.ChooseProfile);
		}
		GUILayout.FlexibleSpace();
		if (GUILayout.Button(Localization.Translate(deleteString))) {
			Profile.DeleteProfile(profileToDelete);
			SwitchToMode(MenuMode.ChooseProfile);
		}
		GUILayout.EndHorizontal();
	}

	void DoChooseGraveyard() {
		GUILayout.Label(Localization.Translate(chooseGraveyardString), "Header");
		scrollPosition = GUILayout.BeginScrollView(scrollPosition);
		foreach (GraveyardInfo info in Profile.ListGraveyards()) {
			GUILayout.BeginHorizontal(GUI.skin.box);
			// Rows without a screenshot simply omit the image.
			if (info.screenshot) {
				GUILayout.Label(info.screenshot, GUILayout.Width(screenshotSize.x), GUILayout.Height(screenshotSize.y));
			}
			GUILayout.BeginVertical();
			// The name button loads the graveyard; its details follow in a row beneath it.
			if (GUILayout.Button(info.name)) {
				Profile.currentGraveyard = info.name;
				SwitchToMode(MenuMode.PleaseWait);
			}
			GUILayout.BeginHorizontal();
			GUILayout.Label(string.Format(Localization.Translate(dayString), info.day));
			GUILayout.Label(string.Format(Localization.Translate(moneyString), info.money));
			// Reputation is a fraction scaled to a percentage: 0.456 gives 45.6, rounded to 46,
			// shown as "Reputation 46%".
			GUILayout.Label(string.Format(Localization.Translate(reputationString), Mathf.RoundToInt(info.reputation * 100)));
			GUILayout.Label(DifficultyName(info.diff));
			GUILayout.EndHorizontal();
			GUILayout.EndVertical();
			GUILayout.FlexibleSpace();
			if (GUILayout.Button(Localization.Translate(deleteString))) {
				graveyardToDelete = info.name;
				SwitchToMode(MenuMode.ConfirmDeleteGraveyard);
			}
			GUILayout.EndHorizontal();
		}
		GUILayout.EndScrollView();
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		if (GUILayout.Button(Localization.Translate(backString))) {
			SwitchToMode(MenuMode.ChooseProfile);
		}
		GUILayout.FlexibleSpace();
		if (GUILayout.Button(Localization.Translate(newGraveyardString))) {
			graveyardName = "";
			SwitchToMode(MenuMode.EnterGraveyardName);
		}
		GUILayout.EndHorizontal();
		DoMainMenuButtons();
	}

	void DoEnterGraveyardName() {
		GUILayout.Label(Localization.Translate(enterGraveyardNameString), "Header");
		graveyardName = GUILayout.TextField(graveyardName);
		GUILayout.Label(message);
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		if (GUILayout.Button(Localization.Translate(cancelString))) {
			SwitchToMode(MenuMode.ChooseGraveyard);
		}
		GUILayout.FlexibleSpace();
		// Only emptiness is checked here; a duplicate name is caught later by CreateGraveyard on
		// the difficulty screen.
		if (GUILayout.Button(Localization.Translate(okString)) && graveyardName.Trim() != "") {
			graveyardName = graveyardName.Trim();
			SwitchToMode(MenuMode.SelectDifficulty);
		}
		GUILayout.EndHorizontal();
	}

	void DoSelectDifficulty() {
		GUILayout.Label(Localization.Translate(selectDifficultyString), "Header");
		if (Difficulty.instance && Difficulty.instance.difficulties != null) {
			// The loop index is both the difficulty shown on the button and the value handed to
			// the graveyard scene.
			for (int i = 0; i < Difficulty.instance.difficulties.Length; i++) {
				if (GUILayout.Button(DifficultyName(i))) {
					// CreateGraveyard refuses a name already saved in this profile.
					if (Profile.CreateGraveyard(graveyardName)) {
						// Handed to the graveyard scene, where SystemMenu.Start applies it.
						Difficulty.loadScreenDifficulty = i;
						Profile.currentGraveyard = graveyardName;
						SwitchToMode(MenuMode.PleaseWait);
					} else {
						// The switch comes first because SwitchToMode clears message; setting it
						// afterwards keeps the warning on the name screen.
						SwitchToMode(MenuMode.EnterGraveyardName);
						message = string.Format(Localization.Translate(graveyardExistsString), graveyardName);
					}
				}
			}
		}
		GUILayout.FlexibleSpace();
		if (GUILayout.Button(Localization.Translate(backString))) {
			// SwitchToMode leaves graveyardName as it is, so the typed name is still in the field
			// after going back.
			SwitchToMode(MenuMode.EnterGraveyardName);
		}
	}

	void DoConfirmDeleteGraveyard() {
		GUILayout.Label(string.Format(Localization.Translate(confirmDeleteGraveyardString), graveyardToDelete));
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		if (GUILayout.Button(Localization.Translate(cancelString))) {
			SwitchToMode(MenuMode.ChooseGraveyard);
		}
		GUILayout.FlexibleSpace();
		if (GUILayout.Button(Localization.Translate(deleteString))) {
			Profile.DeleteGraveyard(graveyardToDelete);
			SwitchToMode(MenuMode.ChooseGraveyard);
		}
		GUILayout.EndHorizontal();
	}

	void DoLeaderboards() {
		GUILayout.Label(Localization.Translate(leaderboardsString), "Header");
		int oldSort = sortIndex;
		// Toolbar returns the index of the button now selected; comparing it with the old index
		// refetches only when a different sort is clicked.
		sortIndex = GUILayout.Toolbar(sortIndex, Localization.Translate(sortStrings));
		if (oldSort != sortIndex) {
			leaderboard = Leaderboards2.GetListSortedBy(sortKeys[sortIndex], leaderboardEntries);
		}
		GUILayout.BeginHorizontal();
		GUILayout.Label(Localization.Translate(playerString));
		GUILayout.Label(Localization.Translate(graveyardString));
		GUILayout.Label(Localization.Translate(daysString));
		GUILayout.Label(Localization.Translate(cashString));
		GUILayout.Label(Localization.Translate(difficultyString));
		GUILayout.EndHorizontal();
		scrollPosition = GUILayout.BeginScrollView(scrollPosition);
		// The list was filled by SwitchToMode on entering this screen, or refetched above when the
		// sort changed.
		foreach (LeaderboardEntry entry in leaderboard) {
			GUILayout.BeginHorizontal();
			GUILayout.Label(entry.playerName);
			GUILayout.Label(entry.graveyardName);
			GUILayout.Label(entry.days.ToString());
			GUILayout.Label(string.Format(Localization.Translate(moneyString), entry.cash));
			GUILayout.Label(DifficultyName(entry.difficulty));
			GUILayout.EndHorizontal();
		}
		GUILayout.EndScrollView();
		GUILayout.FlexibleSpace();
		if (GUILayout.Button(Localization.Translate(backString))) {
			SwitchToMode(returnMode);
		}
	}

	void DoCredits() {
		GUILayout.Label(Localization.Translate(creditsString), "Header");
		scrollPosition = GUILayout.BeginScrollView(scrollPosition);
		// The credits are a single translated key, scrolled when they outgrow the area.
		GUILayout.Label(Localization.Translate(creditsTextString));
		GUILayout.EndScrollView();
		GUILayout.FlexibleSpace();
		if (GUILayout.Button(Localization.Translate(backString))) {
			SwitchToMode(returnMode);
		}
	}

	/// <summary>
	/// Leaderboards, options and credits, under the profile and graveyard lists.
	/// </summary>
	void DoMainMenuButtons() {
		GUILayout.BeginHorizontal();
		if (GUILayout.Button(Localization.Translate(leaderboardsString))) {
			// Saved before switching because SwitchToMode overwrites mode; this method is called
			// only from the profile and graveyard lists, so the return screen is always one of
			// those two.
			returnMode = mode;
			SwitchToMode(MenuMode.Leaderboards);
		}
		if (GUILayout.Button(Localization.Translate(optionsString))) {
			returnMode = mode;
			SwitchToMode(MenuMode.Options);
		}
		if (GUILayout.Button(Localization.Translate(creditsString))) {
			returnMode = mode;
			SwitchToMode(MenuMode.Credits);
		}
		GUILayout.EndHorizontal();
	}

	/// <summary>
	/// The translated name of a difficulty index, or "" when the scene has no such difficulty.
	/// </summary>
	static string DifficultyName(int index) {
		// Saved graveyards and leaderboard entries may carry an index this scene does not define;
		// with three difficulties, an index of -1 or 5 shows as an empty label.
		if (!Difficulty.instance || Difficulty.instance.difficulties == null || index < 0 || index >= Difficulty.instance.difficulties.Length) {
			return "";
		}
		return Localization.Translate(Difficulty.instance.difficulties[index].name);
	}
}
