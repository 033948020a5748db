/*
 * Draws a draggable Tools window that turns Grid.inEditMode on and off, pushing the paused
 * interface state on entry and popping it on exit. While editing, it offers two lists: square
 * types, and item types followed by a No Item entry. At most one list stays selected, and the
 * other list's index is -1. Grid forwards clicks to ClickSquare, which applies whatever is
 * selected.
 */
using UnityEngine;

[AddComponentMenu("Grid/Grid Editor")]
public class GridEditor : MonoBehaviour {
	private static Rect toolbarRect = new Rect(0, 0, 150, 200);
	private static Vector2 scrollpos = new Vector2();

	public static GUIContent[] squareGUIContents;
	public static GUIContent[] squareItemGUIContents;
	public static GUIContent noSquareItemGUIContent = new GUIContent("No Item", "Removes squares");
	public static int squareIndex = 0;
	public static int squareItemIndex = 0;

	public static bool squareDebug = false;

	// used to refer to the starting square of a multiple square replacement
	private static Square firstClick = null;

	// when this toggle is on, you select an edge of a rectangle and then
	// the other edge of a rectangle, and it replaces all squares in between
	private static bool rectMode = false;

	/// <summary>
	/// A selected square type wins; otherwise the item index is used. The index one past the last
	/// item type is the No Item entry, which destroys the item. In rect mode, the first click only
	/// stores its square, and the second click replaces the squares in the rectangle between the
	/// two clicks and then resets.
	/// </summary>
	public static void ClickSquare(IntVector2 location) {
		if (squareIndex > -1) {
			if (rectMode) {
				if (firstClick != null) {
					Rect enclosingRect = Mathfx.BoundPoints(new Vector2[] {firstClick.location, location});
					enclosingRect.width += 1;
					enclosingRect.height += 1;
					Square[,] squares = GridSelection.GetSquaresFromSelection(enclosingRect);
					foreach (Square square in squares) {
						Grid.ReplaceSquare(square.location, Grid.squareTypes[squareIndex]);
					}
					firstClick = null;
				} else {
					firstClick = Grid.GetSquare(location);
				}
			} else {
				Grid.ReplaceSquare(location, Grid.squareTypes[squareIndex]);
			}
		} else {
			if (squareItemIndex < Grid.squareItemTypes.Length) {
				Grid.PlaceItem(location, Grid.squareItemTypes[squareItemIndex]);
			} else {
				Grid.DestroyItem(location);
			}
		}
	}

	public static void ClickItem(IntVector2 location) {
		// Item clicks take the same path, so the selected list decides the action, not which kind
		// of click it was.
		ClickSquare(location);
	}

	void Start() {
		// Reads Grid's type arrays, so Grid.InitializeStatics must have run first. The item list
		// gets one extra slot for No Item.
		squareGUIContents = new GUIContent[Grid.squareTypes.Length];
		for (int i = 0; i < Grid.squareTypes.Length; i++) {
			squareGUIContents[i] = new GUIContent(Grid.squareTypes[i].ShortName, Grid.squareTypes[i].Icon, Grid.squareTypes[i].Description);
		}
		squareItemGUIContents = new GUIContent[Grid.squareItemTypes.Length + 1];
		for (int i = 0; i < Grid.squareItemTypes.Length; i++) {
			squareItemGUIContents[i] = new GUIContent(Grid.squareItemTypes[i].ShortName, Grid.squareItemTypes[i].Icon, Grid.squareItemTypes[i].Description);
		}
		squareItemGUIContents[Grid.squareItemTypes.Length] = noSquareItemGUIContent;
	}

	void OnGUI() {
		toolbarRect.height = Grid.inEditMode ? 400 : 50;
		toolbarRect = GUILayout.Window(WindowID.GridEditor, toolbarRect, Toolbar, "Tools");
	}

	void Toolbar(int id) {
		Rect moveToolbarRect = new Rect(0, 0, 100000, 20);
		GUI.DragWindow(moveToolbarRect);

		if (!Grid.inEditMode) {
			if (GUILayout.Button("Start Editing")) {
				Grid.inEditMode = true;
				InterfaceStates.SetAndPush(InterfaceState.PAUSED);
			}
			// squareDebug follows edit mode each time the window is drawn.
			squareDebug = false;
		} else {
			squareDebug = true;
			if (GUILayout.Button("Stop Editing")) {
				Grid.inEditMode = false;
				InterfaceStates.Pop();
			}
			rectMode = GUILayout.Toggle(rectMode, "Rect Mode");
			scrollpos = GUILayout.BeginScrollView(scrollpos);
			
			// When an item is selected, the tile index is cleared before the tile grid is drawn,
			// and a tile picked afterwards clears the item index below. Both indices start at 0,
			// so the first pass clears the tile index and an item is selected at the start.
			// Picking an item while a tile is selected leaves both set for one pass, and the next
			// pass clears the tile index.
			GUILayout.Space(5);
			GUILayout.Label("Tiles");
			// if you select the index on the other set, fix the other set
			if (squareItemIndex != -1) {
				squareIndex = -1;
			}
			squareIndex = GUILayout.SelectionGrid(squareIndex, squareGUIContents, 1);
			
			GUILayout.Space(5);
			GUILayout.Label("Tile Items");
			// if you select the index on the other set, fix the other set
			if (squareIndex != -1) {
				squareItemIndex = -1;
			}
			squareItemIndex = GUILayout.SelectionGrid(squareItemIndex, squareItemGUIContents, 1);
			
			GUILayout.EndScrollView();
		}
	}
}
