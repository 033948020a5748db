/*
 * Chooses each frame between the full renderer, an optional low-poly mesh, or neither, based on
 * the squared distance to the main camera. Beyond cullingRange both are hidden, beyond
 * lowPolyRange only the low-poly mesh shows, and closer in only the full mesh shows.
 */
using UnityEngine;

[AddComponentMenu("Camera/Distance Mesh Culler")]
public class DistanceMeshCuller : MonoBehaviour {
	public float cullingRange = 150.0f;
	public float lowPolyRange = 100.0f;
	public MeshRenderer optionalLowPolyMesh;
	private float sqrCullingRange;
	private float sqrLowPolyRange;
	
	void Start() {
		sqrCullingRange = cullingRange * cullingRange;
		// Both ranges are squared only once, so later inspector edits are ignored.
		sqrLowPolyRange = lowPolyRange * lowPolyRange;
	}
	
	void LateUpdate () {
		float dist = (Camera.main.transform.position - transform.position).sqrMagnitude;
		if (dist > sqrCullingRange) {
			renderer.enabled = false;
			if(optionalLowPolyMesh) optionalLowPolyMesh.enabled = false;
		} else if(optionalLowPolyMesh) {
			// With the defaults, the limits are 22500 and 10000. At 120 units the distance gives
			// 14400, so the low-poly mesh is shown.
			if (dist > sqrLowPolyRange) {
				optionalLowPolyMesh.enabled = true;
				renderer.enabled = false;
			} else {
				optionalLowPolyMesh.enabled = false;
				renderer.enabled = true;
			}
		} else {
			// Without a low-poly mesh, lowPolyRange plays no part.
			renderer.enabled = true;
		}
	}
	
	// Show visualization when selected
	void OnDrawGizmosSelected () {
		Draw.circle(transform.position, cullingRange, Color.red);
		if(optionalLowPolyMesh)
			Draw.circle(transform.position, lowPolyRange, Color.yellow);
	}
}
