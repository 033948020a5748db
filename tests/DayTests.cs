using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The day cycle, the day's end, the map and the saves, played through the start's commands.</summary>
public class DayTests {
	static void Run(params string[] commands) {
		foreach (string command in commands) Program.Run(command, TextWriter.Null);
	}

	static bool Shows(string text) {
		return GUIPass.Controls.Any(c => c.text == text || c.image == text || c.style == text);
	}

	/// <summary>Arrives in the graveyard "hill" and answers the day-1 intro as a veteran (tutorials off).</summary>
	static void Arrive() {
		Setup.Arrive();
		Run("click I'm a seasoned graveyard veteran", "frames 2");
	}

	/// <summary>Clicks the house in the front fence, walks there and sleeps.</summary>
	static void Sleep() {
		Run("square 17 1", "down", "up");
		Assert.True(Engine.StepUntil(() => Shows("Sleep"), 600));
		Run("click Sleep");
	}

	/// <summary>Runs the day-end screen until the next morning, when the interface is back.</summary>
	static void UntilMorning() {
		Assert.True(Engine.StepUntil(() => !TimeManager.instance.dayEnding, 3000));
	}

	[Fact]
	public void TheClockRunsFastWhileIdleInTheFirstDaysTimedEventsFireAndPPausesIt() {
		Arrive();
		TimeManager time = TimeManager.instance;
		ClockHands clock = Object.FindObjectOfType<ClockHands>();
		// Day 1 with no job and the road free: a second is accelTimeSpeed seconds of the day.
		float start = time.timeOfDay;
		Run("wait 1");
		Assert.Equal(start + time.accelTimeSpeed, time.timeOfDay, 0);
		Assert.Equal(time.timeOfDay / 86400 * 720, clock.hourHand.eulerAngles.y, 0);
		Assert.StartsWith("ClockSun", clock.clockface.material.name);

		// At 8:30 the job visitor's car comes (JobScheduler's event); with the road in use the clock runs at timeSpeed.
		Assert.True(Engine.StepUntil(() => JobScheduler.roadInUse, 200));
		Assert.InRange(time.timeOfDay, TimeManager.ConvertTime(8.5f), TimeManager.ConvertTime(8.51f));
		start = time.timeOfDay;
		Run("wait 1");
		Assert.Equal(start + time.timeSpeed, time.timeOfDay, 0);

		// p stops the game's time and the clock; p again lets them go on.
		Run("key p");
		start = time.timeOfDay;
		Run("frames 50");
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(start, time.timeOfDay);
		Run("key p", "wait 1");
		Assert.Equal(1, Time.timeScale);
		Assert.True(time.timeOfDay > start);
		// Pauses on any frame of the car's drive leave it a heading, and the player on the ground.
		for (int i = 0; i < 5; i++) Run("key p", "frames 1", "key p", "frames 1");
		Assert.Equal(0f, Player.transform.position.y);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SleepingEndsTheDayDepositBuysMimisGiftsWithHerMessageAndTheNextDayIsSaved() {
		Arrive();
		Player.money = 1000;
		Sleep();
		Assert.True(TimeManager.instance.dayEnding);
		// The screen fades to black before the house's inside shows.
		Assert.True(Engine.StepUntil(() => Shows("white"), 5));
		Assert.True(Engine.StepUntil(() => Shows("Mr Jones Has: $1K"), 500));
		Assert.Equal(InterfaceState.DAYENDSCREEN, InterfaceStates.instance.state);
		Assert.True(Shows("Lock1") && Shows("LockRep"));
		// Half the money goes to the gifts: the roses, then the chocolates; the scarf needs more land, so the rest is
		// given back.
		Run("slide 0 0.5", "click Deposit $500");
		Assert.Equal(500, Player.money);
		Assert.True(Engine.StepUntil(() => Shows("DayEnd buyButton"), 500));
		Assert.NotNull(GameObject.Find("Fireworks"));
		Run("click DayEnd buyButton");
		Assert.True(Engine.StepUntil(() => Shows("Cash Saved For Box of Chocolates") && Shows("DayEnd buyButton"), 500));
		Run("click DayEnd buyButton", "frames 2");
		Assert.True(Shows("Next Gift Locked!"));
		Assert.Equal(500, Player.money);
		Run("click Start Next Day");
		// Her message plays on the answering machine in the house, its light and glow pulsing.
		Assert.True(Engine.StepUntil(() => Shows("A silk scarf would keep me warm."), 300));
		DayEndScreen screen = Object.FindObjectOfType<DayEndScreen>();
		Assert.Equal(screen.houseCamera, Camera.main);
		Assert.True(screen.answeringAnim.isPlaying && screen.answeringLight.enabled && screen.answeringGlow.enabled);
		UntilMorning();
		Assert.True(screen.houseExterior.activeSelf && !screen.houseInterior.activeSelf);

		Assert.Equal(2, TimeManager.instance.day);
		// The clock has run from 8:00 through the second of fading in.
		Assert.InRange(TimeManager.instance.timeOfDay, TimeManager.ConvertTime(8), TimeManager.ConvertTime(8.1f));
		Assert.Equal(InterfaceState.NORMAL, InterfaceStates.instance.state);
		string save = File.ReadAllText(Profile.saveDirectoryPrefix + "hill.xml");
		Assert.Contains("<day>2</day>", save);
		Assert.Contains("currentReward=\"2\"", save);
		Assert.True(File.Exists(Profile.saveDirectoryPrefix + "Save Screenshots/hill.png"));

		// Skipped with Escape: nothing deposited, a day without a gift; the next one's end plays a nag with Mimi's head.
		Sleep();
		Assert.True(Engine.StepUntil(() => Shows("Skip (ESC)"), 300));
		Run("key Escape");
		UntilMorning();
		Assert.Equal(500, Player.money);
		Sleep();
		Assert.True(Engine.StepUntil(() => Shows("Start Next Day"), 500));
		Run("click Start Next Day");
		Assert.True(Engine.StepUntil(() => Shows("MimiUnhappy"), 400));
		Assert.True(Shows("Don't forget my gift list!") || Shows("A girl likes a present now and then."));
		// Skipped while she speaks, her message stops with the screen.
		Run("key Escape");
		Assert.True(Engine.StepUntil(() => !screen.houseInterior.activeSelf, 300));
		Assert.False(GameObject.Find("Subtitles").audio.isPlaying);
		UntilMorning();
		Assert.Equal(4, TimeManager.instance.day);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheMapOpensFromTheToolbarWithPopulationAndFogByLevelAndSavesItsImage() {
		Arrive();
		JobManager.GraveyardPopulation = 3;
		Run("click Map", "frames 30");
		Assert.Equal(InterfaceState.MENU, InterfaceStates.instance.state);
		Assert.True(TimeManager.Paused);
		Assert.True(Shows("MapHand") && Shows("MapFog0") && Shows("Population: 3"));
		Run("click SaveImage", "frames 1");
		Assert.True(Shows("   Saved Image!"));
		string[] images = Directory.GetFiles(Setup.Home, Object.FindObjectOfType<Screenshot>().snapshotName + " - hill*.png", SearchOption.AllDirectories);
		Assert.Single(images);
		Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(images[0]).Take(4));
		Run("click Close Map", "frames 30");
		Assert.Equal(InterfaceState.NORMAL, InterfaceStates.instance.state);
		Assert.False(TimeManager.Paused);
		Assert.False(Shows("MapHand"));

		// Each land level clears some fog; from level 3 there is none.
		JobManager.instance.level = 2;
		Run("click Map", "frames 30");
		Assert.True(Shows("MapFog2") && !Shows("MapFog0"));
		Run("click Close Map", "frames 30");
		JobManager.instance.level = 3;
		Run("click Map", "frames 30");
		Assert.True(Shows("MapHand") && !Shows("MapFog0") && !Shows("MapFog1") && !Shows("MapFog2"));
		Assert.Empty(Engine.Errors);
	}

	/// <summary>The gamestate part of a save: all but the grid.</summary>
	static string Gamestate(string file) {
		string xml = File.ReadAllText(Profile.saveDirectoryPrefix + file);
		return xml.Substring(xml.IndexOf("<gamestate>"));
	}

	/// <summary>Forgets the money that a new run starts without and these tests' scenes leave in a static.</summary>
	static void ForgetStatics() {
		Player.money = 0;
	}

	/// <summary>Starts the game again as a new run would and opens the graveyard "hill" of "ann" from the title menu.</summary>
	static void StartAndOpenHill() {
		Engine.Reset();
		ForgetStatics();
		Program.Start();
		Engine.Wait(4.1f, 1000);
		Run("down", "up", "frames 1", "click ann", "frames 1", "click hill", "frames 3");
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void EachDayIsSavedAndAFreshStartLoadsItButNotASaveOfAnotherVersion() {
		ForgetStatics();
		Arrive();
		Player.money = 800;
		JobManager.AddJob(JobManager.GenerateJob());
		Grid.PlaceItem(new IntVector2(3, 10), Grid.GetSquareItemTypeFromName("Bench"));
		Grave.Create(new Rect(5, 8, 1, 2)).Dig();
		Tutorials.instance.tips[1].complete = true;
		ProgressRewardManager.RevealNextPrizes(2);
		SquareItemType cross = Grid.GetSquareItemTypeFromName("Wooden Cross");
		Stock.stock[cross].owned = 7;
		Sleep();
		Assert.True(Engine.StepUntil(() => Shows("Deposit $200"), 500));
		Run("click Deposit $200");
		Assert.True(Engine.StepUntil(() => Shows("DayEnd buyButton"), 500));
		Run("click DayEnd buyButton");
		Assert.True(Engine.StepUntil(() => Shows("Start Next Day"), 500));
		Run("click Start Next Day");
		UntilMorning();
		// The morning's save is announced and pictured.
		Assert.True(Object.FindObjectOfType<SaveLoad>().saveText.guiText.material.color.a > 0.5f);
		Assert.True(File.Exists(Profile.saveDirectoryPrefix + "Save Screenshots/hill.png"));
		string saved = Gamestate("hill.xml");
		string job = JobManager.instance.jobQueue[0].name;
		Assert.Empty(Engine.Errors);

		StartAndOpenHill();
		Assert.Equal(600, Player.money);
		Assert.Equal(2, TimeManager.instance.day);
		Assert.Equal(job, Assert.Single(JobManager.instance.jobQueue).name);
		Assert.Equal("Bench", Setup.At(3, 10).item.type.FullName);
		Grave loaded = Assert.Single(Grave.graves);
		Assert.Equal(new[] { Setup.At(5, 8), Setup.At(5, 9) }, loaded.graveSquares);
		Assert.True(Tutorials.instance.tips[1].complete);
		Assert.Equal(PrizeStatus.AVAILABLE, Object.FindObjectOfType<ProgressRewardManager>().progressRewards[1].GetStatus());
		Assert.Equal(7, Stock.stock[Grid.GetSquareItemTypeFromName("Wooden Cross")].owned);
		// Saved again, the loaded game writes what it read: gift progress and all.
		SaveLoad.SaveGraveyard("again.xml");
		Assert.Equal(saved, Gamestate("again.xml"));
		Assert.Contains("thermoCash=\"100\" currentReward=\"1\"", saved);
		Assert.Empty(Engine.Errors);

		// A save of another version is refused before anything is read.
		File.WriteAllText(Profile.saveDirectoryPrefix + "hill.xml", File.ReadAllText(Profile.saveDirectoryPrefix + "hill.xml").Replace("<graveyard version=\"1.0\"", "<graveyard version=\"0.9\""));
		Player.money = 5;
		SaveLoad.LoadGraveyard("hill.xml");
		Assert.Equal(5, Player.money);
		Assert.Contains(Engine.Errors, e => e.Contains("save file is version 0.9"));
	}

	[Fact]
	public void WithCheatsOnODebugMenuSavesAsMapAndAsSaveAndLoadsThroughADayEnd() {
		Arrive();
		Run("key o");
		Assert.False(Shows("Save as Map"));
		foreach (char key in "xyzzy") Run("hold " + key, "frames 1", "release " + key, "frames 1");
		Run("key o");
		Assert.Equal(InterfaceState.MENU, InterfaceStates.instance.state);
		Run("type yard.xml", "click Save as Map");
		string map = File.ReadAllText(Profile.saveDirectoryPrefix + "yard.xml");
		Assert.Contains("<squares", map);
		Assert.DoesNotContain("gamestate", map);

		Player.money = 300;
		Run("type day.xml", "click Save as Save");
		Assert.Contains("<player money=\"300\"", File.ReadAllText(Profile.saveDirectoryPrefix + "day.xml"));
		Player.money = 50;
		Run("click Load");
		Assert.True(TimeManager.instance.dayEnding);
		Assert.True(Engine.StepUntil(() => Shows("Skip (ESC)"), 300));
		Run("key Escape");
		UntilMorning();
		// The saved day replaces the one played since: its day, its money, the map's items once.
		Assert.Equal(300, Player.money);
		Assert.Equal(1, TimeManager.instance.day);
		Assert.Equal(6, Object.FindObjectsOfType<SquareItem>().Count(i => i.type.FullName == "Tree"));
		Assert.Equal(InterfaceState.NORMAL, InterfaceStates.instance.state);
		Assert.Empty(Engine.Errors);
		Player.cheatsEnabled = false;
	}

	[Fact]
	public void InTheTutorialTheHouseWaitsForItsStepsAndSleepCannotBeCancelled() {
		Setup.Arrive();
		Run("click This is my first time playing", "frames 2", "click Okay", "frames 2");
		Tutorials tutorials = Tutorials.instance;
		// Before its step the house does nothing, even on a stage that lets special squares be used.
		tutorials.stage = tutorials.enterEndDayTutorial;
		Run("square 17 1", "down", "up", "frames 200");
		Assert.False(Shows("Sleep until tomorrow?"));
		Assert.Equal(tutorials.enterEndDayTutorial, tutorials.stage);

		tutorials.stage = tutorials.endTheDayIndex;
		Run("square 17 1", "down", "up");
		Assert.True(Engine.StepUntil(() => Shows("Sleep until tomorrow?"), 300));
		Assert.Equal(tutorials.clickSleepIndex, tutorials.stage);
		Assert.False(Shows("Cancel"));
		Run("click Sleep");
		Assert.True(tutorials.mainTutorialsDone);
		Assert.True(TimeManager.instance.dayEnding);

		// Without the tutorial the question can be cancelled.
		Assert.True(Engine.StepUntil(() => Shows("Skip (ESC)"), 300));
		Run("key Escape");
		UntilMorning();
		Run("square 17 1", "down", "up");
		Assert.True(Engine.StepUntil(() => Shows("Cancel"), 300));
		Assert.True(TimeManager.Paused);
		Run("click Cancel", "frames 1");
		Assert.False(Shows("Sleep until tomorrow?"));
		Assert.False(TimeManager.Paused);
		Assert.Equal(InterfaceState.NORMAL, InterfaceStates.instance.state);
		Assert.Empty(Engine.Errors);
	}
}
