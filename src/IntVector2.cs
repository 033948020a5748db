using UnityEngine;

/// <summary>
/// A grid coordinate: x is the column, y the row. It converts to Vector2 implicitly but not to
/// Vector3, because both together make Rect.Contains ambiguous.
/// </summary>
[System.Serializable]
public struct IntVector2 {
	public int x;
	public int y;

	public IntVector2(int x, int y) {
		this.x = x;
		this.y = y;
	}

	public static IntVector2 up {
		get { return new IntVector2(0, 1); }
	}

	public static IntVector2 right {
		get { return new IntVector2(1, 0); }
	}

	public static float Distance(IntVector2 a, IntVector2 b) {
		int dx = a.x - b.x;
		int dy = a.y - b.y;
		return (float)System.Math.Sqrt(dx * dx + dy * dy);
	}

	public static IntVector2 operator +(IntVector2 a, IntVector2 b) {
		return new IntVector2(a.x + b.x, a.y + b.y);
	}

	public static IntVector2 operator -(IntVector2 a, IntVector2 b) {
		return new IntVector2(a.x - b.x, a.y - b.y);
	}

	public static IntVector2 operator -(IntVector2 a) {
		return new IntVector2(-a.x, -a.y);
	}

	/// <summary>
	/// Drops the fractions, e.g. (2.7, -1.5) gives (2, -1).
	/// </summary>
	public static explicit operator IntVector2(Vector2 v) {
		return new IntVector2((int)v.x, (int)v.y);
	}

	public static implicit operator Vector2(IntVector2 v) {
		return new Vector2(v.x, v.y);
	}

	public override string ToString() {
		return "(" + x + ", " + y + ")";
	}
}
