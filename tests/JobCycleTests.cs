using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Setup;

/// <summary>The job cycle with tutorials off: visitors, the delivery man, funerals from their scheduling to
/// the pay, and the land levels, played through the start's commands.</summary>
public class JobCycleTests {
	static void Run(params string[] commands) {
		foreach (string command in commands) Program.Run(command, TextWriter.Null);
	}

	static bool Shows(string text) {
		return GUIPass.Controls.Any(c => c.text == text || c.image == text || c.style == text);
	}

	/// <summary>Clicks a square once the camera has settled after the last walk.</summary>
	static void Click(int x, int y) {
		Run("wait 1", "square " + x + " " + y, "down", "up");
	}

	/// <summary>Arrives in the graveyard "hill" and answers the day-1 intro as a veteran (tutorials off).</summary>
	static void Arrive() {
		Setup.Arrive();
		Run("click I'm a seasoned graveyard veteran", "frames 2");
	}

	/// <summary>Waits for a visitor of type T on square x, y, clicks it and waits for its window.</summary>
	static T Talk<T>(int x, int y) where T : CarNPC {
		Assert.True(Engine.StepUntil(() => At(x, y).item && At(x, y).item.GetComponent<T>(), 20000));
		T visitor = At(x, y).item.GetComponent<T>();
		Click(x, y);
		Assert.True(Engine.StepUntil(() => InterfaceStates.instance.state == InterfaceState.MENU, 1000));
		Run("frames 1");
		return visitor;
	}

	/// <summary>Sleeps in the house in the front fence and skips the day-end screen.</summary>
	static void NextDay() {
		Click(17, 1);
		Assert.True(Engine.StepUntil(() => Shows("Sleep"), 600));
		Run("click Sleep");
		Assert.True(Engine.StepUntil(() => Shows("Skip (ESC)"), 300));
		Run("key Escape");
		Assert.True(Engine.StepUntil(() => !TimeManager.instance.dayEnding, 3000));
	}

	/// <summary>
	/// Digs a grave up from x, y (without dig rewards, which would add cash), stands a wooden cross from the depot at its
	/// end and engraves the job on it.
	/// </summary>
	static Grave Engrave(int x, int y, Job job) {
		Player.tools.GetComponent<Shovel>().chanceForDigReward = 0;
		Run("key 2", "square " + x + " " + y, "down", "frames 2", "square " + x + " " + (y + 1), "frames 2", "up");
		Assert.True(Engine.StepUntil(() => At(x, y).HasGrave && At(x, y).grave.IsDone(), 2000));
		Grave grave = At(x, y).grave;
		Click(9, 3);
		Assert.True(Engine.StepUntil(() => Shows("Wooden Cross"), 1000));
		Run("click Wooden Cross");
		Click(x, y + 2);
		Assert.True(Engine.StepUntil(() => grave.headStone != null, 1000));
		Run("key 5");
		Click(x, y + 2);
		Assert.True(Engine.StepUntil(() => GUIPass.Controls.Any(c => c.kind == "Button" && c.text == job.name), 1000));
		Run("click " + job.name, "frames 1");
		Assert.Same(grave, job.grave);
		return grave;
	}

	static CarController[] Cars {
		get { return Object.FindObjectsOfType(typeof(CarController)).Cast<CarController>().ToArray(); }
	}

