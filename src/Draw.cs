using UnityEngine;

/// <summary>
/// Gizmo drawing for the editor; call it from OnDrawGizmos or OnDrawGizmosSelected.
/// </summary>
public class Draw {
	private const int circleSegments = 32;

	/// <summary>
	/// A circle lying flat on the ground (the x-z plane) around center.
	/// </summary>
	public static void circle(Vector3 center, float radius, Color color) {
		Gizmos.color = color;
		Vector3 previous = center + new Vector3(radius, 0, 0);
		for (int i = 1; i <= circleSegments; i++) {
			float angle = 2 * Mathf.PI * i / circleSegments;
			Vector3 next = center + new Vector3(radius * Mathf.Cos(angle), 0, radius * Mathf.Sin(angle));
			Gizmos.DrawLine(previous, next);
			previous = next;
		}
	}
}
