using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The graveyard scene (scene 1): arriving, walking and picking tools, played through the start's commands.</summary>
public class GraveyardTests {
	/// <summary>Arrives in a new graveyard as the title menu sends the player there: profile, graveyard, difficulty, level 1.</summary>
	static void Arrive() {
		Setup.Fresh();
		Profile.Create("ann");
		Profile.CreateGraveyard("hill");
		Profile.currentGraveyard = "hill";
		Difficulty.loadScreenDifficulty = 0;
		Application.LoadLevel(1);
		Engine.Step(3);
	}

	static void Run(params string[] commands) {
		foreach (string command in commands) Program.Run(command, TextWriter.Null);
	}

	static Vector3 PlayerAt { get { return Player.transform.position; } }

	static bool Drawn(string image) {
		return GUIPass.Controls.Any(c => c.image == image || c.style == image);
	}

	[Fact]
	public void ArrivingShowsTheSavedMapThePlayerTheToolbarAndTheDay1Tutorial() {
		Arrive();
		Assert.Equal(1, Application.loadedLevel);
		// The map of data/SavedMap.xml: road, fence with its gate, depots listed as depots, trees.
		Assert.Equal("Road", Grid.GetSquare(new IntVector2(5, 0)).FullName);
		Assert.Equal("Gate", Grid.GetSquare(new IntVector2(11, 1)).FullName);
		Assert.False(Grid.GetSquare(new IntVector2(0, 10)).Passable);
		Assert.Equal(new[] { new IntVector2(9, 3) }, Grid.headstoneDepotList);
		Assert.Equal("Headstone Depot", Grid.GetSquare(new IntVector2(9, 3)).item.type.FullName);
		Assert.Equal(6, Grid.FlattenSquareArray(Grid.GetSquares()).Count(s => s.item && s.item.type.FullName == "Tree"));
		// The chosen difficulty wins over the map, which holds none; day 1 starts at 8 with no money.
		Assert.Equal(0, Difficulty.instance.difficulty);
		Assert.Equal(1, TimeManager.instance.day);
		Assert.Equal(0, Player.money);
		Assert.Equal(new Vector3(12, 0, 3), PlayerAt);
		Assert.Equal("Walk", Player.tools.CurrentTool.ShortName);
		Assert.True(Player.IsPerson());
		Assert.True(new[] { "Hand", "Shovel", "Path", "Axe" }.All(Drawn));
		// The job pane lists an accepted job by name.
		Job job = JobManager.GenerateJob();
		JobManager.AddJob(job);
		Engine.Step(2);
		Assert.Contains(GUIPass.Controls, c => c.kind == "Label" && c.text == job.name && c.style == "Header");
		// The day-1 intro is drawn and the help orb waits for its answer; the veteran's answer turns the tutorial off.
		Assert.Equal(-1, Tutorials.instance.stage);
		Assert.Contains(GUIPass.Controls, c => c.text == Tutorials.instance.welcomeString);
		Assert.False(Drawn("helporb"));
		Run("click I'm a seasoned graveyard veteran", "frames 1");
		Assert.False(Tutorials.instance.ShowTutorials());
		Assert.True(Drawn("helporb"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ArrowKeysAndAClickWalkThePlayerTheCameraFollowsAndTheWheelZooms() {
		Arrive();
		Run("click I'm a seasoned graveyard veteran");
		Transform camera = Camera.main.transform;
		Vector3 offset = camera.position - PlayerAt;
		Run("hold RightArrow", "frames 20", "release RightArrow", "frames 30");
		Assert.InRange(PlayerAt.x, 13.5f, 14.5f);
		Assert.Equal(Vector3.right, Player.moveController.Direction);
		Assert.True(Vector3.Angle(Player.transform.forward, Vector3.right) < 1);
		Run("hold UpArrow", "frames 10", "release UpArrow", "frames 30");
		Assert.Equal(Vector3.forward, Player.moveController.Direction);
		Assert.True((camera.position - PlayerAt - offset).magnitude < 0.01f);

		Run("square 6 12", "down", "up");
		Assert.True(Engine.StepUntil(() => Grid.WorldToGridSquare(PlayerAt) == Grid.GetSquare(new IntVector2(6, 12)), 400));
		Engine.Step(30);
		Assert.True((camera.position - PlayerAt - offset).magnitude < 0.01f);

		float distance = PlayerCameraControl.instance.Distance;
		Run("scroll 0.5", "frames 20");
		Assert.True(PlayerCameraControl.instance.Distance < distance * 0.6f);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ToolsArePickedFromTheToolbarAndByHotKeyWithinTheTutorialsLimits() {
		Arrive();
		// Before the intro is answered no tool may be picked; at the shovel step only the shovel.
		Run("key 2");
		Assert.Equal("Walk", Player.tools.CurrentTool.ShortName);
		Run("click This is my first time playing", "frames 1", "click Okay", "frames 1");
		Tutorials.instance.stage = Tutorials.instance.pickShovelIndex;
		Run("key 4");
		Assert.Equal("Walk", Player.tools.CurrentTool.ShortName);
		Run("key 2");
		Assert.Equal("Shovel", Player.tools.CurrentTool.ShortName);
		Assert.Equal(Tutorials.instance.finishedDigIndex, Tutorials.instance.stage);

		Tutorials.instance.mainTutorialsDone = true;
		string[] toolbar = { "Hand", "Shovel", "Path", "Axe", "Chisel" };
		for (int i = 0; i < toolbar.Length; i++) {
			Run("click " + toolbar[i], "frames 1");
			Assert.Equal(toolbar[i], Player.tools.CurrentTool.ShortName);
			// Picking the current tool again puts it away.
			Run("key " + (i + 1), "frames 1");
			Assert.Equal("Walk", Player.tools.CurrentTool.ShortName);
			Run("key " + (i + 1));
			Assert.Equal(toolbar[i], Player.tools.CurrentTool.ShortName);
		}

		// The square under the mouse takes the tool's colour: white where the Shovel can dig, red on the
		// fence, yellow on a special square (a depot).
		Run("key 2", "frames 40");
		foreach (var (x, y, color) in new[] { (12, 8, Color.white), (0, 8, Color.red), (9, 3, Color.yellow) }) {
			Run("square " + x + " " + y, "frames 1");
			Assert.Equal(color, Grid.GetSquare(new IntVector2(x, y)).renderer.material.color);
		}
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AnOpenMenuStopsWalkingAndToolsUntilItCloses() {
		Arrive();
		Run("click I'm a seasoned graveyard veteran");
		Run("key Escape", "hold RightArrow", "frames 20", "key 2");
		Assert.Equal(InterfaceState.MENU, InterfaceStates.instance.state);
		Assert.Equal(12, PlayerAt.x, 2);
		Assert.Equal("Walk", Player.tools.CurrentTool.ShortName);
		Run("key Escape", "frames 20", "release RightArrow", "key 2");
		Assert.Equal(InterfaceState.NORMAL, InterfaceStates.instance.state);
		Assert.True(PlayerAt.x > 13);
		Assert.Equal("Shovel", Player.tools.CurrentTool.ShortName);
		Assert.Empty(Engine.Errors);
	}
}
