/*
 * Walks the player along an NPCPath by steering a MoveController from FixedUpdate and reports the
 * outcome to an optional IMouseMover callback. The MoveTo methods build the path and replace any
 * pending callback after failing it. FixedUpdate advances waypoints, detects being stuck and fires
 * tutorial actions for the destination. It then either calls back at once or, when a facing square
 * is set, turns the player toward it first and calls back once the controller reports Stopped. A
 * single instance is kept statically for FailTheMove.
 */
using UnityEngine;

[AddComponentMenu("Movement/Pathfinder")]
public class MoveControllerPathfinder : MonoBehaviour {
	public static MoveControllerPathfinder instance;
	public MoveController controller;
	private bool pathFinished = false;
	private float lastCheckedStuck = 0f;
	private Vector3 lastCheckedPosition = Vector3.zero;
	private NPCPath path;
	private IMouseMover callback;
	private Square finalFacing;
	public float waypointDistance = 0.1f;
	public float stuckDistance = 0.1f;
	public float checkStuckTime = 1f;

	protected void Awake() {
		if (!instance) {
			instance = this;
		} else {
			Debug.LogError("Two MoveControllerPathfinder scripts: one on " + this.name, this);
		}
	}

	protected void Start() {
		path = new NPCPath(transform.position, transform.position, Vector3.zero, 0f);
	}
	
	private void FixedUpdate() {
		if(!pathFinished) {
			bool stuck = false;

			// Check if the player is stuck:
			if(Time.time > lastCheckedStuck + checkStuckTime) {
				lastCheckedStuck = Time.time;
				if(Vector3.Distance(lastCheckedPosition, transform.position) < stuckDistance) {
					stuck = true;
					Debug.Log("Player is stuck!");
				}
				lastCheckedPosition = transform.position;
			}
			
			if((path.Finished || stuck || path.Failed)) {
				Square s = Grid.WorldToGridSquare(path.Destination);
				if(Tutorials.instance && Tutorials.instance.walkArea.Contains(new Vector2(s.location.x, s.location.y))) {
					Tutorials.Action(Tutorials.instance.moveAroundIndex);
				}
				if(Tutorials.instance && Tutorials.instance.walkIntoYardArea.Contains(new Vector2(s.location.x, s.location.y))) {
					Tutorials.Action(Tutorials.instance.walkIntoYardIndex);
				}
				
				pathFinished = true;
				// Without a facing square the callback fires here on arrival; with one, only
				// failure is reported here and success waits for the turn below to finish.
				if(!finalFacing && callback != null) {
					if(stuck || path.Failed) {
						callback.Failed();
					} else {
						callback.Arrived();
					}
					callback = null;
				} else if(finalFacing) {
					if(stuck || path.Failed) {
						if(callback != null) {
							callback.Failed();
							callback = null;
						}
					}
					controller.SetDirection(finalFacing.transform.position - transform.position);
				}
				
				path = NPCPath.empty;
			}
		}
		
		if(!path.Finished) {
			Vector3 own = transform.position;
			// Distance to the waypoint ignores height by using the player's own y.
			Vector3 goal = new Vector3(path.Current().x, transform.position.y, path.Current().z);
			float distance = Vector3.Distance(own, goal);
			if(distance < waypointDistance) {
				path.Advance();
			}
		}
		
		if(!pathFinished && InterfaceStates.AllowedAction(InterfaceAction.MOVEMENT)) {
			Vector3 target = path.Current();
			target.y = transform.position.y;
			Vector3 delta = target - transform.position;
			// Passing the remaining distance as maxDistance keeps the controller from overshooting
			// the waypoint.
			controller.Move(delta.normalized, delta.magnitude);
		} else {
			// Reached after a path with a facing square ends; the callback waits until the turn
			// started by SetDirection has completed.
			if(finalFacing && callback != null && controller.Stopped) {
				if(path.Failed) {
					callback.Failed();
				} else {
					callback.Arrived();
				}
				callback = null;
				finalFacing = null;
			}
			// Zero input lets the controller decelerate and turn toward its set facing.
			controller.Move(Vector3.zero);
		}
	}
	
	public static void FailTheMove() {
		if (!instance)
			return;
		
		if(instance.callback != null) {
			instance.callback.Failed();
			instance.callback = null;
		}
	}
	
