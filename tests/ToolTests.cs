using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The graveyard's tools (the Shovel, the Hand, the Chisel's engraving, the Path and the Axe), played with hot keys and the mouse on squares.</summary>
public class ToolTests {
	/// <summary>A new graveyard as the title menu makes it, with the tutorial done.</summary>
	static void Start() {
		Setup.Arrive();
		Program.Run("click I'm a seasoned graveyard veteran", System.IO.TextWriter.Null);
	}

	static Square At(int x, int y) { return Setup.At(x, y); }

	static void MouseOn(int x, int y) {
		Vector3 p = Camera.main.WorldToScreenPoint(At(x, y).transform.position);
		Engine.SetMouse(p.x, p.y);
		Engine.Step(1);
	}

	/// <summary>Presses on the first square, moves over the others and lets go on the last.</summary>
	static void Drag(params int[] xy) {
		MouseOn(xy[0], xy[1]);
		Engine.MouseDown();
		Engine.Step(1);
		for (int i = 0; i < xy.Length; i += 2) MouseOn(xy[i], xy[i + 1]);
		Engine.MouseUp();
		Engine.Step(1);
	}

	static bool Shows(string text) {
		return GUIPass.Controls.Any(c => c.text == text);
	}

	static void Pick(string key, string tool) {
		Engine.PressKey(key);
		Engine.Step(1);
		Assert.Equal(tool, Player.tools.CurrentTool.ShortName);
	}

	/// <summary>Digs a grave with the Shovel by a drag from the first square to the second; the walk and the digs take a few seconds.</summary>
	static Grave Dig(int x1, int y1, int x2, int y2) {
		if (Player.tools.CurrentTool.ShortName != "Shovel") Pick("2", "Shovel");
		Drag(x1, y1, x2, y2);
		Assert.True(Engine.StepUntil(() => At(x1, y1).HasGrave && At(x1, y1).grave.IsDone(), 1000));
		Engine.Wait(1, 100);
		return At(x1, y1).grave;
	}

	/// <summary>Takes a wooden cross from the headstone depot.</summary>
	static SquareItem HoldHeadstone() {
		Drag(9, 3);
		Assert.True(Engine.StepUntil(() => GUIPass.Controls.Any(c => c.image == "Wooden Cross"), 1000));
		GUIPass.Click("Wooden Cross");
		Engine.Step(2);
		Assert.Equal("Hand", Player.tools.CurrentTool.ShortName);
		return Player.holding;
	}

