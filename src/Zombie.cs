/*
 * Moves a zombie between random passable squares along grid paths. It pauses pauseLength seconds
 * each time a path runs out, and picks a new goal early if it stalls. GoHome replaces the path
 * with one toward its grave; when that path ends, the zombie deregisters and destroys itself.
 * TimeManager cleanup also destroys it at day end or on load.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Enemies/Zombie")]
public class Zombie : MonoBehaviour, ICleanup {
	public MoveController controller;
	
	public float waypointDistance = 0.1f;
	public float pauseLength = 2.0f;
	
	private float pathFinished = 0;
	
	/// <summary>
	/// Set by GoHome; the next empty or stalled path removes the zombie.
	/// </summary>
	private bool headingHome;
	
	public float stuckDistance = 0.1f;
	public float checkStuckTime = 1;
	
	private float lastCheckedStuck = 0;
	private Vector3 lastCheckedPosition;
	
	private LinkedList<Square> path;
	
	
	void Start()
	{
		TimeManager.RegisterCleanup(this);
	}
	
	
	public void Cleanup()
	{
		TimeManager.DeregisterCleanup(this);
		Object.Destroy(gameObject);
	}
	
	public void CleanupForLoad()
	{
		Cleanup();
	}
	
	
	void Update ()
	{
		if(!controller)
			return;
		
		if(TimeManager.Paused)
			return;
		
		// True for pauseLength seconds after a path ran out; steering waits during it.
		bool paused = pathFinished + pauseLength > Time.time;
		
		bool stuck = false;
		
		if(Time.time > lastCheckedStuck + checkStuckTime)
		{
			lastCheckedStuck = Time.time;
			
			// Positions are sampled only outside a pause, once per checkStuckTime. Moving less
			// than stuckDistance between samples counts as stuck.
			if(!paused)
			{
				if(Vector3.Distance(lastCheckedPosition, transform.position) < stuckDistance)
				{
					stuck = true;
					
					Debug.Log("Stuck!");
				}
				
				lastCheckedPosition = transform.position;
			}
		}
		
		
		if(path == null || path.Count == 0 || stuck)
		{
			if(!stuck)
				pathFinished = Time.time;
			
			
			if(headingHome)
			{
				TimeManager.DeregisterCleanup(this);
				// Destroy takes effect after this frame, so a random path is still built below.
				Object.Destroy(gameObject);
			}
			
			
			stuck = false;
			
			
			Square goal;
			
			do
			{
				goal = Grid.GetRandomSquare();
			} while(!goal.Passable);
			
			GetNewPath(goal);
		}
		
		// Drops front squares within waypointDistance horizontally. A null square gives infinity,
		// so it stays at the front and the check below skips moving.
		while (path != null && path.Count > 0 && !(WaypointDistance(path.First.Value) >= waypointDistance))
		{
			path.RemoveFirst();
		}
		
		if (path != null && path.Count > 0 && path.First.Value)
		{	
			Vector3 endPoint = path.First.Value.transform.position;
			
			endPoint.y = transform.position.y;
			
			Vector3 direction = endPoint - transform.position;
			
			if(!paused)
				controller.Move(direction.normalized);
		}
	}
	
	void GetNewPath(Square goal)
	{
		path = Grid.GetPath(Grid.WorldToGridSquare(transform.position), goal);
	}
	
	public void GoHome(Grave home)
	{
		if(home == null)
			return;
		
		// Paths to the first valid square near the grave. If there is none, the old path is kept,
		// but headingHome still removes the zombie when that path runs out.
		List<Square> validSquares = Funeral.ValidSquares(home, Grid.WorldToGridPosition(transform.position));
		
		if(validSquares.Count > 0)
		{
			GetNewPath(validSquares[0]);
		}
		
		headingHome = true;
	}
	
	float WaypointDistance(Square square)
	{
		if(!square)
			return float.PositiveInfinity;
		
		Vector3 point = square.transform.position;
		point.y = transform.position.y;
		
		return Vector3.Distance( transform.position, point );
	}
}