	protected void OnDrawGizmos() {
		if(path != null && !path.Finished) {
			Gizmos.DrawLine(transform.position, path.Current());
			path.Draw();
		}
	}
	
	// call back is called when == arrived.
	public void MoveToSquare(Square goal, IMouseMover newCallback) {
		if(!goal)
			return;

		path = new NPCPath(transform.position, goal.transform.position, Vector3.zero, 0f);
		
		// Any pending request is told it failed before it is replaced.
		if(callback != null) {
			callback.Failed();
		}
		callback = newCallback;
		
		pathFinished = false;
		finalFacing = null;
		// Restarts the stuck timer so the first check does not use a time or place from before
		// this move.
		lastCheckedStuck = Time.time;
		lastCheckedPosition = transform.position;
	}
	
	public void MoveToSquare(Square goal) {
		MoveToSquare(goal, null);
	}
	
	public void MoveNextToSquare(Square goal, IMouseMover newCallback) {
		if(!goal)
			return;

		path = NPCPath.failed;
		// Tries the four orthogonal neighbors and keeps the shortest path that did not fail; if
		// none succeeds the path stays failed, so the next FixedUpdate fails the callback.
		int min = int.MaxValue;
		IntVector2[] neighbors = { IntVector2.up, -IntVector2.right, IntVector2.right, -IntVector2.up };
		foreach(IntVector2 neighbor in neighbors) {
			Square neighborSquare = Grid.GetSquare(goal.location + neighbor);
			if(neighborSquare) {
				NPCPath candidate = new NPCPath(transform.position, neighborSquare.transform.position, 0f);
				int length = candidate.Length;
				if(!candidate.Failed && length < min) {
					min = length;
					path = candidate;
				}
			}
		}
		
		if(callback != null) {
			callback.Failed();
		}
		callback = newCallback;
		
		finalFacing = goal;
		pathFinished = false;
		
		lastCheckedStuck = Time.time;
		lastCheckedPosition = transform.position;
	}
	
	public void MoveNextToSquare(Square goal) {
		if(!goal)
			return;

		MoveNextToSquare(goal, null);
	}
	
	public void MoveNextToSquares(Square[] goals, IMouseMover newCallback) {
		if(goals == null)
			return;

		path = NPCPath.failed;
		int min = int.MaxValue;
		Square finalSquare = null;
		
		foreach(Square goal in goals) {
			IntVector2[] neighbors = { IntVector2.up, -IntVector2.right, IntVector2.right, -IntVector2.up };
			
			foreach(IntVector2 neighbor in neighbors) {
				Square neighborSquare = Grid.GetSquare(goal.location + neighbor);
				// Neighbors that are themselves among the goals are skipped, so the player stands
				// outside the group and faces the goal square its chosen path came from.
				if(neighborSquare && System.Array.IndexOf(goals, neighborSquare) < 0) {
					NPCPath candidate = new NPCPath(transform.position, neighborSquare.transform.position, 0f);
					int length = candidate.Length;
					if(!candidate.Failed && length < min) {
						min = length;
						path = candidate;
						finalSquare = goal;
					}
				}
			}
		}
		
		if(callback != null) {
			callback.Failed();
		}
		callback = newCallback;
		
		finalFacing = finalSquare;
		pathFinished = false;
		
		lastCheckedStuck = Time.time;
		lastCheckedPosition = transform.position;
	}

	public void MoveAwayFromCar() {
		// Targets the square two columns toward negative x from the player's square; if no such
		// square exists, MoveToSquare ignores the null.
		IntVector2 playerLocation = Grid.WorldToGridSquare(this.transform.position).location;
		IntVector2 offset = new IntVector2(-2, 0);
		Square targetSquare = Grid.GetSquare(playerLocation + offset);
		this.MoveToSquare(targetSquare);
	}

	/// <summary>
	/// Returns the flat distance to a square's center at the player's height, or infinity when no
	/// square is given.
	/// </summary>
	private float WaypointDistance(Square square) {
		if(!square) {
			return float.PositiveInfinity;
		}
		
		Vector3 target = square.transform.position;
		target.y = transform.position.y;
		
		return Vector3.Distance(transform.position, target);
	}
}
