/*
 * Draws an in-game pause menu with Unity's immediate-mode GUI and an options screen whose state is
 * kept in static fields. Update follows a key sequence, applies fullscreen changes through
 * CheckFullScreen and toggles the menu on Escape. OpenMenu and CloseMenu push and pop the
 * interface state and pause and resume time. OnGUI shows one of four views: the menu button, the
 * quit confirmation, the system tab or the options. A resolution or fullscreen change records the
 * previous values, and a 15-second prompt in DoOptions restores them unless the player confirms.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Scripts/SystemMenu")]
public class SystemMenu : MonoBehaviour, ICursorOccluding
{
	public static Vector2 scrollPosition;
	private Tab tab;
	public static IntVector2 windowSize;
	private Rect window;
	private Rect menuButtonRect;
	public Vector2 confirmQuitSize;
	private bool showMenu;
	private bool confirmingQuit;
	public string quitString;
	public string gameMenuString;
	public string returnToGameString;
	public string quitToMenuString;
	public string optionsString;
	public string confirmQuitString;
	public string cancelString;
	
	// options
	public static int selectedRes;
	public static int selectedQuality;
	public static bool fullscreen;
	public static bool prevFullscreen;
	public static bool switchingRes;
	public static bool oldFullscreen;
	public static float startedSwitchingRes;
	private static bool mute;
	private static float volume;
	/// <summary>
	/// Index into ValidResolutions that a revert restores. It is set by CheckFullScreen, by a
	/// change in the resolution grid and by confirming a switch.
	/// </summary>
	private static int oldResolution;
	private static List<string> validResolutionStrings;
	private static List<Resolution> validResolutions;
	/// <summary>
	/// Built lazily on first access. Both lists are filled together so their indices line up;
	/// selectedRes and oldResolution index into both.
	/// </summary>
	public static List<string> ValidResolutionStrings {
		get {
			if (validResolutionStrings == null) GetValidResolutions();
			return validResolutionStrings;
		}
	}
	public static List<Resolution> ValidResolutions {
		get {
			if (validResolutions == null) GetValidResolutions();
			return validResolutions;
		}
	}
	public static void SetAudio(float newVolume, bool newMute, bool newMusic)
	{
		volume = newVolume;
		mute = newMute;
		// Muting sets the listener to 0 but keeps the stored volume, so unmuting brings back the
		// slider value.
		AudioListener.volume = mute ? 0 : volume;
		AudioSettings.musicEnabled = newMusic;
	}
	private static void GetValidResolutions()
	{
		Resolution[] resolutions = Screen.resolutions;
		validResolutionStrings = new List<string>();
		validResolutions = new List<Resolution>();
		foreach (Resolution r in resolutions)
		{
			// Only modes strictly larger than 1000x700 are kept, so 1024x768 is listed and
			// 1000x800 is not. A kept mode is labelled like "1920x1080, 60Hz", and the refresh
			// part is left off when it is 0.
			if (r.width > 1000 && r.height > 700) 
			{
				validResolutionStrings.Add(r.width+"x"+r.height + (r.refreshRate > 0 ? ", "+r.refreshRate+"Hz" : ""));
				validResolutions.Add(r);
			}
		}
		// If the platform reports no modes, or none large enough, the current resolution is used so
		// that the list is never empty.
		if (validResolutions.Count == 0)
		{
			Resolution r = Screen.currentResolution;
			validResolutionStrings.Add(r.width+"x"+r.height + (r.refreshRate > 0 ? ", "+r.refreshRate+"Hz" : ""));
			validResolutions.Add(r);
		}
	}
	
	
	
	
	protected void Start ()
	{
		InterfaceStates.RegisterCursorOcclusion(this);
		// Both flags start from the real screen state so the first CheckFullScreen does not see a
		// change that never happened.
		bool currentFullscreen = Screen.fullScreen;
		prevFullscreen = currentFullscreen;
		fullscreen = currentFullscreen;
		Difficulty.ApplyLoadScreenDifficulty();
	}
	/// <summary>
	/// Runs every frame from Update. When the options toggle differs from the last applied value,
	/// it stores the current state as the revert target, applies and saves fullscreen, and starts
	/// the timer that DoOptions shows.
	/// </summary>
	public static void CheckFullScreen()
	{
		if (fullscreen != prevFullscreen) {
			oldFullscreen = prevFullscreen;
			oldResolution = selectedRes;
			Screen.fullScreen = fullscreen;
			PlayerPrefs.SetInt("Fullscreen",Screen.fullScreen ? 1 : 0);
			prevFullscreen = fullscreen;
			switchingRes = true;
			startedSwitchingRes = Time.time;
		}
	}
	// Update is called once per frame
	public int cheatCodeIndex;
	public KeyCode[] cheatCode;
	protected void Update ()
	{
		// The index advances when the expected key is released, and reaching the end enables
		// cheats and starts over. Any other key press resets progress. The GetKeyDown test stops
		// the expected key's own press from resetting the index before its release.
		if (Input.GetKeyUp(cheatCode[cheatCodeIndex])) {
			cheatCodeIndex++;
			if (cheatCodeIndex == cheatCode.Length) {
				Player.cheatsEnabled = true;
				cheatCodeIndex = 0;
			}
		} else if (Input.anyKeyDown && !Input.GetKeyDown(cheatCode[cheatCodeIndex])) cheatCodeIndex = 0;
		CheckFullScreen();
		// Escape menu
		if (Input.GetKeyDown (KeyCode.Escape) && InterfaceStates.AllowedAction(InterfaceAction.SYSMENU) && TimeManager.instance && !TimeManager.instance.dayEnding) {
			if (showMenu) {
                CloseMenu();
            }
            else {
                OpenMenu();
            }
		}
	}
	private void OpenMenu() {
		// The showMenu guard keeps the state push and the pause from happening twice. Each opening
		// starts on the System tab.
		if (!showMenu && InterfaceStates.AllowedAction(InterfaceAction.MENUOPEN)) {
			InterfaceStates.SetAndPush(InterfaceState.MENU);
            TimeManager.Pause ();
            showMenu = true;
            tab = Tab.System; // default
        }
    }
    private void CloseMenu() {
        // Pop undoes the push made in OpenMenu.
        if (showMenu && InterfaceStates.AllowedAction(InterfaceAction.MENUCLOSE)) {
			InterfaceStates.Pop();
            TimeManager.UnPause ();
            showMenu = false;
        }
    }
	protected void OnGUI()
	{
		GUI.skin = GraveyardGUI.skin;
		// A lower depth draws on top, so this menu covers GUI with a higher depth.
		GUI.depth = -50;
		if (!showMenu) {
			// The menu button sits in the bottom left corner.
			menuButtonRect = new Rect(10, Screen.height - 40, 120, 30);
			if (InterfaceStates.AllowedAction(InterfaceAction.SHOWGAMEGUI) && GUI.Button(menuButtonRect, Localization.Translate(gameMenuString))) {
				OpenMenu();
			}
		} else if (confirmingQuit) {
			DoConfirmQuit();
		} else {
			// The rect is kept so OccludesPosition can test the cursor against it.
			window = GUIUtilityx.CentredRect(windowSize);
			GUILayout.BeginArea(window);
			if (tab == Tab.System) {
				DoSystemTab();
			} else if (DoOptions()) {
				tab = Tab.System;
			}
			GUILayout.EndArea();
		}
	}
	public void DoSystemTab() 
	{
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical(GUI.skin.box);
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label(Localization.Translate(gameMenuString), "Header");
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if (GUILayout.Button(Localization.Translate(returnToGameString))) {
			CloseMenu();
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if (GUILayout.Button(Localization.Translate(optionsString))) {
			// The current quality level is read first so the quality grid opens on it.
			ReadQuality();
			tab = Tab.Options;
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if (GUILayout.Button(Localization.Translate(quitToMenuString))) {
			confirmingQuit = true;
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		GUILayout.FlexibleSpace();
	}
	private void DoConfirmQuit()
	{
		GUILayout.BeginArea(GUIUtilityx.CentredRect(confirmQuitSize), GUI.skin.box);
		GUILayout.Label(Localization.Translate(confirmQuitString));
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		if (GUILayout.Button(Localization.Translate(cancelString))) {
			confirmingQuit = false;
		}
		GUILayout.FlexibleSpace();
		if (GUILayout.Button(Localization.Translate(quitString))) {
			// The menu flags are cleared and the cursor is shown before scene 0 loads.
			showMenu = false;
            confirmingQuit = false;
			Screen.showCursor = true;
			Application.LoadLevel(0); // load menu
		}
		GUILayout.EndHorizontal();
		GUILayout.EndArea();		
	}
	
	// options
	
	public static void ReadQuality()
	{
		// Maps the quality level to a grid index from 0 to 2. Any other level gives -1, so no grid
		// entry is highlighted.
		switch(QualitySettings.currentLevel)
		{
			case QualityLevel.Fastest:
			{
				selectedQuality = 0;
			}
			break;
			case QualityLevel.Simple:
			{
				selectedQuality = 1;
			}
			break;
			case QualityLevel.Beautiful:
			{
				selectedQuality = 2;
			}
			break;
			default:
			{
				selectedQuality = -1;
			}
			break;
		}
	}
	public static bool DoOptions()
	{
		// While a switch awaits confirmation, only the prompt is drawn. It returns false so the
		// Options tab stays open.
		if (switchingRes) 
		{
			GUILayout.FlexibleSpace();
			GUILayout.BeginVertical(GUI.skin.box);
			GUILayout.Label(Localization.Translate(OptionsStrings.I.useSelectedResolutionString));
			// Seconds left out of 15. For example, 4.3 s after the switch it is 10.7, shown as
			// "11" because of the +0.5 rounding. The plural text is used while more than 1 s
			// remains.
			float timer = 15 - (Time.time - startedSwitchingRes);
			if (timer > 1) GUILayout.Label(String.Format(Localization.Translate(OptionsStrings.I.revertStringPlural),(timer+0.5f).ToString("f0")));
			else GUILayout.Label(String.Format(Localization.Translate(OptionsStrings.I.revertString),(timer+0.5f).ToString("f0")));
			GUILayout.BeginHorizontal();
			// Pressing No or running out of time restores the stored resolution and fullscreen
			// state. prevFullscreen is set as well so CheckFullScreen does not apply the toggle
			// again.
			if (GUILayout.Button(Localization.Translate(OptionsStrings.I.noString)) || timer < 0) 
			{
				Screen.SetResolution(ValidResolutions[oldResolution].width,ValidResolutions[oldResolution].height,oldFullscreen,ValidResolutions[oldResolution].refreshRate);
				selectedRes = oldResolution;
				fullscreen = prevFullscreen = oldFullscreen;
				switchingRes = false;
			}
			// Confirming makes the current settings the new revert point.
			if (GUILayout.Button(Localization.Translate(OptionsStrings.I.yesString))) {
				oldResolution = selectedRes;
				oldFullscreen = fullscreen;
				switchingRes = false;
			}
			GUILayout.EndHorizontal();
			GUILayout.EndVertical();
			GUILayout.FlexibleSpace();
			return false;
		}
		bool back = false;
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical(GUI.skin.box);
		GUILayout.Label(Localization.Translate(OptionsStrings.I.volumeString), "Header");
		volume = GUILayout.HorizontalSlider(volume, 0, 1);
		GUILayout.Space(35);
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		mute = GUILayout.Toggle(mute, Localization.Translate(OptionsStrings.I.muteString), "ChunkySelector");
		AudioListener.volume = mute ? 0 : volume;
		GUILayout.Space(20);
		AudioSettings.musicEnabled = GUILayout.Toggle(AudioSettings.musicEnabled, Localization.Translate(OptionsStrings.I.musicString), "ChunkySelector");
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.Space(35);
		GUILayout.Label(Localization.Translate(OptionsStrings.I.graphicsString), "Header");
		// The index before the grid is drawn, used to detect a click on a different resolution.
		int oldSelectedRes = selectedRes;
		fullscreen = GUILayout.Toggle(fullscreen,Localization.Translate(OptionsStrings.I.fullscreenString),"WideChunkySelector",GUILayout.Width (200));
		GUILayout.BeginHorizontal();
		GUILayout.BeginVertical();
		GUILayout.Label(Localization.Translate(OptionsStrings.I.resolutionString));
		GUILayout.BeginVertical();
		scrollPosition = GUILayout.BeginScrollView(scrollPosition);
		
		selectedRes = GUILayout.SelectionGrid(selectedRes,ValidResolutionStrings.ToArray(),1,"WideChunkySelector");
		if (oldSelectedRes != selectedRes)
		{
			// The revert target is the previously selected index together with the current
			// fullscreen toggle. The switch is applied at once and the 15-second timer restarts.
			oldResolution = oldSelectedRes;
			oldFullscreen = fullscreen;
			Screen.SetResolution(ValidResolutions[selectedRes].width,ValidResolutions[selectedRes].height,fullscreen,ValidResolutions[selectedRes].refreshRate);
			switchingRes = true;
			startedSwitchingRes = Time.time;
		}
		
		GUILayout.EndVertical();
		GUILayout.EndScrollView();
		GUILayout.EndVertical();
		GUILayout.BeginVertical();
		GUILayout.Label(Localization.Translate(OptionsStrings.I.qualityString));
		int oldQuality = selectedQuality;
		selectedQuality = GUILayout.SelectionGrid(selectedQuality,Localization.Translate(OptionsStrings.I.qualityStrings),1,"ChunkySelector");
		if (oldQuality != selectedQuality)
		{
			// Index 0 maps to Fastest, 1 to Simple and any other index to Beautiful. The index
			// itself is what gets saved.
			QualitySettings.currentLevel = selectedQuality == 0 ? QualityLevel.Fastest : selectedQuality == 1 ? QualityLevel.Simple : QualityLevel.Beautiful;	
			PlayerPrefs.SetInt("QualityLevel",selectedQuality);
		}
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();
		GUILayout.Label(Localization.Translate(OptionsStrings.I.resolutionSwitchWarningString));
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		// Back saves audio, resolution index and fullscreen. Quality is already saved when it
		// changes, and fullscreen also when CheckFullScreen applies it.
		if (GUILayout.Button(Localization.Translate("Back"))) {
			back = true;
			PlayerPrefs.SetInt("Music",AudioSettings.musicEnabled ? 1 : 0);
			PlayerPrefs.SetFloat("Volume",volume);
			PlayerPrefs.SetInt("Mute",mute ? 1 : 0);
			PlayerPrefs.SetInt("Resolution",selectedRes);
            PlayerPrefs.SetInt ("Fullscreen",fullscreen ? 1 : 0);
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		GUILayout.FlexibleSpace();
		return back;
	}
	
    public bool OccludesPosition(Vector2 position) 
	{
        // Uses the rects from the latest OnGUI: the menu window while the menu is open, otherwise
        // the menu button.
        return showMenu ? window.Contains(position) : menuButtonRect.Contains(position);
    }
}
