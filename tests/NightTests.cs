using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

/// <summary>Prizes, zombies, ghosts and Kranky, on day 5 of a saved graveyard.</summary>
public class NightTests {
	/// <summary>
	/// A player's graveyard on day 5, its tips all seen, at the reputation that buys the next land, the Zomb-B-Gone won:
	/// the new graveyard with Night.xml's squares and game state, two finished graves with their liked flowers
	/// (Daisies at 4,13 and 6,13 by the grave at 5,12, all but unhappy; Roses by the grave at 16,12).
	/// </summary>
	static void Load(int day = 5, [CallerFilePath] string source = "") {
		Setup.Fresh();
		Profile.Create("ann");
		Profile.CreateGraveyard("hill");
		Profile.currentGraveyard = "hill";
		string night = File.ReadAllText(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(source), "Night.xml"))
			.Replace("<day>5</day>", "<day>" + day + "</day>");
		int cut = night.IndexOf("<gamestate>");
		string file = Profile.saveDirectoryPrefix + "hill.xml";
		File.WriteAllText(file, File.ReadAllText(file).Replace("</squares>", night.Substring(0, cut) + "</squares>")
			.Replace("</graveyard>", night.Substring(cut) + "</graveyard>"));
		Application.LoadLevel(1);
		Engine.Step(3);
		Assert.Equal(day, TimeManager.instance.day);
	}

	static Square At(int x, int y) {
		return Grid.GetSquare(new IntVector2(x, y));
	}

	/// <summary>A click on a square with the current tool.</summary>
	static void Click(int x, int y) {
		Vector3 p = Camera.main.WorldToScreenPoint(At(x, y).transform.position);
		Engine.SetMouse(p.x, p.y);
		Engine.Step(1);
		Engine.MouseDown();
		Engine.Step(1);
		Engine.MouseUp();
		Engine.Step(1);
	}

	static bool Drawn(string image) {
		return GUIPass.Controls.Any(c => c.image == image);
	}

	[Fact]
	public void BuyingLandOffersTwoPrizesAndThePickedTractorDrivesTheShovel() {
		Load();
		// Bingo comes at 8:30; his shop offers the land that the reputation has earned.
		Assert.True(Engine.StepUntil(() => At(20, 2).item && At(20, 2).item.type.FullName == "Delivery Man", 2000));
		Click(20, 2);
		Assert.True(Engine.StepUntil(() => BuyMenu.instance.showMenu, 1000));
		Engine.Step(1);
		GUIPass.Click("Buy Land");
		Engine.Step(2);
		Assert.Equal(1, JobManager.GetLevel());
		Assert.True(TimeManager.Paused);
		// Two prizes to pick from, the others hidden or owned.
		Assert.Contains(GUIPass.Controls, c => c.kind == "Button" && c.image == "Tractor Shovel" && c.style == "PrizeOptionBoxStyle");
		Assert.Contains(GUIPass.Controls, c => c.kind == "Button" && c.image == "Tractor Path");
		Assert.Contains(GUIPass.Controls, c => c.kind == "Label" && c.image == "Tractor Saw Hidden");
		Assert.Contains(GUIPass.Controls, c => c.kind == "Label" && c.image == "Zomb-B-Gone Owned");
		GUIPass.Click("Tractor Shovel");
		Engine.Step(2);
		Assert.False(Drawn("Tractor Path"));
		Assert.False(TimeManager.Paused);
		Assert.Equal(InterfaceState.NORMAL, InterfaceStates.instance.state);
		Assert.True(ProgressRewardManager.HasReward(0));
		Assert.False(ProgressRewardManager.HasReward(1));
		// The shovel's button shows the tractor, and picking the shovel mounts it.
		Assert.True(Drawn("Shovel Tractor"));
		Engine.PressKey("2");
		Assert.True(Engine.StepUntil(() => Player.IsTractor(), 200));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ANeglectedGraveLetsOutAZombieThatWandersGoesHomeWhenMendedAndTheZombBGoneDestroys() {
		Load();
		Grave grave = At(5, 12).grave;
		Assert.Equal(0.01f, grave.happiness, 3);
		// The Zomb-B-Gone prize is on the toolbar.
		Assert.True(Drawn("ZombBGone"));
		// The grave's liked daisies taken away, its value falls below the funeral's and its happiness with it.
		Engine.PressKey("1");
		Click(4, 13);
		Assert.True(Engine.StepUntil(() => Player.holding != null, 600));
		Assert.True(Value.ScoreGrave(grave, grave.job) < grave.job.scoreAtFuneral);
		Assert.True(Engine.StepUntil(() => grave.zombie, 600));
		Zombie zombie = grave.zombie;
		Assert.Equal(0, grave.happiness);
		Vector3 risen = zombie.transform.position;
		Engine.Wait(4, 400);
		Assert.True(Vector3.Distance(risen, zombie.transform.position) > 1);

		// Mourners of another funeral who see it lower their grave's value.
		Grave other = At(16, 12).grave;
		int value = Value.ScoreGrave(other, other.job);
		Funeral funeral = new GameObject("Funeral").AddComponent<Funeral>();
		funeral.job = other.job;
		StaticInitializer init = (StaticInitializer)Object.FindObjectOfType(typeof(StaticInitializer));
		Funeralgoer mourner = (Funeralgoer)Object.Instantiate(init.funeralgoers[0], zombie.transform.position + Vector3.right * 2, Quaternion.identity);
		mourner.funeral = funeral;
		Engine.Step(2);
		Assert.True(other.job.sawZombie);
		Assert.True(Value.ScoreGrave(other, other.job) < value);
		Object.Destroy(mourner.gameObject);

		// The daisies back, the grave's happiness rises and the zombie walks home and is gone.
		Click(4, 13);
		Assert.True(Engine.StepUntil(() => Player.holding == null, 600));
		Assert.True(Engine.StepUntil(() => !zombie, 2000));
		Assert.True(grave.happiness > 0);

		// Neglected again, it rises again; the Zomb-B-Gone blows it up and makes the grave happy.
		Click(4, 13);
		Assert.True(Engine.StepUntil(() => grave.zombie, 600));
		zombie = grave.zombie;
		GUIPass.Click("ZombBGone");
		Assert.True(Engine.StepUntil(() => !zombie, 100));
		Assert.Equal(1, grave.happiness);
		Assert.NotNull(GameObject.Find("Zombie Explosion(Clone)"));
		Engine.Step(1);
		Assert.False(Drawn("ZombBGone"));
		Assert.Empty(Engine.Errors);
	}

	/// <summary>Takes up the item at the first square and puts it down at the second with the Hand.</summary>
	static void Move(int x1, int y1, int x2, int y2) {
		Engine.PressKey("1");
		Click(x1, y1);
		Assert.True(Engine.StepUntil(() => Player.holding != null, 600));
		Click(x2, y2);
		Assert.True(Engine.StepUntil(() => Player.holding == null, 600));
	}

	[Fact]
	public void GravesGrowUnhappyOnlyFromDay4AndOvernightByTheHoursLeftTheZombBGoneComesBackEachDay() {
		// On day 3 the tutorial keeps the zombies away: a neglected grave does not lose happiness.
		Load(3);
		Grave grave = At(5, 12).grave;
		Move(4, 13, 4, 7);
		Engine.Wait(3, 300);
		Assert.True(grave.happiness > 0.01f);
		Assert.False(grave.zombie);

		// On day 5 a grave neglected at 11 pm loses the night's 9 hours by morning: it is unhappy but has no zombie.
		Load();
		grave = At(16, 12).grave;
		TimeManager.instance.timeOfDay = TimeManager.ConvertTime(23);
		GUIPass.Click("ZombBGone");
		Engine.Step(2);
		Move(15, 13, 15, 9);
		Assert.True(Value.ScoreGrave(grave, grave.job) < grave.job.scoreAtFuneral);
		Click(17, 1);
		Assert.True(Engine.StepUntil(() => GUIPass.Controls.Any(c => c.text == "Sleep"), 600));
		GUIPass.Click("Sleep");
		Assert.True(Engine.StepUntil(() => GUIPass.Controls.Any(c => c.text == "Skip (ESC)"), 500));
		GUIPass.Click("Skip (ESC)");
		Assert.True(Engine.StepUntil(() => !TimeManager.instance.dayEnding, 1000));
		Assert.Equal(6, TimeManager.instance.day);
		Assert.InRange(grave.happiness, 0.5f, 1 - 9f / 24);
		Engine.Wait(2, 200);
		Assert.False(grave.zombie);
		// The used Zomb-B-Gone is back with the new day.
		Assert.True(Drawn("ZombBGone"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void GhostsRiseAtSixTheMotherGhostCatchesThePlayerSpinsTheCameraAndEndsTheDay() {
		Load();
		// The clock set as the debug window's slider does.
		TimeManager.instance.timeOfDay = TimeManager.ConvertTime(17.95f);
		Assert.True(Engine.StepUntil(() => Object.FindObjectsOfType(typeof(GhostMovement)).Length == 2, 100));
		GhostMovement ghost = (GhostMovement)Object.FindObjectOfType(typeof(GhostMovement));
		Vector3 risen = ghost.transform.position;
		Engine.Wait(4, 400);
		Assert.True(Vector3.Distance(risen, ghost.transform.position) > 1);

		TimeManager.instance.timeOfDay = TimeManager.ConvertTime(23.85f);
		Assert.True(Engine.StepUntil(() => GameObject.Find("Mother Ghost(Clone)"), 100));
		Assert.True(Engine.StepUntil(() => TimeManager.instance.dayEnding, 1000));
		Assert.True(Vector3.Distance(GameObject.Find("Mother Ghost(Clone)").transform.position, Player.transform.position) < 1);
		Assert.True(Engine.StepUntil(() => Mathf.Abs(Mathf.DeltaAngle(0, Camera.main.transform.eulerAngles.z)) > 10, 100));
		Assert.True(Engine.StepUntil(() => GUIPass.Controls.Any(c => c.text == "Skip (ESC)"), 500));
		GUIPass.Click("Skip (ESC)");
		Assert.True(Engine.StepUntil(() => !TimeManager.instance.dayEnding, 1000));
		Assert.Equal(6, TimeManager.instance.day);
		Assert.Equal(0, Camera.main.transform.eulerAngles.z, 1);
		// The ghosts are gone with the night.
		Assert.Empty(Object.FindObjectsOfType(typeof(GhostMovement)));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void KrankyWandersIdlesAndDigsLeavingDirtAndALithodeShard() {
		Load();
		Kranky kranky = (Kranky)Object.FindObjectOfType(typeof(Kranky));
		Vector3 start = kranky.transform.position;
		ParticleEmitter dirt = kranky.dirtParticles;
		Assert.True(Engine.StepUntil(() => dirt.particleCount > 0, 5000));
		Assert.True(Vector3.Distance(start, kranky.transform.position) > 1);
		Assert.True(kranky.characterAnimation.characterAnimation.IsPlaying("KrankyDig"));
		Assert.True(Engine.StepUntil(() => GameObject.Find("Lithode Shard(Clone)"), 200));
		Assert.Equal(Grid.WorldToGridSquare(kranky.transform.position).transform.position, GameObject.Find("Lithode Shard(Clone)").transform.position);
		Assert.Empty(Engine.Errors);
	}
}
