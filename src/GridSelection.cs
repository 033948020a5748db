using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Selections are rects in grid coordinates: x and y are the first column and row, width and
/// height the number of columns and rows. A shown selection tints its squares in its colour;
/// later layers are drawn over earlier ones.
/// </summary>
[AddComponentMenu("Grid/Grid Selection")]
public class GridSelection : MonoBehaviour {
	public enum Layer { Grave, Third }

	public Rect selection;

	private static Dictionary<Layer, Rect> shownSelections = new Dictionary<Layer, Rect>();
	private static Dictionary<Layer, Color> shownColors = new Dictionary<Layer, Color>();
	// the colour each tinted square had before any selection was shown on it
	private static Dictionary<Square, Color> tintedSquares = new Dictionary<Square, Color>();

	public Square[,] GetSquaresFromSelection() {
		return GetSquaresFromSelection(selection);
	}

	/// <summary>
	/// The part of the selection that lies on the grid, indexed [column - x, row - y]. Never null:
	/// a selection wholly off the grid gives an empty array.
	/// </summary>
	public static Square[,] GetSquaresFromSelection(Rect selection) {
		int xMin = Mathfx.Max(Mathf.RoundToInt(selection.x), 0);
		int yMin = Mathfx.Max(Mathf.RoundToInt(selection.y), 0);
		int xMax = Mathfx.Min(Mathf.RoundToInt(selection.x + selection.width), Grid.size.x);
		int yMax = Mathfx.Min(Mathf.RoundToInt(selection.y + selection.height), Grid.size.y);

		Square[,] squares = new Square[Mathfx.Max(xMax - xMin, 0), Mathfx.Max(yMax - yMin, 0)];
		for (int i = 0; i < squares.GetLength(0); i++) {
			for (int j = 0; j < squares.GetLength(1); j++) {
				squares[i, j] = Grid.GetSquare(new IntVector2(xMin + i, yMin + j));
			}
		}
		return squares;
	}

	/// <summary>
	/// length squares in a line from the square at start, along the axis that direction mostly
	/// follows; e.g. start on (4, 7) with direction -x and length 2 gives x 3, y 7, width 2,
	/// height 1.
	/// </summary>
	public static Rect GetSelection(Vector3 start, Vector3 direction, int length) {
		IntVector2 location = Grid.WorldToGridPosition(start);
		if (Mathf.Abs(direction.x) > Mathf.Abs(direction.z)) {
			int x = direction.x > 0 ? location.x : location.x - (length - 1);
			return new Rect(x, location.y, length, 1);
		} else {
			int y = direction.z >= 0 ? location.y : location.y - (length - 1);
			return new Rect(location.x, y, 1, length);
		}
	}

	public static void ShowSelection(Layer layer, Rect selection) {
		ShowSelection(layer, selection, Color.green);
	}

	public static void ShowSelection(Layer layer, Rect selection, Color color) {
		shownSelections[layer] = selection;
		shownColors[layer] = color;
		Refresh();
	}

	public static void HideSelection(Layer layer) {
		if (shownSelections.Remove(layer)) {
			Refresh();
		}
	}

	private static void Refresh() {
		foreach (KeyValuePair<Square, Color> tinted in tintedSquares) {
			if (tinted.Key && tinted.Key.renderer) {
				tinted.Key.renderer.material.color = tinted.Value;
			}
		}
		tintedSquares.Clear();

		foreach (Layer layer in Enum.GetValues(typeof(Layer))) {
			if (!shownSelections.ContainsKey(layer)) continue;
			foreach (Square square in GetSquaresFromSelection(shownSelections[layer])) {
				if (!square || !square.renderer) continue;
				if (!tintedSquares.ContainsKey(square)) {
					tintedSquares.Add(square, square.renderer.material.color);
				}
				square.renderer.material.color = shownColors[layer];
			}
		}
	}
}
