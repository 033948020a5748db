/*
 * Each frame, turns this object so its forward points against the main camera's forward and its up
 * matches the camera's up.
 */
using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour {
	void Update() {
		if(!Camera.main) {
			return;
		}
		
		transform.LookAt( transform.position + Camera.main.transform.rotation * -Vector3.forward, Camera.main.transform.rotation * Vector3.up);
	}
}
