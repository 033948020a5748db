using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A walk along the squares that Grid.GetPath finds, as world points: every square after the start
/// one, the last point being the destination itself. Current is the point to walk to, Advance
/// moves on to the next one, and Length counts the points still ahead, so it reaches 0 when the
/// walk is finished. A failed path has no points.
/// </summary>
public class NPCPath {
	public static readonly NPCPath empty = new NPCPath(false);
	public static readonly NPCPath failed = new NPCPath(true);

	private Vector3[] waypoints;
	private int index;
	private bool pathFailed;
	private Vector3 destination;

	private NPCPath(bool pathFailed) {
		waypoints = new Vector3[0];
		this.pathFailed = pathFailed;
		destination = Vector3.zero;
	}

	public NPCPath(IntVector2 start, IntVector2 goal, float pathModifier)
		: this(Grid.GetSquare(start), Grid.GetSquare(goal),
			new Vector3(goal.x * Grid.squareSize.x, 0, goal.y * Grid.squareSize.y), Vector3.zero, pathModifier) {
	}

	public NPCPath(Vector3 start, Vector3 goal, float pathModifier)
		: this(start, goal, Vector3.zero, pathModifier) {
	}

	/// <summary>
	/// The offset moves every point of the path, destination included, along the ground; its
	/// height is ignored. pathModifier is Grid.GetPath's preference for path tiles.
	/// </summary>
	public NPCPath(Vector3 start, Vector3 goal, Vector3 offset, float pathModifier)
		: this(Grid.WorldToGridSquare(start), Grid.WorldToGridSquare(goal), goal, offset, pathModifier) {
	}

	private NPCPath(Square start, Square goal, Vector3 destination, Vector3 offset, float pathModifier) {
		offset.y = 0;
		this.destination = destination + offset;

		bool succeeded;
		LinkedList<Square> squares = Grid.GetPath(start, goal, pathModifier, out succeeded);
		pathFailed = !succeeded;

		waypoints = new Vector3[squares.Count];
		int i = 0;
		foreach (Square square in squares) {
			waypoints[i++] = square.transform.position + offset;
		}
		if (waypoints.Length > 0) {
			waypoints[waypoints.Length - 1] = this.destination;
		}
	}

	public Vector3 Destination {
		get { return destination; }
	}

	public bool Failed {
		get { return pathFailed; }
	}

	public bool Finished {
		get { return index >= waypoints.Length; }
	}

	public int Length {
		get { return waypoints.Length - index; }
	}

	/// <summary>
	/// The point to walk to; once the path is finished this is the destination.
	/// </summary>
	public Vector3 Current() {
		return Finished ? destination : waypoints[index];
	}

	/// <summary>
	/// Moves on to the next point; returns false when none is left.
	/// </summary>
	public bool Advance() {
		if (!Finished) index++;
		return !Finished;
	}

	public void Draw() {
		for (int i = index + 1; i < waypoints.Length; i++) {
			Gizmos.DrawLine(waypoints[i - 1], waypoints[i]);
		}
	}
}
