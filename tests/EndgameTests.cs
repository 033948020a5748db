using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

/// <summary>Boss jobs and the end of the game, from day 12 of a saved graveyard.</summary>
public class EndgameTests {
	/// <summary>
	/// A player's graveyard on day 12 (tutorials done, tips seen, $5000, 15 lithodes, the Zomb-B-Gone won), at land
	/// level 1 with the first boss (Old Man Grimsby, 10 lithodes) due the day after: the new graveyard with
	/// Endgame.xml's game state, each edit a pair of texts to replace in it.
	/// </summary>
	static void Load(string[] edits = null, [CallerFilePath] string source = "") {
		Setup.Fresh();
		Profile.Create("ann");
		Profile.CreateGraveyard("hill");
		Profile.currentGraveyard = "hill";
		string state = File.ReadAllText(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(source), "Endgame.xml"));
		for (int i = 0; edits != null && i < edits.Length; i += 2) state = state.Replace(edits[i], edits[i + 1]);
		string file = Profile.saveDirectoryPrefix + "hill.xml";
		File.WriteAllText(file, File.ReadAllText(file).Replace("</graveyard>", state + "</graveyard>"));
		Application.LoadLevel(1);
		Engine.Step(3);
	}

	static void Run(params string[] commands) {
		foreach (string command in commands) Program.Run(command, TextWriter.Null);
	}

	static bool Shows(string text) {
		return GUIPass.Controls.Any(c => c.text == text || c.image == text || c.style == text);
	}

	/// <summary>Clicks a square; the player walks there and, when it is special, uses it.</summary>
	static void Use(int x, int y) {
		Run("square " + x + " " + y, "down", "up");
	}

	static bool Visitor(int x, int y, string name) {
		Square s = Setup.At(x, y);
		return s.item && s.item.type.FullName == name;
	}

	/// <summary>Sleeps in the house, deposits nothing and starts the next day.</summary>
	static void NextDay() {
		Use(17, 1);
		Assert.True(Engine.StepUntil(() => Shows("Sleep"), 600));
		Run("click Sleep");
		Assert.True(Engine.StepUntil(() => Shows("horizontalslider"), 600));
		Run("slide 0 0", "click Deposit $0");
		Assert.True(Engine.StepUntil(() => Shows("Start Next Day"), 600));
		Run("click Start Next Day");
		Assert.True(Engine.StepUntil(() => !TimeManager.instance.dayEnding, 600));
	}

	[Fact]
	public void ABossComesIsAcceptedUnlockedWithLithodesBuriedAndCompletedOrFailsWhenItsDaysRunOut() {
		Load();
		BossJob boss = JobManager.CurrentBossJob();
		BossStructure tomb = boss.structure;
		Assert.False(tomb.niceObject.activeSelf);
		NextDay();
		Assert.Equal(BossState.Available, boss.state);
		// The boss car brings its visitor to the boss road's stop at 8:30.
		Assert.True(Engine.StepUntil(() => Visitor(4, 2, "Boss Visitor"), 1000));
		Use(4, 2);
		Assert.True(Engine.StepUntil(() => Shows("Lithodes needed: 10"), 600));
		Assert.True(Shows("Old Man Grimsby ran the mill for ninety years. His family wants him in the old tomb."));
		Assert.True(Shows("Days Left: 5"));
		Run("click Accept");
		// The camera shows the tomb with the boss's picture while the lithodes flash, then comes back.
		Assert.True(Engine.StepUntil(() => GUIPass.Controls.Any(c => c.image == "Old Man Grimsby") && Tools.indicateLithodes, 300));
		Assert.True(Engine.StepUntil(() => InterfaceStates.instance.state == InterfaceState.NORMAL, 600));
		Assert.False(Visitor(4, 2, "Boss Visitor"));
		Assert.True(Shows("JobBox_Special") && Shows("Days Left: 5") && Shows("lithodeSmallSlot") && Shows("x 10"));

		// The lithode spot on the tomb's soulstream square takes the lithodes and restores the tomb.
		Use(4, 21);
		Assert.True(Engine.StepUntil(() => Player.lithodes == 5, 1500));
		Assert.True(tomb.niceObject.activeSelf && !tomb.ruinedObject.activeSelf);
		Assert.Equal(BossState.Unlocked, boss.state);
		Engine.Step(1);
		Assert.True(Shows("Reserved") && Shows("lithodeSmall"));
		// The boss funeral: the mourners gather before the tomb, then the family waits by the hearse.
		Assert.True(Engine.StepUntil(() => Object.FindObjectsOfType(typeof(Funeralgoer)).Any(f => Grid.WorldToGridSquare(((Funeralgoer)f).transform.position) == Setup.At(4, 20)), 2000));
		Assert.True(Engine.StepUntil(() => boss.state == BossState.Buried, 1000));
		Assert.True(Engine.StepUntil(() => Visitor(13, 2, "Boss Funeral Visitor"), 2000));
		Run("hold DownArrow", "frames 170", "release DownArrow", "hold RightArrow", "frames 60", "release RightArrow", "frames 5");
		Use(13, 2);
		Assert.True(Engine.StepUntil(() => Shows("He ground the village's flour and never missed a day. Rest well."), 600));
		Run("click Okay", "frames 1");
		Assert.Equal(BossState.Complete, boss.state);
		Assert.False(Shows("JobBox_Special"));
		Assert.Empty(Engine.Errors);

		// An accepted boss with no days left fails at the day's end.
		Load(new[] { "<bossJob index=\"0\" daysLeft=\"5\" state=\"Hidden\"/>", "<bossJob index=\"0\" daysLeft=\"0\" state=\"Accepted\"/>" });
		Assert.True(Shows("JobBox_Special"));
		NextDay();
		Assert.Equal(BossState.Failed, JobManager.CurrentBossJob().state);
		Assert.False(Shows("JobBox_Special"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AtFullReputationWithTheLastGiftTheEndgameVisitorEndsTheGameRecordsItAndShowsTheNewspaper() {
		Load(new[] { "<level>1</level>", "<level>3</level>", "<reputation>0.3</reputation>", "<reputation>1</reputation>",
			"currentReward=\"1\"", "currentReward=\"5\"" });
		Assert.True(Engine.StepUntil(() => Visitor(4, 2, "Endgame Visitor"), 1000));
		Use(4, 2);
		Assert.True(Engine.StepUntil(() => Shows("Your graveyard is the finest in the land. Retire and end the game?"), 600));
		Run("click End the game", "frames 3");

		// Closing the graveyard counts as one more day.
		LeaderboardEntry entry = Leaderboards2.GetList().Last();
		Assert.Equal(new object[] { "ann", "hill", 13, 5000, 1 }, new object[] { entry.playerName, entry.graveyardName, entry.days, entry.cash, entry.difficulty });
		Assert.Equal("ClosingCutscene", Application.loadedLevelName);
		EndgameTrophyManager shelf = (EndgameTrophyManager)Object.FindObjectOfType(typeof(EndgameTrophyManager));
		Assert.Contains(shelf.trophies, t => t.name == "Zomb-B-Gone" && t.activeSelf);
		Assert.True(Shows("Newspaper") && Shows("13") && Shows("$5K") && Shows("B+"));
		Assert.Contains(GUIPass.Controls, c => c.style == "newspaperText" && c.text.Contains("my manager, ann") && c.text.Contains("\"hill\""));
		// The closing shot dollies the camera in.
		Vector3 shot = Camera.main.transform.position;
		Run("wait 1");
		Assert.NotEqual(shot, Camera.main.transform.position);
		Assert.Empty(Engine.Errors);
	}

	/// <summary>A lithode spot unlocks only its own tomb's accepted boss, and only with the lithodes it needs; the endgame visitor waits for the last gift.</summary>
	[Fact]
	public void LithodeSpotsAndTheEndgameVisitorKeepTheirConditions() {
		string accepted = "<bossJob index=\"0\" daysLeft=\"5\" state=\"Accepted\"/>";
		Load(new[] { "<bossJob index=\"0\" daysLeft=\"5\" state=\"Hidden\"/>", accepted });
		Use(9, 21);
		Engine.Step(400);
		Assert.Equal(15, Player.lithodes);
		Load(new[] { "<bossJob index=\"0\" daysLeft=\"5\" state=\"Hidden\"/>", accepted, "lithodes=\"15\"", "lithodes=\"9\"",
			"<reputation>0.3</reputation>", "<reputation>1</reputation>", "currentReward=\"1\"", "currentReward=\"4\"" });
		Use(4, 21);
		Engine.Step(400);
		Assert.Equal(9, Player.lithodes);
		Assert.Equal(BossState.Accepted, JobManager.CurrentBossJob().state);
		Assert.True(Engine.StepUntil(() => Visitor(10, 2, "Job Visitor"), 1000));
		Engine.Step(400);
		Assert.False(Visitor(4, 2, "Endgame Visitor"));
		Assert.Empty(Engine.Errors);
	}
}
