/*
 * Tests of the title scene that play it as a user would. Each test starts the game with
 * Program.Start, steps the engine frame by frame, and clicks GUI controls by their text through
 * GUIPass. It then asserts on the controls drawn, on the files under Setup.DataPrefix, and on
 * audio, screen and quality state. Start wipes saves and PlayerPrefs; Restart keeps both, so the
 * second start in a test reads back what the first one stored. Each test ends by checking
 * Engine.Errors, which is empty except where a duplicate profile name is expected to log one
 * error.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The title scene (scene 0) and its menus, played from the start with the mouse and the menu's texts.</summary>
public class TitleTests {
	/// <summary>Starts the game on a fresh player (no profiles, no stored options).</summary>
	static void Start() {
		Setup.Fresh();
		PlayerPrefs.DeleteAll();
		Program.Start();
	}

	/// <summary>Starts the game again as a new run would, keeping saves and PlayerPrefs.</summary>
	static void Restart() {
		Engine.Reset();
		// Sets the static music flag back to on, so a false value after the restart can only come
		// from the setting that the start reads back.
		AudioSettings.musicEnabled = true;
		Program.Start();
		Engine.Step(1);
	}

	/// <summary>Waits out the unskippable splash (one image in data/Splash: 4 s) and clicks.</summary>
	static void ClickPast() {
		// Waits 0.1 s past the four-second splash, so the click lands once the splash can be
		// skipped.
		Engine.Wait(4.1f, 1000);
		MouseClick();
	}

	static void MouseClick() {
		Engine.MouseDown();
		Engine.Step(1);
		Engine.MouseUp();
		// The two frames after release let the menu act on the click and draw its next page before
		// the caller asserts on it.
		Engine.Step(2);
	}

	static void Click(string text, int n = 0) {
		// n picks the n-th control with this text, as with the Delete button drawn once per row.
		GUIPass.Click(text, n);
		Engine.Step(2);
	}

	static void Type(string text) {
		GUIPass.Type(text);
		Engine.Step(1);
	}

	static bool Shows(string text) {
		return GUIPass.Controls.Any(c => c.text == text);
	}

	/// <summary>
	/// Keeps the drawn order, so comparing the result with an array checks both which labels are
	/// shown and in what order.
	/// </summary>
	static string[] Labels(params string[] among) {
		return GUIPass.Controls.Where(c => c.kind == "Label" && among.Contains(c.text)).Select(c => c.text).ToArray();
	}

	[Fact]
	public void SplashFadeThenAClickOpensNameEntryOrTheProfileList() {
		Start();
		Engine.Step(1);
		SplashParade parade = Object.FindObjectOfType<SplashParade>();
		// 0.jpg is loaded into the first slot; the missing 1.jpg and 2.jpg leave their slots empty.
		Assert.NotNull(parade.splashGUITex[0].texture);
		Assert.Null(parade.splashGUITex[1].texture);
		GUITexture black = parade.blackScreenFader.guiTexture;
		AudioSource music = GameObject.Find("Title Music").audio;
		Assert.True(music.isPlaying);
		Assert.Equal(1f, music.volume);

		Engine.Wait(3, 1000);
		// Three seconds in, the fader is fully black.
		Assert.Equal(1f, black.color.a);
		// A click while the screen is still black is ignored, and no GUI control appears.
		MouseClick();
		Assert.Empty(GUIPass.Controls);
		Engine.Wait(2.5f, 1000);
		// Another 2.5 s puts the fader about halfway through its fade, and a click is now taken.
		Assert.InRange(black.color.a, 0.4f, 0.6f);
		MouseClick();
		Assert.True(Shows("Enter a Profile Name"));
		Engine.Wait(2, 1000);
		Assert.Equal(0f, black.color.a);
		Assert.Empty(Engine.Errors);

		// Next start: a profile exists and the music setting (as the options page stores it) is off.
		Profile.Create("ann");
		PlayerPrefs.SetInt("Music", 0);
		Restart();
		Assert.Equal(0f, GameObject.Find("Title Music").audio.volume);
		ClickPast();
		Assert.True(Shows("Choose a Profile"));
		Assert.True(Shows("ann"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ProfileNamesAreTypedChosenAndDeletedAfterConfirming() {
		Start();
		ClickPast();
		Click("OK");
		Assert.True(Shows("Enter a Profile Name"));
		Assert.True(Profile.NoneExist());
		Type("ann");
		Click("OK");
		Assert.True(Directory.Exists(Setup.DataPrefix + "/profiles/ann"));
		Assert.True(Shows("Enter a Graveyard Name"));
		Click("Cancel");
		Click("Back");
		Assert.True(Shows("Choose a Profile"));

		Click("New Profile");
		Type("ann");
		Click("OK");
		Assert.True(Shows("A profile with the name \"ann\" already exists."));
		// The duplicate name logs exactly one error; the check at the end of the test shows no
		// further error was logged.
		Assert.Single(Engine.Errors);
		Type("bob");
		Click("OK");
		Click("Cancel");
		Click("Back");
		Assert.Equal(new[] { "ann", "bob" }, Profile.ListProfiles().OrderBy(p => p));

		// The row index in ListProfiles is passed as n, which ties the Delete buttons' drawn order
		// to that list's order.
		int bob = Profile.ListProfiles().IndexOf("bob");
		Click("Delete", bob);
		Assert.True(Shows("Delete the profile \"bob\" and all its graveyards?"));
		Click("Cancel");
		Assert.True(Directory.Exists(Setup.DataPrefix + "/profiles/bob"));
		Click("Delete", bob);
		Click("Delete");
		Assert.False(Directory.Exists(Setup.DataPrefix + "/profiles/bob"));
		Assert.False(Shows("bob"));
		Click("ann");
		Assert.Equal("ann", Profile.currentProfile);
		Assert.True(Shows("Enter a Graveyard Name"));
		Assert.Single(Engine.Errors);
	}

	[Fact]
	public void NewGraveyardOnADifficultyLoadsScene1AndSavedOnesAreListedPickedAndDeleted() {
		Start();
		ClickPast();
		Type("ann");
		Click("OK");
		Type("hill");
		Click("OK");
		Assert.True(Shows("Select a Difficulty"));
		GUIPass.Click("Hard");
		Engine.Step(1);
		// One step after the difficulty is picked, the new graveyard's save is a copy of
		// SavedMap.xml, before the scene load starts.
		Assert.Equal(File.ReadAllText(Application.dataPath + "/SavedMap.xml"), File.ReadAllText(Profile.saveDirectoryPrefix + "hill.xml"));
		Engine.Step(1);
		Assert.True(Shows("Please wait..."));
		Engine.Step(2);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal("hill", Profile.currentGraveyard);
		// Hard is stored as 2; Easy is stored as 0, as checked below.
		Assert.Equal(2, Difficulty.instance.difficulty);
		Player.money = 250;
		JobManager.instance.reputation = 0.5f;
		// The day's save, as the next morning writes it; then back to the title as its game menu does.
		SaveLoad.SaveGraveyard("hill.xml");
		Assert.Empty(Engine.Errors);
		// These are the expected texts of this graveyard's row, built from the state saved just
		// above.
		string[] hill = { "Day " + TimeManager.instance.day, "$250", "Reputation 50%", "Hard" };
		Application.LoadLevel(0);
		Engine.Step(1);
		ClickPast();
		Click("ann");
		Assert.True(Shows("Choose a Graveyard"));
		Assert.Equal(hill, Labels(hill));

		Click("New Graveyard");
		Type("vale");
		Click("OK");
		Click("Easy");
		Engine.Step(2);
		Application.LoadLevel(0);
		Engine.Step(1);
		ClickPast();
		Click("ann");
		// Left before its first day ended, a new graveyard keeps the difficulty it was made on.
		Click("vale");
		Engine.Step(2);
		Assert.Equal(0, Difficulty.instance.difficulty);
		Application.LoadLevel(0);
		Engine.Step(1);
		ClickPast();
		Click("ann");
		Click("Delete", Profile.ListGraveyards().FindIndex(g => g.name == "vale"));
		Assert.True(Shows("Delete the graveyard \"vale\"?"));
		Click("Delete");
		Assert.False(File.Exists(Profile.saveDirectoryPrefix + "vale.xml"));
		Assert.False(Shows("vale"));
		Click("hill");
		Engine.Step(2);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal("hill", Profile.currentGraveyard);
		Assert.Equal(2, Difficulty.instance.difficulty);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void LeaderboardsSortedByDaysOrByCash() {
		Start();
		// Results as the endgame records them.
		Leaderboards2.RecordScore("ann", "hill", 30, 500, 0);
		Leaderboards2.RecordScore("bob", "vale", 50, 100, 1);
		Leaderboards2.RecordScore("cy", "moor", 40, 900, 2);
		ClickPast();
		Click("Cancel");
		Click("Leaderboards");
		Assert.Equal(new[] { "ann", "cy", "bob" }, Labels("ann", "bob", "cy"));
		Assert.Equal(new[] { "50", "$100", "Normal" }, Labels("50", "$100", "Normal"));
		// With two entries shown, sorting by cash lists cy ($900) and ann ($500), and bob ($100)
		// is cut.
		Object.FindObjectOfType<TitleMenu>().leaderboardEntries = 2;
		Click("By Cash");
		Assert.Equal(new[] { "cy", "ann" }, Labels("ann", "bob", "cy"));
		Click("Back");
		Assert.True(Shows("Choose a Profile"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TitleOptionsAreAppliedStoredOnBackAndAppliedAtTheNextStart() {
		Start();
		ClickPast();
		Click("Cancel");
		Click("Options");
		// The first slider sets the listener volume directly.
		GUIPass.Slide(0, 0.3f);
		Engine.Step(1);
		Assert.Equal(0.3f, AudioListener.volume);
		Click("Mute");
		Assert.Equal(0f, AudioListener.volume);
		Click("Music");
		Assert.Equal(0f, GameObject.Find("Title Music").audio.volume);
		Click("Fullscreen");
		Assert.True(Screen.fullScreen);
		Assert.True(Shows("Use selected resolution?"));
		// No takes it back, and the taken-back mode is no new change to confirm.
		Click("No");
		Assert.False(Screen.fullScreen);
		Assert.False(Shows("Use selected resolution?"));
		Click("Fullscreen");
		Click("Yes");
		// The new resolution applies at once, and if it is not confirmed within 15 s it reverts to
		// 1024 wide.
		Click("1280x720, 60Hz");
		Assert.Equal(1280, Screen.width);
		Assert.True(Shows("Setting will revert in 15 seconds"));
		Engine.Wait(15.1f, 1000);
		Assert.Equal(1024, Screen.width);
		Click("1280x720, 60Hz");
		Click("Yes");
		Click("Good");
		Assert.Equal(QualityLevel.Fastest, QualitySettings.currentLevel);
		Click("Back");
		Assert.True(Shows("Choose a Profile"));
		Assert.Empty(Engine.Errors);

		// Every option stored on Back is applied again at this start.
		Restart();
		Assert.Equal(1280, Screen.width);
		Assert.True(Screen.fullScreen);
		Assert.Equal(0f, AudioListener.volume);
		Assert.False(AudioSettings.musicEnabled);
		Assert.Equal(QualityLevel.Fastest, QualitySettings.currentLevel);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void CreditsAndBack() {
		Start();
		ClickPast();
		Click("Cancel");
		Click("Credits");
		Assert.True(Shows("Credits"));
		Assert.False(Shows("Choose a Profile"));
		Click("Back");
		Assert.True(Shows("Choose a Profile"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void FirstStartDetectsQualityLaterStartsApplyIt() {
		Start();
		Light light = GameObject.Find("Light").light;
		Engine.Wait(2.1f, 1000);
		// With no stored level, the first start detects one and stores 2, which is Beautiful.
		Assert.Equal(2, PlayerPrefs.GetInt("QualityLevel"));
		Assert.Equal(QualityLevel.Beautiful, QualitySettings.currentLevel);
		// The light's shadow strength rises over time: it is still below 0.8 at 2.1 s and reaches
		// 0.8 about a second later.
		Assert.True(light.shadowStrength < 0.8f);
		Engine.Wait(1.1f, 1000);
		Assert.Equal(0.8f, light.shadowStrength);

		Restart();
		Assert.Equal(QualityLevel.Beautiful, QualitySettings.currentLevel);
		// On a later start the stored level is applied, and the shadows start at full strength.
		Assert.Equal(0.8f, GameObject.Find("Light").light.shadowStrength);
		Assert.Empty(Engine.Errors);
	}
}
