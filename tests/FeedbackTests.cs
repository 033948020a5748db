using System.Linq;
using UnityEngine;
using Xunit;
using static Setup;

/// <summary>The grid editor and the game's feedback: mouse on squares, clicks in the editor's window.</summary>
public class FeedbackTests {
	/// <summary>Arrives in a new graveyard and answers the day-1 intro as a veteran (tutorials off).</summary>
	static void Start() {
		Setup.Arrive();
		GUIPass.Click("I'm a seasoned graveyard veteran");
		Engine.Step(2);
	}

	static void MouseOn(int x, int y) {
		Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(x, 0, y));
		Engine.SetMouse(p.x, p.y);
		Engine.Step(1);
	}

	static void ClickOn(int x, int y) {
		MouseOn(x, y);
		Engine.MouseDown();
		Engine.Step(1);
		Engine.MouseUp();
		Engine.Step(1);
	}

	/// <summary>Clicks a control of the editor's window; a pick in one list clears the other in the next pass.</summary>
	static void Pick(string text) {
		GUIPass.Click(text);
		Engine.Step(2);
	}

	static GUIControl Drawn(string kind, string text = "", string image = "") {
		return GUIPass.Controls.FirstOrDefault(c => c.kind == kind && c.text == text && c.image == image);
	}

	[Fact]
	public void InEditModeClickingSquaresPaintsSquareAndItemTypes() {
		Start();
		Pick("Start Editing");
		Assert.True(Grid.inEditMode);
		Assert.Equal(InterfaceState.PAUSED, InterfaceStates.instance.state);

		Pick("Road");
		ClickOn(10, 8);
		Assert.Equal("Road", At(10, 8).FullName);

		// Rect mode: the first click marks a corner, the second fills the rectangle up to it, both ends included.
		Pick("Rect Mode");
		Pick("Fence");
		ClickOn(3, 10);
		Assert.Equal("Grass", At(3, 10).FullName);
		ClickOn(5, 12);
		for (int x = 3; x <= 5; x++) for (int y = 10; y <= 12; y++) Assert.Equal("Fence", At(x, y).FullName);
		Assert.Equal("Grass", At(6, 12).FullName);
		Assert.Equal("Grass", At(5, 13).FullName);
		Pick("Rect Mode");

		// An item type paints items; a new square keeps the item; "No Item" removes it.
		Pick("Bench");
		ClickOn(14, 12);
		Assert.Equal("Bench", At(14, 12).item.type.FullName);
		Pick("Road");
		ClickOn(14, 12);
		Assert.Equal("Road", At(14, 12).FullName);
		Assert.Equal("Bench", At(14, 12).item.type.FullName);
		Pick("No Item");
		ClickOn(14, 12);
		Assert.False(At(14, 12).item);

		// Out of edit mode the game goes on and clicks paint nothing.
		Pick("Road");
		Pick("Stop Editing");
		Assert.False(Grid.inEditMode);
		Assert.Equal(InterfaceState.NORMAL, InterfaceStates.instance.state);
		ClickOn(6, 12);
		Assert.Equal("Grass", At(6, 12).FullName);
		Assert.Empty(Engine.Errors);
	}

	/// <summary>The cursor is drawn scaled around the mouse, its pivot 16 pixels into the image.</summary>
	static void CursorAt(string image) {
		GUIControl cursor = Drawn("Label", "", image);
		Vector3 mouse = Input.mousePosition;
		Assert.Equal(mouse.x, cursor.rect.x + 0.16f * cursor.rect.width, 1);
		Assert.Equal(Screen.height - mouse.y, cursor.rect.y + 0.16f * cursor.rect.height, 1);
	}

	[Fact]
	public void MoneyFloatsUpTheCursorFollowsTheMouseTooltipsShowOnHoverAndFarSceneryIsCulled() {
		Start();
		// The cursor: the tool's over a square, the default one over the toolbar.
		MouseOn(10, 8);
		CursorAt("WalkCursor");
		MouseOn(14, 12);
		CursorAt("WalkCursor");
		Engine.SetMouse(400, 40);
		Engine.Step(1);
		CursorAt("Cursor");
		Assert.Equal(60, Drawn("Label", "", "Cursor").rect.width, 1);

		// Money earned floats up in green over the player, money spent in red; both fade in and out.
		Player.AddMoney(25);
		Player.AddMoney(-10);
		Assert.Equal(15, Player.money);
		GUIText[] texts = Object.FindObjectsOfType(typeof(UpNumber)).Select(n => ((UpNumber)n).guiText).ToArray();
		GUIText up = texts.Single(t => t.text == "$25"), down = texts.Single(t => t.text == "-$10");
		Engine.Step(2);
		Assert.InRange(up.material.color.a, 0.1f, 0.9f);
		Engine.Step(10);
		Assert.Equal(new Color(0.1f, 0.6f, 0.1f, 1f), up.material.color);
		Assert.Equal(Color.red, down.material.color);
		float y = up.transform.position.y;
		Assert.Equal(Camera.main.WorldToViewportPoint(Player.transform.position).x, up.transform.position.x, 3);
		Engine.Step(10);
		Assert.True(up.transform.position.y > y);
		Engine.Step(25);
		Assert.False(up);
		Assert.False(down);

		// In edit mode a square's tooltip shows beside the mouse while it is over the square.
		Pick("Start Editing");
		MouseOn(11, 8);
		GUIControl tooltip = Drawn("Label", "Grass: (11, 8)");
		Vector3 mouse = Input.mousePosition;
		Assert.Equal(new Vector2(mouse.x + 40, Screen.height - mouse.y + 40), new Vector2(tooltip.rect.x, tooltip.rect.y));
		Engine.SetMouse(512, 760);
		Engine.Step(2);
		Assert.Null(Drawn("Label", "Grass: (11, 8)"));
		Pick("Stop Editing");

		// The town beyond the back fence shows only within 30 units of the camera; the far tree is low-poly beyond 25.
		Assert.Null(GameObject.Find("Town"));
		DistanceMeshCuller tree = (DistanceMeshCuller)Object.FindObjectOfType(typeof(DistanceMeshCuller));
		Assert.False(tree.renderer.enabled);
		Assert.True(tree.optionalLowPolyMesh.enabled);
		Engine.HoldKey("UpArrow");
		Assert.True(Engine.StepUntil(() => GameObject.Find("Town"), 400));
		Engine.ReleaseKey("UpArrow");
		GameObject town = GameObject.Find("Town");
		Engine.Step(10);
		Assert.True(tree.renderer.enabled);
		Assert.False(tree.optionalLowPolyMesh.enabled);
		Engine.HoldKey("DownArrow");
		Assert.True(Engine.StepUntil(() => !town.activeSelf, 400));
		Engine.ReleaseKey("DownArrow");

		// The system pointer is hidden, so the default cursor is drawn from the scene's first frame, the mouse off the grid too.
		Engine.SetMouse(0, 0);
		Application.LoadLevel(1);
		Engine.Step(2);
		CursorAt("Cursor");
		Assert.Empty(Engine.Errors);
	}
}