	[Fact]
	public void ShovelDragDigsATwoSquareGraveWithARewardAndFillingRemovesIt() {
		Start();
		Shovel shovel = Player.tools.GetComponent<Shovel>();
		// Every dig earns a reward, and the reward is ten in cash.
		shovel.chanceForDigReward = 1;
		shovel.diggingRewards.diggingRewards = shovel.diggingRewards.diggingRewards.Where(r => r.name == "money10").ToArray();
		int money = Player.money;

		// Dragged to the right: the grave lies along x, its pit turned across.
		Grave grave = Dig(10, 8, 11, 8);
		Assert.Single(Grave.graves);
		Assert.Equal(new[] { At(10, 8), At(11, 8) }, grave.graveSquares);
		Assert.Same(grave, At(11, 8).grave);
		Assert.Equal(90, grave.gravePit.rotation.eulerAngles.y, 1);
		Engine.Wait(3, 200);
		Assert.Equal(money + 10, Player.money);

		// Dragged downward from another square.
		Grave second = Dig(5, 12, 5, 11);
		Assert.Equal(new[] { At(5, 11), At(5, 12) }, second.graveSquares.OrderBy(s => s.location.y));
		Engine.Wait(3, 200);

		// A click on the first grave walks next to it and fills it in, one dig at a time.
		Drag(10, 8);
		Assert.True(Engine.StepUntil(() => !At(10, 8).HasGrave, 1000));
		Assert.False(At(11, 8).HasGrave);
		Assert.Equal(new[] { second }, Grave.graves);

		// Against the map's edge, where the editor painted the fence as grass, the headstone spot goes to the inner end
		// and the mourners' squares are found.
		Grid.ReplaceSquare(new IntVector2(23, 10), At(22, 10).type);
		Grave edge = Dig(23, 10, 22, 10);
		Assert.Equal(new Vector3(21, 0.1f, 10), GameObject.Find("HeadstoneSpot").transform.position);
		Assert.NotEmpty(Funeral.ValidSquares(edge, new IntVector2(12, 2)));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void HandPlacesAHeldItemAHeadstoneJoinsItsGraveAndAnItemIsPickedUp() {
		Start();
		Grave grave = Dig(10, 8, 10, 9);
		SquareItem cross = HoldHeadstone();

		// On a free square away from graves the item stands facing as the player does.
		Drag(14, 12);
		Assert.True(Engine.StepUntil(() => Player.holding == null, 1000));
		Assert.Same(cross, At(14, 12).item);
		Assert.Equal(Player.moveController.DirectionRotation.eulerAngles, cross.transform.rotation.eulerAngles);
		Assert.Null(grave.headStone);

		// A collectible item is picked up.
		Drag(14, 12);
		Assert.True(Engine.StepUntil(() => Player.holding == cross, 1000));
		Assert.Null(At(14, 12).item);

		// At the grave's end it becomes the grave's headstone, turned along the grave.
		Drag(10, 10);
		Assert.True(Engine.StepUntil(() => Player.holding == null, 1000));
		Assert.Same(cross, grave.headStone);
		Assert.Equal(Quaternion.LookRotation(-Vector3.forward).eulerAngles, cross.transform.rotation.eulerAngles);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ChiselEngravesAGraveWithAnAcceptedJob() {
		Start();
		Job taken = JobManager.GenerateJob();
		taken.Accept();
		Engine.Step(1);
		Grave grave = Dig(10, 8, 10, 9);
		// Pointed at, the empty grave shows its value for each job without a grave.
		Pick("1", "Hand");
		Drag(14, 12);
		Assert.True(Engine.StepUntil(() => Grid.WorldToGridSquare(Player.transform.position) == At(14, 12), 1000));
		MouseOn(10, 8);
		Assert.True(Shows("An Empty Grave") && Shows(taken.name) && Shows("$" + Value.ScoreGrave(grave, taken)));
		HoldHeadstone();
		Drag(10, 10);
		Assert.True(Engine.StepUntil(() => grave.headStone != null, 1000));

		// Clicking the headstone walks next to it and lists the job by name.
		Pick("5", "Chisel");
		Drag(10, 10);
		Assert.True(Engine.StepUntil(() => GUIPass.Controls.Any(c => c.kind == "Button" && c.text == taken.name), 1000));
		Assert.Equal(InterfaceState.MENU, InterfaceStates.instance.state);
		GUIPass.Click(taken.name);
		Engine.Step(2);
		Assert.Same(grave, taken.grave);
		Assert.Same(taken, grave.job);
		Assert.Equal(JobState.Assigned, taken.state);
		Assert.NotNull(grave.coffin);
		Assert.False(grave.headStone.collectible);
		Assert.Equal(InterfaceState.NORMAL, InterfaceStates.instance.state);
		Assert.DoesNotContain(GUIPass.Controls, c => c.kind == "Button" && c.text == taken.name);
		// An engraved grave cannot be engraved again, and shows whom it is reserved for.
		Assert.False(Player.tools.CurrentTool.CanUseOn(At(10, 9)));
		MouseOn(10, 8);
		Assert.True(Shows("Reserved for...") && Shows("$" + Value.ScoreGrave(grave, taken)));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ShovelAndChiselKeepToTheirRules() {
		Start();
		Grave grave = Dig(10, 8, 10, 9);
		// No grave is dug beside another.
		Drag(11, 10, 12, 10);
		Engine.Wait(3, 200);
		Assert.Single(Grave.graves);
		// Dragged onto the fence, the grave turns to the neighbour that can be dug.
		Grave byFence = Dig(1, 12, 0, 12);
		Assert.Equal(new[] { At(1, 12), At(1, 13) }, byFence.graveSquares);

		// A grave without a headstone cannot be engraved.
		Pick("5", "Chisel");
		Drag(10, 9);
		Engine.Wait(2, 200);
		Assert.Equal(InterfaceState.NORMAL, InterfaceStates.instance.state);

		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PathDragQueuesTilesShowsTheCostAndOkLaysThemCancelClears() {
		Start();
		Player.AddMoney(100, false, false);
		Pick("3", "Path");
		// The camera moves to overlook the yard.
		Engine.Wait(3, 200);
		int money = Player.money;

		Drag(8, 5, 9, 5, 10, 5);
		Assert.Contains(GUIPass.Controls, c => c.text == "$15" && c.style == "PathCost");
		GUIPass.Click("PathOK");
		Engine.Step(2);
		Assert.DoesNotContain(GUIPass.Controls, c => c.style == "PathOK");
		Assert.True(Engine.StepUntil(() => At(10, 5).tileType == TileType.DirtPath, 2000));
		Assert.Equal(TileType.DirtPath, At(8, 5).tileType);
		Assert.Equal(TileType.DirtPath, At(9, 5).tileType);
		Assert.Equal(money - 15, Player.money);

		Drag(8, 7, 9, 7);
		Assert.Contains(GUIPass.Controls, c => c.text == "$10");
		GUIPass.Click("PathCancel");
		Engine.Step(2);
		Assert.DoesNotContain(GUIPass.Controls, c => c.style == "PathCost");
		Engine.Wait(2, 200);
		Assert.Equal(TileType.None, At(8, 7).tileType);
		Assert.Equal(money - 15, Player.money);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AxeCutsATreeInThreeChopsAndFreesItsSquare() {
		Start();
		SquareItem tree = At(12, 17).item;
		Assert.Equal("Tree", tree.type.FullName);
		Pick("4", "Axe");
		Drag(12, 17);
		// Each chop starts the clip from its beginning.
		Animation body = Player.representation.charAnim.characterAnimation;
		int chops = 0;
		float last = float.MaxValue;
		Assert.True(Engine.StepUntil(() => {
			AnimationState chop = body["Chop"];
			if (chop != null && chop.enabled) {
				if (chop.time < last) chops++;
				last = chop.time;
			} else {
				last = float.MaxValue;
			}
			return tree.GetComponent<TreeEffect>().Falling;
		}, 1000));
		Assert.Equal(3, chops);
		Assert.True(Engine.StepUntil(() => At(12, 17).item == null, 1000));
		Assert.True(At(12, 17).Passable);
		Engine.Wait(3, 200);
		Assert.False(tree);
		Assert.Empty(Engine.Errors);
	}
}
