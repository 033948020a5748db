/*
 * Moves the camera from its starting pose to a target transform while easing its field of view
 * toward a target angle, each over its own duration. Awake captures the starting position,
 * rotation and zoom. FixedUpdate then interpolates from those values using the physics time
 * elapsed, passed through a smoothstep.
 */
using UnityEngine;
using System.Timers;

[RequireComponent(typeof(Camera))]
public class DollyZoom : MonoBehaviour {
    public Transform dollyToThisPoint;
    public float dollyOverSeconds;
	public float zoomToThisAngle;
    public float zoomOverSeconds;

    private Vector3 initialPosition;
    private Quaternion initialRotation;
    private float initialZoom;
    /// <summary>
    /// Seconds accumulated in fixed steps; it is never reset, so the move runs once.
    /// </summary>
    private float elapsed;

    private void Awake() {
        initialPosition = transform.position;
        initialRotation = transform.rotation;
        initialZoom = camera.fieldOfView;
    }

    private void FixedUpdate() {

	
        elapsed += Time.fixedDeltaTime;
        camera.transform.position = Vector3.Lerp(initialPosition, dollyToThisPoint.position, Mathfx.SmoothStep01(elapsed / dollyOverSeconds));
        camera.transform.rotation = Quaternion.Slerp(initialRotation, dollyToThisPoint.rotation, Mathfx.SmoothStep01(elapsed / dollyOverSeconds));
        // Zoom uses its own duration: with zoomOverSeconds 2, at elapsed 1 the fraction passed in
        // is 0.5.
        camera.fieldOfView = Mathf.Lerp(initialZoom, zoomToThisAngle, Mathfx.SmoothStep01(elapsed / zoomOverSeconds));
    }
}
