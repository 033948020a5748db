/*
 * Drives one mourner: GoTo builds a path, Update steers a movement controller along its waypoints,
 * and Arrive reports to the owning funeral, whose answer decides whether the mourner pauses facing
 * its look target or destroys itself. A periodic stuck check teleports a mourner that barely moved
 * to its path's end, so the funeral's arrival count still completes. Each mourner owns a child
 * dust puff that emits only while walking.
 */
using UnityEngine;

[AddComponentMenu("Funerals/Funeralgoer")]
public class Funeralgoer : MonoBehaviour {
	public MoveController controller;
	public Funeral funeral;

	
	public float waypointDistance = 0.1f, pauseLength = 2.0f, stuckDistance = 0.1f, checkStuckTime = 1.0f;
	private float pathFinished;
	bool donePath = true;
	
	public float spawnHeight;
	private Square destination;
	private bool pausing;
	private float lastCheckedStuck;
	private Vector3 lastCheckedPosition;
	public static GameObject generalDustPuff;
	public GameObject dustPuff;
	Vector3 lookTarget;
	private NPCPath path;
	private Vector3 oldPosition;
	
	void Awake(){
		dustPuff = Instantiate(generalDustPuff, Vector3.zero, Quaternion.identity) as GameObject;
		dustPuff.transform.parent = transform;
		dustPuff.transform.localPosition = new Vector3(0, -.9f, 0);
	}

	protected void Start(){
		Physics.IgnoreCollision(GetComponent(typeof(CharacterController)) as Collider,Player.moveController.controller);
	}
	
	void Update(){
		if(!controller || path == null){
			return;
		}
		
		if(TimeManager.Paused){
			return;
		}
		
		//tint dust puff according to light color
		ParticleRenderer pr = dustPuff.GetComponent(typeof(ParticleRenderer)) as ParticleRenderer;
		pr.material.SetColor("_TintColor",SunMoon.instance.LightColor*.5f);
		
		
		//handle stuck situations
		if(Time.time > lastCheckedStuck + checkStuckTime){
			lastCheckedStuck = Time.time;
			if(!pausing){
				if(Vector3.Distance(lastCheckedPosition,transform.position) < stuckDistance){
					// Moving less than stuckDistance within checkStuckTime counts as stuck; a
					// failed path also ends here, because GoTo leaves the mourner standing with
					// pausing cleared.
					transform.position = path.Destination + Vector3.up*spawnHeight;
					Arrive ();
				}
				lastCheckedPosition = transform.position;
			}
		}
		
		
		
		if(!donePath){
			//handle waypoints
			Vector3 moveDirection = transform.position-oldPosition;
			moveDirection = moveDirection.normalized;
			Vector3 squareDirection = path.Current() - transform.position;
			squareDirection = squareDirection.normalized;
			// A waypoint is passed when it is within waypointDistance or lies behind the last
			// frame's motion (negative dot product), which catches overshoots.
			if( Vector3.Dot (squareDirection,moveDirection) < 0 || WaypointDistance(path.Current()) < waypointDistance){
				donePath = !path.Advance();
				if(donePath){
					Arrive ();
				}
			}
		}
		
		
		//movement
		if(!donePath){
			Vector3 destination = path.Current();
			// Flattened to the mourner's height so the move stays horizontal; oldPosition is taken
			// before moving so that the next frame's direction is this frame's step.
			destination.y = transform.position.y;
			Vector3 moveDirection = destination - transform.position;
			oldPosition = transform.position;
			if(!pausing){
				controller.Move (moveDirection.normalized);
			}
		}else{
			transform.LookAt(new Vector3(lookTarget.x,transform.position.y,lookTarget.z));
			controller.Move (Vector3.zero);
		}
	}
	
	public void GoTo(Vector3 destination,Vector3 lookTarget){
		GetNewPath(destination);
		pausing = false;
		dustPuff.particleEmitter.emit = true;
		this.lookTarget = lookTarget;
		oldPosition = transform.position;
	}
	
	public void GoTo(Vector3 destination){
		GoTo(destination,Vector3.zero);
	}
	
	void Arrive(){
		if(!dustPuff){
			return;
		}
		donePath = true;
		if(funeral!=null && funeral.GotToDestination()){
			// The dust puff is detached first so it is not destroyed with the mourner.
			dustPuff.transform.parent = null;
			Destroy(gameObject);
		}
		pausing = true;
		dustPuff.particleEmitter.emit = false;
	}
	
	void GetNewPath(Vector3 goal){
		path = new NPCPath(transform.position, goal, Random.onUnitSphere*.45f, .5f);
		donePath = path.Failed;
	}
	
	float WaypointDistance(Vector3 location){
		location.y = transform.position.y;
		return Vector3.Distance(transform.position, location);
	}
}
