/*
 * Deactivates this object when the main camera is beyond the culling range and reactivates it
 * within range. It compares squared distances, so no square root is taken.
 */
using UnityEngine;

[AddComponentMenu("Camera/Distance GameObject Culler")]
public class DistanceGameObjectCuller : MonoBehaviour {
	public float cullingRange = 150.0f;
	public bool recursive;
	private float sqrCullingRange;
	
	void Start() {
		// This is squared only once, so later edits to cullingRange have no effect.
		sqrCullingRange = cullingRange * cullingRange;
	}
	
	public void LateUpdate() {
		if (!Camera.main)
			return;
					
		float dist = (Camera.main.transform.position - transform.position).sqrMagnitude;
		// With the default range of 150, the limit is 22500. A camera 200 units away gives 40000,
		// so the object is deactivated.
		if (dist > sqrCullingRange) {
			if(recursive)
				gameObject.SetActiveRecursively(false);
			else
				gameObject.active = false;
		} else {
			if(recursive)
				gameObject.SetActiveRecursively(true);
			else
				gameObject.active = true;
		}
	}
	
	void OnEnable() {
		InactiveUpdate.LateRemove(this);
	}
	
	void OnDisable() {
		// The engine stops calling LateUpdate once the object is inactive, so the component is
		// handed to InactiveUpdate while disabled and taken back on enable.
		InactiveUpdate.LateAdd(this);
	}
	
	// Show visualization when selected
	void OnDrawGizmosSelected () {
		Draw.circle(transform.position, cullingRange, Color.red);
	}
}