	[Fact]
	public void AVisitorOffersAJobAcceptPutsItInTheJobPaneDeclineSendsTheCarAwayAndJobsWithoutAGraveExpire() {
		Arrive();
		JobNPC visitor = Talk<JobNPC>(10, 2);
		CarController car = visitor.car;
		Job job = car.job;
		JobTypeDef price = job.GetTypeDef();
		// The car stands at the gate on its blocked road squares; the offer shows the name, the price range, the
		// likes and, crossed out, the dislikes.
		Assert.False(At(10, 0).Passable);
		Assert.True(Shows(job.name) && Shows("$" + price.lowerPrice + " - $" + price.upperPrice));
		Assert.True(job.likes.Concat(job.dislikes).All(t => Shows(t.name)));
		Assert.Equal(job.dislikes.Length, GUIPass.Controls.Count(c => c.style == "redX"));
		Run("click Accept", "frames 2");
		Assert.Equal(JobState.Accepted, job.state);
		Assert.Equal(new[] { job }, JobManager.instance.jobQueue);
		Assert.True(Shows(job.name) && Shows("Days Left: 2"));
		Assert.Null(At(10, 2).item);
		Assert.True(Engine.StepUntil(() => !car, 1000));
		Assert.True(At(10, 0).Passable);

		// The next visitor is declined and drives away with its job.
		visitor = Talk<JobNPC>(10, 2);
		Job declined = visitor.car.job;
		Run("click Decline", "frames 2");
		Assert.Equal(JobState.New, declined.state);
		Assert.Equal(new[] { job }, JobManager.instance.jobQueue);
		Assert.Null(At(10, 2).item);
		Assert.Null(visitor.car.job);

		// Without a grave the job counts down night by night and expires after its last day: the hearse brings the family.
		NextDay();
		Assert.True(Shows("Due Tomorrow"));
		NextDay();
		Assert.True(Shows("Due Today!"));
		NextDay();
		Assert.Empty(JobManager.instance.jobQueue);
		Assert.True(Engine.StepUntil(() => At(13, 2).item && At(13, 2).item.GetComponent<FuneralNPC>(), 2000));
		Assert.Same(job, At(13, 2).item.GetComponent<FuneralNPC>().car.job);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AVisitorStillWaitingAtNightGoesWithoutSendingAHearseNextMorning() {
		Arrive();
		Assert.True(Engine.StepUntil(() => At(10, 2).item && At(10, 2).item.GetComponent<JobNPC>(), 3000));
		NextDay();
		Assert.True(Engine.StepUntil(() => TimeManager.TimeOfDay > TimeManager.ConvertTime(9.5f), 5000));
		Assert.DoesNotContain(Cars, c => FuneralScheduler.instance.hearsePath.Contains(c.carPath));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheVanComesInTheMorningTheShopSellsTodaysStockIntoTheDepotsAndTheVanLeavesInTheEvening() {
		Arrive();
		Player.AddMoney(100, false, false);
		SquareItemType stone = Grid.GetSquareItemTypeFromName("Stone Headstone");
		DeliveryNPC bingo = Talk<DeliveryNPC>(20, 2);
		// On day 1 the van comes at 11.
		Assert.InRange(TimeManager.TimeOfDay, TimeManager.ConvertTime(11), TimeManager.ConvertTime(12));
		int available = stone.Available;
		Assert.True(Shows("Bingo the Delivery Man") && Shows("Stone Headstone") && Shows("$40 x" + available));
		Run("click Flower", "frames 2");
		Assert.True(Shows("Daisies"));
		Assert.False(Shows("Stone Headstone"));
		Run("click Headstone", "frames 2", "click Stone Headstone", "frames 2", "click Close", "frames 2");
		Assert.Equal(60, Player.money);
		Assert.Equal(1, stone.Owned);
		Assert.Equal(available - 1, stone.Available);

		// Taken from the headstone depot it is in hand; brought back, it is owned again.
		Click(9, 3);
		Assert.True(Engine.StepUntil(() => Shows("Stone Headstone"), 1000));
		Run("click Stone Headstone", "frames 2");
		Assert.Same(stone, Player.holding.type);
		Assert.Equal(0, stone.Owned);
		Click(9, 3);
		Assert.True(Engine.StepUntil(() => Player.holding == null, 1000));
		Assert.Equal(1, stone.Owned);

		// At 17 Bingo leaves with the van.
		CarController van = bingo.car;
		Assert.True(Engine.StepUntil(() => !van, 20000));
		Assert.InRange(TimeManager.TimeOfDay, TimeManager.ConvertTime(17), TimeManager.ConvertTime(18));
		Assert.Null(At(20, 2).item);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheHearseBringsMournersTheBurialCreditsLithodesTheFamilyPaysAndATooCheapGraveIsRefused() {
		Arrive();
		SquareItemType[] none = new SquareItemType[0];
		Job job = JobManager.GenerateSpecificJob(0, new[] { Grid.GetSquareItemTypeFromName("Wooden Cross") }, none);
		Job average = JobManager.GenerateSpecificJob(1, none, none);
		job.Accept();
		Engine.Step(1);
		average.Accept();
		Engine.Step(1);

		// Engraving schedules the funeral: the hearse is on its way.
		Grave grave = Engrave(10, 8, job);
		CarController hearse = Cars.Single(c => c.job == job);
		Assert.True(Engine.StepUntil(() => Object.FindObjectsOfType(typeof(Funeralgoer)).Length == 5, 3000));
		Assert.True(Engine.StepUntil(() => job.state == JobState.Buried, 3000));
		Assert.True(grave.finished);
		Assert.Equal(1, JobManager.GraveyardPopulation);
		Assert.All(Object.FindObjectsOfType(typeof(Funeralgoer)), f => Assert.InRange(Vector3.Distance(((Funeralgoer)f).transform.position, grave.graveSquares[1].transform.position), 0, 2.5f));
		// The lithodes fly to the player and are credited when they arrive.
		Assert.True(Engine.StepUntil(() => Player.lithodes > 0, 500));
		Assert.Equal(LithodeRewards.LithodesForBurial(job), Player.lithodes);

		// The family waits where the hearse stopped; its report ends with the pay.
		Talk<FuneralNPC>(13, 2);
		int pay = job.ClampFuneralScore();
		Assert.True(Shows("Thank you for burying our loved one.") && Shows("We will pay you:") && Shows("$ " + pay));
		Run("click Okay", "frames 2");
		Assert.Equal(pay, Player.money);
		Assert.Equal(JobState.Finished, job.state);
		Assert.Equal(new[] { average }, JobManager.instance.jobQueue);
		float reputation = JobManager.instance.reputation;
		Assert.True(reputation > 0);
		Assert.True(Engine.StepUntil(() => !hearse, 1000));

		// A wooden cross is below the average family's price: no funeral, no pay, less reputation, and the grave is free again.
		Grave cheap = Engrave(14, 8, average);
		Talk<FuneralNPC>(13, 2);
		Assert.True(Shows("We're not paying for this funeral.") && Shows("The grave was too cheap."));
		Run("click Okay", "frames 2");
		Assert.Equal(pay, Player.money);
		Assert.True(JobManager.instance.reputation < reputation);
		Assert.Equal(1, JobManager.GraveyardPopulation);
		Assert.Null(cheap.job);
		Assert.True(cheap.headStone.collectible);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void InTheTutorialTheFirstBurialMovesOnToTalkingToTheFamily() {
		Setup.Arrive();
		Run("click This is my first time playing", "frames 2", "click Okay", "frames 2");
		// The tutorial's limits are lifted for the digging and engraving, then its funeral stage is reached.
		Tutorials.instance.mainTutorialsDone = true;
		Job job = JobManager.GenerateSpecificJob(0, new SquareItemType[0], new SquareItemType[0]);
		job.Accept();
		Engine.Step(1);
		Engrave(10, 8, job);
		Assert.True(Engine.StepUntil(() => Object.FindObjectsOfType(typeof(Funeralgoer)).Length == 5, 3000));
		Tutorials.instance.mainTutorialsDone = false;
		Tutorials.instance.stage = Object.FindObjectOfType<StaticInitializer>().firstFuneralTutorialIndex;
		Assert.True(Engine.StepUntil(() => job.state == JobState.Buried, 3000));
		Assert.Equal(Tutorials.instance.talkToFuneralNPCIndex, Tutorials.instance.stage);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AReputationLevelLetsBingoSellTheNextLandLevelWhichOpensTheFenceRebuildsTheShedAndRevealsPrizes() {
		Arrive();
		Fence fence = (Fence)Object.FindObjectOfType(typeof(Fence));
		LevelChangingStructure shed = (LevelChangingStructure)Object.FindObjectOfType(typeof(LevelChangingStructure));
		Assert.Equal(2, LevelUpdater.levelUpdaters.Length);
		// At level 0 the fence closes row 18 and the shed beyond it is a ruin on blocked squares.
		Assert.False(At(5, 18).Passable);
		Assert.True(fence.levelFences[0].activeSelf);
		Assert.False(At(17, 21).Passable);
		Assert.True(shed.startingObject.activeSelf);

		// Successful poor jobs up to the first level's reputation: the toolbar's bar fills and the first medal shows.
		Assert.True(Shows("Level 1") && !Shows("Normal Medal"));
		while (!JobManager.ReadyToBuyLevel(1)) {
			JobManager.UpdateReputation(JobManager.GenerateSpecificJob(0, new SquareItemType[0], new SquareItemType[0]), true);
		}
		Run("wait 2");
		Assert.Equal(100, GUIPass.Controls.Single(c => c.style == "Reputation Fill").rect.width, 0);
		Assert.True(Shows("Normal Medal"));
		Talk<DeliveryNPC>(20, 2);
		Assert.True(Shows("Your reputation has earned you more land."));
		Run("click Buy Land", "frames 2");
		Assert.Equal(1, JobManager.GetLevel());
		Assert.True(Shows("Level 2"));
		Assert.True(At(5, 18).Passable);
		Assert.False(fence.levelFences[0].activeSelf);
		Assert.Equal(80, fence.emitter.particleCount);
		Assert.True(At(17, 21).Passable);
		Assert.False(shed.startingObject.activeSelf);
		Assert.True(shed.changedObject.activeSelf);
		// Two prizes are revealed, one to pick now.
		Assert.True(Shows("Tractor Shovel") && Shows("Tractor Path") && Shows("Tractor Saw Hidden"));
		// On the last level, full reputation earns no more land.
		Run("click Tractor Shovel", "frames 2");
		JobManager.instance.level = JobManager.instance.jobTypeDef.Length - 1;
		JobManager.instance.reputation = 1f;
		Talk<DeliveryNPC>(20, 2);
		Assert.False(Shows("Buy Land"));
		Assert.Empty(Engine.Errors);
	}
}
