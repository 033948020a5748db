using UnityEngine;

public class Mathfx {
	public static int Min(int a, int b) {
		return a < b ? a : b;
	}

	public static int Max(int a, int b) {
		return a > b ? a : b;
	}

	/// <summary>
	/// Smoothstep of t clamped to [0, 1], so it holds at 0 below and at 1 above.
	/// </summary>
	public static float SmoothStep01(float t) {
		t = Mathf.Clamp01(t);
		return t * t * (3f - 2f * t);
	}

	/// <summary>
	/// The smallest rect holding all the points; its size is the distance between the extreme
	/// points, so a single point gives width and height 0.
	/// </summary>
	public static Rect BoundPoints(Vector2[] points) {
		float xMin = points[0].x, xMax = points[0].x;
		float yMin = points[0].y, yMax = points[0].y;
		foreach (Vector2 point in points) {
			if (point.x < xMin) xMin = point.x;
			if (point.x > xMax) xMax = point.x;
			if (point.y < yMin) yMin = point.y;
			if (point.y > yMax) yMax = point.y;
		}
		return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
	}
}
