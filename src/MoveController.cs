/*
 * Drives a CharacterController each frame from a desired direction. Velocity eases toward input
 * times speed, limited by acceleration per second; gravity is added, and the body faces its
 * velocity. It also keeps a facing snapped to one of four axes. Once movement nearly stops, the
 * body turns back toward that facing at turnRate, and Stopped then reports that the turn is done.
 */
using UnityEngine;

[AddComponentMenu("Movement/MoveController")]
public class MoveController : MonoBehaviour {
	/// Units in meters/sec, affects Move function
	public float speed = 5f;
	/// Degrees a second
	public float turnRate = 180f;
	/// Maximum
	public float acceleration = 10f;

	public CharacterController controller;
	
	private Vector3 direction = -Vector3.forward;
	private float lastMoved = 0f;
	private Vector3 velocity = Vector3.zero;
	private bool stopped;
	
	public float IdleTime {
		get {
			return Time.time - lastMoved;
		}
	}
	public float CurrentSpeed {
		get {
			return velocity.magnitude;
		}
	}
	public Vector3 Direction {
		get { return direction; }
	}
	public Quaternion DirectionRotation {
		get { return Quaternion.LookRotation(direction); }
	}
	public bool Stopped {
		get { return stopped; }
	}


	/// Move in the input direction at speed. Rotates in direction of velocity.
	public void Move(Vector3 input) {
		Move(input, float.PositiveInfinity);
	}
	
	/// Moves in the input direction at speed, but never more than maxDistance
	public void Move(Vector3 input, float maxDistance) {
		if (!controller)
			return;

		// Velocity approaches the target by at most acceleration times deltaTime; from rest with
		// acceleration 10 and a 0.02 s frame, speed grows by 0.2 per frame.
		Vector3 velocityChange = input.normalized * speed - velocity;
		float maxDelta = Time.deltaTime * acceleration;
		if (velocityChange.magnitude > maxDelta) {
			velocityChange *= maxDelta / velocityChange.magnitude;
		}
		velocity += velocityChange;
		Vector3 movement = velocity * Time.deltaTime;
		// Clamped so a caller passing the remaining distance never overshoots its waypoint;
		// gravity is added afterwards so it is not clipped.
		if(movement.magnitude > maxDistance) {
			movement = movement.normalized * maxDistance;
		}
		movement += Vector3.down * 9.8f * Time.deltaTime;
		controller.Move(movement);
		
		transform.LookAt(transform.position + velocity);
		stopped = false;
		
		// Compares squared speed with 0.1 times speed, so with speed 5 the body counts as moving
		// above about 0.71 m/s.
		if(velocity.sqrMagnitude > 0.1f*speed) {
			lastMoved = Time.time;
			Vector3 nv = velocity.normalized;
			float forward = Vector3.Dot(Vector3.forward, nv);
			float side = Vector3.Dot(Vector3.right, nv);
			// Side wins whenever it exceeds 0.8 of forward, so an exact diagonal with equal parts
			// snaps to right or left.
			if(Mathf.Abs(side) > 0.8f*Mathf.Abs(forward)) {
				direction = Vector3.right * ((side > 0)?1:-1);
			} else {
				direction = Vector3.forward * ((forward > 0)?1:-1);
			}
		} else if(Vector3.Angle(transform.forward, direction) > float.Epsilon) {
			float angle = Vector3.Angle(transform.forward, direction);
			float maxR = Time.deltaTime * turnRate;
			Quaternion r = Quaternion.LookRotation(direction);
			if(angle < maxR) {
				transform.rotation = r;
			} else {
				transform.rotation = Quaternion.Lerp(transform.rotation, r, maxR/angle);
			}
		} else {
			stopped = true;
		}
	}

	/// Set the new direction, instantly
	public void SetDirection(Vector3 newDirection) {
		newDirection.y = 0f;
		float forward = Vector3.Dot(Vector3.forward, newDirection);
		float side = Vector3.Dot(Vector3.right, newDirection);
		if(Mathf.Abs(side) > 0.8f*Mathf.Abs(forward)) {
			direction = Vector3.right * ((side > 0)?1:-1);
		} else {
			direction = Vector3.forward * ((forward > 0)?1:-1);
		}
		
		velocity = Vector3.zero;
	}

	void OnDrawGizmos() {
		Debug.DrawLine(transform.position, transform.position + direction, Color.red);
	}
}
