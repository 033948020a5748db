/*
 * Centres a rect of the given size on the screen, in pixels.
 */
using UnityEngine;

public class GUIUtilityx {
	public static Rect CentredRect(Vector2 size) {
		return new Rect((Screen.width - size.x) / 2, (Screen.height - size.y) / 2, size.x, size.y);
	}
}
