using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A trigger in front of a driving car: the car waits while the player or another car is inside
/// it. The car switches this off while parked.
/// </summary>
[AddComponentMenu("Scripts/Pause Car Move")]
public class PauseCarMove : MonoBehaviour {
	private CarController car;
	private List<Collider> blockers = new List<Collider>();
	private bool pausing;

	protected void Awake() {
		Transform t = transform.parent;
		while (!car && t) {
			car = (CarController)t.GetComponent(typeof(CarController));
			t = t.parent;
		}
	}

	protected void OnTriggerEnter(Collider other) {
		if (Blocks(other) && !blockers.Contains(other)) {
			blockers.Add(other);
		}
		UpdatePause();
	}

	protected void OnTriggerExit(Collider other) {
		blockers.Remove(other);
		UpdatePause();
	}

	protected void Update() {
		// A blocker that was destroyed never reports leaving.
		blockers.RemoveAll(delegate(Collider c) { return !c; });
		UpdatePause();
	}

	protected void OnDisable() {
		blockers.Clear();
		UpdatePause();
	}

	bool Blocks(Collider other) {
		if (other.GetComponent(typeof(PauseCarMove))) {
			return false;
		}
		if (Player.gameObject && other.gameObject == Player.gameObject) {
			return true;
		}
		Transform t = other.transform;
		while (t) {
			CarController otherCar = (CarController)t.GetComponent(typeof(CarController));
			if (otherCar) {
				return otherCar != car;
			}
			t = t.parent;
		}
		return false;
	}

	/// <summary>
	/// Lets go only of a stop this trigger made; note that it clears the car's obstructed flag,
	/// whoever else had set it meanwhile.
	/// </summary>
	void UpdatePause() {
		if (!car) {
			return;
		}
		if (blockers.Count > 0 && !pausing) {
			pausing = true;
			car.SetObstructed(true);
		} else if (blockers.Count == 0 && pausing) {
			pausing = false;
			car.SetObstructed(false);
		}
	}
}
