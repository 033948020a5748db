/*
 * Moves a ghost on each unpaused frame. A chaser gets a new path toward the player's square every
 * frame outside its pause. A wanderer picks a random passable square whenever its path runs out or
 * it stalls, and waits pauseLength seconds after a finished path. Both steer toward the path's
 * current point through the MoveController. Registering with TimeManager lets day end or loading
 * destroy the ghost.
 */
using UnityEngine;

[AddComponentMenu("Enemies/Ghost Movement")]
public class GhostMovement : MonoBehaviour, ICleanup {
	public MoveController controller;
	public bool chasesPlayer;
	
	public float waypointDistance = 0.1f;
	public float pauseLength = 2.0f;
	
	private float pathFinished = 0;
	
	public float stuckDistance = 0.1f;
	public float checkStuckTime = 1;
	
	private float lastCheckedStuck = 0;
	private Vector3 lastCheckedPosition;
	
	private NPCPath path;
	
	void Start()
	{
		Tutorials.ShowTip("firstghost");
		TimeManager.RegisterCleanup(this);
	}
	
	// Ghosts belong to the night: the day's end removes them, as it does the zombies.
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
		
		// True for pauseLength seconds after pathFinished is set. Movement and the chaser's path
		// updates wait during it.
		bool paused = pathFinished + pauseLength > Time.time;
		
		bool stuck = false;
		
		// Once per checkStuckTime, the ghost counts as stuck if it moved less than stuckDistance
		// since the last sample. No positions are sampled while paused.
		if(Time.time > lastCheckedStuck + checkStuckTime)
		{
			lastCheckedStuck = Time.time;
			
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
		
		
		if(chasesPlayer)
		{
			if(!paused)
				GetNewPath(Grid.WorldToGridSquare(Player.transform.position));
		}
		else if(path == null || path.Length == 0 || stuck)
		{
			// A stall picks a new goal at once, without starting a pause.
			if(!stuck)
				pathFinished = Time.time;
			stuck = false;
			
			
			Square goal;
			
			// Draws again until a passable square comes up.
			do
			{
				goal = Grid.GetRandomSquare();
			} while(!goal.Passable);
			
			GetNewPath(goal);
		}
		
		// Skips points already within waypointDistance on the horizontal plane, so one frame can
		// pass several of them.
		while (path != null && !path.Finished && Vector3.Distance(transform.position, new Vector3(path.Current().x, transform.position.y, path.Current().z)) < waypointDistance)
		{
			path.Advance();
		}
		
		if (path != null && !path.Finished)
		{	
			Vector3 endPoint = path.Current();
			
			endPoint.y = transform.position.y;
			
			Vector3 direction = endPoint - transform.position;
			
			if(!paused)
				controller.Move(direction.normalized);
		}
	}
	
	void GetNewPath(Square goal)
	{
		if(!goal)
			return;
		
		path = new NPCPath(transform.position, goal.transform.position, 0f);
	}
	
	float WaypointDistance(Square square)
	{
		// A missing square counts as infinitely far away.
		if(!square)
			return float.PositiveInfinity;
		
		Vector3 point = square.transform.position;
		point.y = transform.position.y;
		
		return Vector3.Distance( transform.position, point );
	}
}
