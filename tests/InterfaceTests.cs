using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using UnityEngine;
using Xunit;

/// <summary>The graveyard's interface: the tutorial, the help orb, the game menu, the cheats and the strings.</summary>
public class InterfaceTests {
	static void Run(params string[] commands) {
		foreach (string command in commands) Program.Run(command, TextWriter.Null);
	}

	static bool Drawn(string image) {
		return GUIPass.Controls.Any(c => c.image == image || c.style == image);
	}

	static bool Shows(string text) {
		return GUIPass.Controls.Any(c => c.text == text);
	}

	static GUIControl[] Arrows { get { return GUIPass.Controls.Where(c => c.image == "Arrow").ToArray(); } }

	static void Veteran() {
		Setup.Arrive();
		Run("click I'm a seasoned graveyard veteran", "frames 2");
	}

	static string SavedTutorials() {
		StringBuilder xml = new StringBuilder();
		using (XmlWriter writer = XmlWriter.Create(xml)) Tutorials.SaveToXml(writer);
		return xml.ToString();
	}

	[Fact]
	public void TheTutorialsStepsFollowThePlayerAndItsPopupsAndTipsHoldTheClock() {
		Setup.Arrive();
		Tutorials t = Tutorials.instance;
		// Funerals are counted for the whole session, whose earlier tests held some; this day's start from none.
		typeof(Funeral).GetField("funeralCount", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
		// The intro's first-time answer starts the tutorial with a popup that holds the game and the clock; its
		// close button asks whether to turn the tutorial off, and still wanting help brings it back.
		Run("click This is my first time playing", "frames 2");
		Assert.Equal(0, t.stage);
		Assert.True(Shows(t.stages[0].message));
		Assert.Equal(InterfaceState.TUTORIALPOPUP, InterfaceStates.instance.state);
		float clock = TimeManager.TimeOfDay;
		Run("frames 20");
		Assert.Equal(clock, TimeManager.TimeOfDay);
		Run("click tutorialx", "frames 1");
		Assert.True(Shows(t.turnOffTutorialsString));
		Run("click " + t.stillWantHelpString, "frames 1", "click Okay", "frames 1");
		// A directive line; the clock stops at the stage's hour until the player walks, then into the yard.
		Assert.Equal(1, t.stage);
		Assert.True(Shows(t.stages[1].message));
		Assert.Equal(InterfaceState.NORMAL, InterfaceStates.instance.state);
		Engine.Step(1100);
		Assert.InRange(TimeManager.TimeOfDay, TimeManager.ConvertTime(8.9f), TimeManager.ConvertTime(9));
		Run("square 12 4", "down", "up");
		Assert.True(Engine.StepUntil(() => t.stage == 2, 400));
		Run("square 12 8", "down", "up");
		Assert.True(Engine.StepUntil(() => t.stage == 3 && Shows(t.stages[3].message), 400));
		Run("click Okay", "frames 1");
		// Talking to the visitor and taking the job point at the job pane on the screen.
		Assert.True(Engine.StepUntil(() => Setup.At(10, 2).item, 1000));
		Click(10, 2);
		Assert.True(Engine.StepUntil(() => t.stage == t.acceptJobIndex, 1000));
		Run("frames 1", "click Accept", "frames 2");
		Assert.Equal(Screen.width - 175 - 16, Assert.Single(Arrows).rect.x);
		// Pointing at the pane moves the arrow to the Shovel, the only tool allowed; the dug grave points at the depot.
		Run("mouse 800 718", "frames 2", "key 4");
		Assert.Equal(t.pickShovelIndex, t.stage);
		Rect shovel = GUIPass.Controls.First(c => c.kind == "Button" && c.image == "Shovel").rect;
		Assert.Equal(shovel.center.x - 16, Assert.Single(Arrows).rect.x);
		Assert.Equal("Walk", Player.tools.CurrentTool.ShortName);
		Run("key 2", "frames 40", "square 12 8", "down", "square 12 9", "frames 2", "up");
		Assert.True(Engine.StepUntil(() => t.stage == t.goToGraveDepotIndex, 1000));
		Run("frames 30");
		Vector3 depot = Camera.main.WorldToScreenPoint(GameObject.Find("Headstone Depot(Clone)").transform.position);
		Assert.Equal(depot.x - 16, Assert.Single(Arrows).rect.x, 1);
		// The headstone taken from the depot is in hand; it goes at the grave's end, then the Chisel engraves it.
		Job first = JobManager.instance.jobQueue[0];
		TakeFromDepot(9, 3, "Wooden Cross");
		Assert.Equal(t.placedGraveIndex, t.stage);
		Assert.Equal("Hand", Player.tools.CurrentTool.ShortName);
		Click(12, 7);
		Assert.True(Engine.StepUntil(() => t.stage == t.useChiselIndex, 1000));
		Engrave(12, 7, first);
		// The funeral; until the family is talked to, Bingo's shop stays shut, then it opens at its own step.
		Assert.True(Engine.StepUntil(() => t.stage == t.talkToFuneralNPCIndex && Setup.At(20, 2).item, 3000));
		Click(20, 2);
		Run("wait 6");
		Assert.False(BuyMenu.instance.showMenu);
		Assert.True(Engine.StepUntil(() => Setup.At(13, 2).item && Setup.At(13, 2).item.GetComponent<FuneralNPC>(), 3000));
		Click(13, 2);
		Assert.True(Engine.StepUntil(() => Shows("Okay"), 1000));
		Run("click Okay", "frames 2");
		Assert.True(Player.money >= 50);
		Click(20, 2);
		Assert.True(Engine.StepUntil(() => BuyMenu.instance.showMenu, 1000));
		Run("frames 1", "click Structure", "frames 1", "click Bench", "frames 1", "click Close", "frames 1");
		Assert.Equal(t.mustAcceptSecondJobIndex, t.stage);

		// The second job is taken before its grave is readied; the headstone depot is open at this step.
		Assert.True(Engine.StepUntil(() => Setup.At(10, 2).item, 20000));
		Click(10, 2);
		Assert.True(Engine.StepUntil(() => Shows("Accept"), 1000));
		Run("click Accept", "frames 2", "key 2", "frames 2", "square 15 8", "down", "square 15 9", "frames 2", "up");
		Assert.True(Engine.StepUntil(() => Setup.At(15, 8).HasGrave && Setup.At(15, 8).grave.IsDone(), 1000));
		Job second = JobManager.instance.jobQueue[0];
		TakeFromDepot(9, 3, "Wooden Cross");
		Click(15, 7);
		Assert.True(Engine.StepUntil(() => t.stage == t.enterDecorationTutorial + 1, 1000));
		Run("frames 1", "click Okay", "frames 1");
		TakeFromDepot(14, 3, "Bench");
		Assert.Equal("Hand", Player.tools.CurrentTool.ShortName);
		Click(16, 8);
		TakeFromDepot(15, 3, "Daisies");
		Click(14, 8);
		Assert.True(Engine.StepUntil(() => t.stage == t.thirdNudgeSegment, 1000));
		// Finishing on one's own: engraving moves on to the paths.
		Engrave(15, 7, second);
		Assert.Equal(t.laidPathIndex - 1, t.stage);
		Run("frames 1", "click Okay", "frames 1", "key 3", "wait 3", "square 12 3", "frames 1", "down", "square 12 4", "frames 1", "square 12 5",
			"frames 1", "up", "frames 1", "click PathOK");
		Assert.True(Engine.StepUntil(() => t.stage == t.laidPathIndex + 1, 1000));
		Run("frames 1", "click Okay", "frames 1");
		Assert.Equal(t.enterEndDayTutorial, t.stage);

		// A tip (the second funeral's) shows once, holds the clock until its OK and is saved as shown.
		Assert.True(Engine.StepUntil(() => t.showingTip, 3000));
		Run("frames 2");
		Assert.True(Shows(t.tips[0].message));
		Assert.False(Tutorials.ShowTip("gogetcash"));
		clock = TimeManager.TimeOfDay;
		Run("frames 20", "click Okay", "frames 20");
		Assert.False(t.showingTip);
		Assert.True(TimeManager.TimeOfDay > clock);
		Assert.Contains("name=\"gogetcash\" complete=\"true\"", SavedTutorials());

		// The day wraps up with the family's pay; the house then asks to sleep, and sleeping ends the tutorial and the day.
		Click(13, 2);
		Assert.True(Engine.StepUntil(() => Shows("Okay"), 1000));
		Run("click Okay", "frames 2");
		Assert.Equal(t.endTheDayIndex, t.stage);
		Click(17, 1);
		Assert.True(Engine.StepUntil(() => Shows("Sleep"), 600));
		Run("click Sleep");
		Assert.True(t.mainTutorialsDone);
		Assert.True(Engine.StepUntil(() => Shows("Skip (ESC)"), 300));
		Run("key Escape");
		Assert.True(Engine.StepUntil(() => TimeManager.instance.day == 2 && !TimeManager.instance.dayEnding, 3000));
		Assert.True(Tutorials.AllowedToPickTool("Axe"));
		Assert.False(Tutorials.CanBlockTime());
		// Then an hour without progress brings the help orb's prompt.
		Assert.True(Engine.StepUntil(() => Shows(HelpScreen.instance.promptText), 3000));
		Assert.Empty(Engine.Errors);
	}

	/// <summary>Clicks a square once the camera has settled after the last walk.</summary>
	static void Click(int x, int y) {
		Run("wait 1", "square " + x + " " + y, "down", "up");
	}

	/// <summary>Opens the depot at x, y and takes the item.</summary>
	static void TakeFromDepot(int x, int y, string item) {
		Click(x, y);
		Assert.True(Engine.StepUntil(() => Drawn(item), 1000));
		Run("click " + item, "frames 1");
	}

	/// <summary>Engraves the job on the headstone at x, y with the Chisel.</summary>
	static void Engrave(int x, int y, Job job) {
		Run("key 5");
		Click(x, y);
		Assert.True(Engine.StepUntil(() => Shows(job.name), 1000));
		Run("click " + job.name, "frames 1");
		Assert.Same(job, Setup.At(x, y + 1).grave.job);
	}

	[Fact]
	public void ClosingATipAndDoingItAloneEndsTheTutorialAndFreesTheClock() {
		Setup.Arrive();
		Run("click This is my first time playing", "frames 2", "click Okay", "frames 1");
		Tutorials.ShowTip("gogetcash");
		Run("frames 2", "click tutorialx", "frames 1", "click Yes, I want to do it on my own.", "frames 2");
		Assert.False(Tutorials.PlayerWantsTutorials);
		Assert.False(Tutorials.instance.showingTip);
		Assert.False(TimeManager.Paused);
		Assert.Equal(InterfaceState.NORMAL, InterfaceStates.instance.state);
		Assert.True(Drawn("helporb"));
		Assert.DoesNotContain(GUIPass.Controls, c => c.style.StartsWith("Tutorial"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheHelpOrbPagesAndPromptsAfterAnHourWithoutProgress() {
		Setup.Arrive();
		// A player past the day-1 tutorial (as its last step would leave it) who still wants help, early jobs ahead.
		Run("click This is my first time playing", "frames 2", "click Okay", "frames 1");
		Tutorials.instance.mainTutorialsDone = true;
		HelpScreen help = HelpScreen.instance;
		Assert.False(help.Prompting);
		Assert.True(Engine.StepUntil(() => Shows(help.promptText), 1500));
		Assert.True(TimeManager.TimeOfDay >= TimeManager.ConvertTime(9));
		Run("click tutorialx", "frames 1");
		Assert.False(Shows(help.promptText));

		// The orb opens the page of the current step (no job yet: page 1) and pauses the game.
		Run("click helporb", "frames 30");
		Assert.Equal(InterfaceState.MENU, InterfaceStates.instance.state);
		Assert.True(TimeManager.Paused);
		Assert.True(Drawn("HelpPage1"));
		Run("click help_prev", "frames 1");
		Assert.True(Drawn("HelpPage0"));
		Assert.False(Drawn("help_prev"));
		for (int i = 0; i < 7; i++) Run("click help_next", "frames 1");
		Assert.True(Drawn("HelpPage7"));
		Assert.False(Drawn("help_next"));
		Run("click help_return", "frames 30");
		Assert.False(help.showingHelp);
		Assert.Equal(InterfaceState.NORMAL, InterfaceStates.instance.state);
		Assert.False(TimeManager.Paused);

		// Opened over the game menu, a second click on return while the window shrinks closes it only once.
		Run("key Escape", "frames 1", "click helporb", "frames 30", "click help_return", "frames 1", "click help_return", "frames 30");
		Assert.False(help.showingHelp);
		Assert.True(Shows("Return to Game"));
		Assert.Equal(InterfaceState.MENU, InterfaceStates.instance.state);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void EscapeOpensTheGameMenuWithOptionsAndQuitToTheTitle() {
		Veteran();
		Run("key Escape", "frames 1");
		Assert.True(Shows("Return to Game"));
		Assert.True(TimeManager.Paused);
		Run("click Return to Game", "frames 1");
		Assert.False(TimeManager.Paused);
		Assert.Equal(InterfaceState.NORMAL, InterfaceStates.instance.state);

		// The menu button opens it too; Options stores the volume on Back, which returns to the menu.
		Run("click Game Menu", "frames 1", "click Options", "frames 1", "slide 0 0.3", "click Back", "frames 1");
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("Volume"));
		Assert.Equal(0.3f, AudioListener.volume);
		Assert.True(Shows("Return to Game"));

		Run("click Quit to Title", "frames 1");
		Assert.True(Shows("Quit to the title menu?"));
		Run("click Cancel", "frames 1", "click Quit to Title", "frames 1", "click Quit", "frames 2");
		Assert.Equal(0, Application.loadedLevel);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheCheatCodeTurnsOnMoneyLithodesABurstAndReputation() {
		Veteran();
		try {
			// A wrong key in the sequence starts it over.
			foreach (string key in "X Y A Z Z Y K".Split(' ')) Run("key " + key, "frames 1");
			Assert.False(Player.cheatsEnabled);
			Assert.Equal(0, Player.money);
			foreach (string key in "X Y Z Z Y".Split(' ')) Run("key " + key, "frames 1");
			Assert.True(Player.cheatsEnabled);
			Run("key K", "key L", "key J", "frames 1");
			Assert.Equal(10000 + 10 + 1000000, Player.money);
			Assert.Equal(100, Player.lithodes);
			Run("key Space", "frames 1");
			Assert.NotNull(GameObject.Find("Lithode Effect(Clone)"));
			// The burst's lithodes fly to the player.
			Run("wait 10");
			Assert.Equal(100 + LithodeRewards.LithodesForBurial(null), Player.lithodes);
			float reputation = JobManager.instance.reputation;
			Run("key Y", "frames 1");
			Assert.True(JobManager.instance.reputation > reputation);
			Assert.Empty(Engine.Errors);
		} finally {
			Player.cheatsEnabled = false;
		}
	}

	static void ResetLocalization() {
		foreach (string name in new[] { "dictionary", "missing", "noTranslation" }) {
			FieldInfo field = typeof(Localization).GetField(name, BindingFlags.NonPublic | BindingFlags.Static);
			field.SetValue(null, field.FieldType == typeof(bool) ? (object)false : null);
		}
	}

	/// <summary>The first Localization to wake chooses the language for the run.</summary>
	static void WakeLocalization(int language, params TextAsset[] translations) {
		ResetLocalization();
		TextAsset keys = new TextAsset(File.ReadAllText(Application.dataPath + "/Localization/keys.txt"));
		GameObject go = new GameObject("Language");
		go.SetActive(false);
		Localization localization = go.AddComponent<Localization>();
		localization.keys = keys;
		localization.translations = translations;
		localization.language = language;
		go.SetActive(true);
	}

	[Fact]
	public void StringsGoThroughTheKeysAndTheChosenTranslation() {
		try {
			// Every key has its line in the English file; a second language pairs with the keys line by line.
			Setup.Fresh();
			string english = File.ReadAllText(Application.dataPath + "/Localization/english.txt");
			Assert.Equal(File.ReadAllLines(Application.dataPath + "/Localization/keys.txt").Length, english.Split('\n').Length - 1);
			WakeLocalization(1, new TextAsset(english), new TextAsset(english.ToUpperInvariant()));
			Profile.Create("ann");
			Profile.CreateGraveyard("hill");
			Profile.currentGraveyard = "hill";
			Application.LoadLevel(1);
			Engine.Step(3);
			Assert.True(Shows("THIS IS MY FIRST TIME PLAYING"));
			Assert.Equal("XX", Localization.Translate("No such string"));
			Assert.Equal("XX", Localization.Translate("No such string"));
			Assert.Empty(Engine.Errors);

			// A language past the translations keeps the keys, unknown ones too.
			Setup.Fresh();
			WakeLocalization(2, new TextAsset(english));
			Assert.Equal("Options", Localization.Translate("Options"));
			Assert.Equal("No such string", Localization.Translate("No such string"));
		} finally {
			ResetLocalization();
		}
	}
}
