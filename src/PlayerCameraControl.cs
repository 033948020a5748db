using UnityEngine;
using System.Collections;

[AddComponentMenu("Player/Camera")]
public class PlayerCameraControl : MonoBehaviour {
	
	float currentCameraDistance = 10;
	
	// This is a working example on how to modify a camera to create interesting effects
	// Do not just leave this script laying around on your scene
	// Write your own custom control script so you can tweak things more.
	
	public static PlayerCameraControl instance;
	
	public Transform gameCamera; // The camera that this script will affect
	public Transform specialCameraPosition;
	
	// Zoom settings
	[DontLocalize]
	public string zoomAxis = "Mouse ScrollWheel"; // What axis will be read for zooming. Can be left as mouse scroll wheel if you just want to map that only to camera zooming
	public float zoomSpeed = 1.0F; // Multiplier for camera wheel input
	public float minZoom = 4.0F; // Minimum distance of camera to desired position
	public float maxZoom = 20.0F; // Maximum distance of camera to desired position
	public float minSpinZoom = 1.0F; // Maximum spin distance
	
	// The spin settings.
	public float spinLength = 2.0F; // How long it takes for the camera to complete spin
	public float spinSpeedCurve = 2.5F; // The curve of the spinning - used to make the camera spin faster and then slow down gradually.
	public float totalRotation = 540.0F;// 720 = 2 circles
	
	public MotionBlur motionBlur;
	public float blurAmount = 0.7F;
	
	// The distanace to zoom in or out 
	public float clickZoomAmount = 0.1F;
	
	public LayerMask viewThroughAble;
	
	float targetCameraDistance = 10.0F;
	
	
	
	bool spinning;
	bool floating;
	bool wasPathing;
	
	bool doingPan;
	
	Quaternion startRotation;
	Vector3 normalizedOffset;
	float currentRotation;
	
	bool showImage;
	Texture goPointAtOverlay;
	Vector2 overlayOffset;
	
	public float Distance
	{
		get { return currentCameraDistance; }
	}
	
	/// <summary>
	/// Pans to target, holds for holdSeconds once near it, then returns; the 0.05 step and 0.1
	/// threshold are fixed here.
	/// </summary>
	public static void BossGraveCameraPan( Transform target, float holdSeconds, Texture tex, Vector2 offset ) {
		if (TimeManager.Paused) {
			Debug.LogWarning("Doing ShowStructure when game was paused.");
		}
		instance.StartCoroutine( instance.GoPointAt( target, holdSeconds, 0.05f, 0.1f, tex, offset, true) );
	}
	
	public IEnumerator GoPointAt( Transform target, float holdSeconds, float step, float threshold, Texture imageToShow, Vector2 offset, bool indicateLithodes ) {
		if( !target || !imageToShow ) {
			yield break;
		}
		
		goPointAtOverlay = imageToShow;
		overlayOffset = offset;
		doingPan = true;
		
		Vector3 originalPosition = gameCamera.position;
		Quaternion originalRotation = gameCamera.rotation;
		
		float timer = 0;
		
		bool done = false;
		
		// Squared so it can be compared to sqrMagnitude below, e.g. 0.1 becomes 0.01.
		threshold *= threshold;
		
		InterfaceStates.Set( InterfaceState.MENU );
		while( !done ) {
			// Pause is called every frame of the pan so the game stays paused while the camera
			// moves.
			TimeManager.Pause();
			// Moves a fraction step of the remaining distance each frame, so the approach slows
			// down and never overshoots.
			gameCamera.Translate( (target.position - gameCamera.position) * step, Space.World );
			gameCamera.rotation = Quaternion.Slerp(gameCamera.rotation, target.rotation, step);
			if( (target.position - gameCamera.position).sqrMagnitude < threshold )
			{
				showImage = true;
				if(indicateLithodes) Tools.indicateLithodes = true;
				// The hold timer runs only while within the threshold, so holdSeconds counts time
				// spent at the target.
				timer += Time.deltaTime;
			}
			
			if( timer > holdSeconds ) {
				done = true;	
			}
			
			yield return 1;
		}
		
		showImage = false;
		if(indicateLithodes) Tools.indicateLithodes = false;
		
		// The return loop ends within about 0.32 units, after which the exact start pose is
		// restored.
		while( (originalPosition - gameCamera.position).sqrMagnitude > 0.1F )
		{
			gameCamera.Translate( (originalPosition - gameCamera.position) * step, Space.World );
			gameCamera.rotation = Quaternion.Slerp(gameCamera.rotation, originalRotation, step);
			yield return 1;
		}
		
		gameCamera.position = originalPosition;
		gameCamera.rotation = originalRotation;
		// Time resumes and the interface goes back to normal only after the camera is back in
		// place.
		TimeManager.UnPause();
		InterfaceStates.Set( InterfaceState.NORMAL );
		doingPan = false;
	}
	
	void Awake() {
		instance = this;
		
		// Without a camera the offset and start rotation stay at their defaults.
		if(!gameCamera)
			return;
		
		Vector3 offset = gameCamera.position - transform.position;
		startRotation = gameCamera.rotation;
		
		targetCameraDistance = offset.magnitude;
		normalizedOffset = offset.normalized;
	}
	
	void LateUpdate() {
		if(!gameCamera || !specialCameraPosition) return;
		
		// The pan coroutine owns the camera while it runs.
		if(doingPan) return;
		
		if(Player.tools.CurrentTool.ShortName == "Path") {
			// Entering the Path tool starts a smooth float to the special position before snapping
			// to it.
			if(!wasPathing) {
				floating = true;
			}
			
			if (floating) {
				gameCamera.position += (specialCameraPosition.position - gameCamera.position) * Time.deltaTime * 10;
				gameCamera.rotation = Quaternion.Slerp(gameCamera.rotation, specialCameraPosition.localRotation, Time.deltaTime * 10);
				
				if(Vector3.Distance(gameCamera.position, specialCameraPosition.position) < 0.08f) {
					floating = false;
				}
			} else {
				gameCamera.position = specialCameraPosition.position;
				gameCamera.rotation = specialCameraPosition.localRotation;
			}
			
			wasPathing = true;
		} else {
			// Leaving the Path tool floats back to the normal position.
			if(wasPathing) {
				floating = true;
			}
			
			if( !spinning ) {
				// Scroll input scales the distance, e.g. 0.1 with speed 1 gives 0.9 times closer.
				targetCameraDistance *= 1.0F - (Input.GetAxis(zoomAxis) * zoomSpeed);
				
				targetCameraDistance = Mathf.Clamp(targetCameraDistance, minZoom, maxZoom);
				// Eases 30 percent of the way per frame toward the target.
				currentCameraDistance = Mathf.Lerp (currentCameraDistance, targetCameraDistance, 0.3f);
			}
			
			
			Vector3 desiredPosition = transform.position + normalizedOffset * currentCameraDistance;
			
			if (floating) {
				gameCamera.position += (desiredPosition - gameCamera.position) * Time.deltaTime * 10;
				gameCamera.rotation = Quaternion.Slerp(gameCamera.rotation, startRotation, Time.deltaTime * 10);
				
				if(Vector3.Distance(gameCamera.position, desiredPosition) < 0.08f) {
					floating = false;
				}
			} else {
				gameCamera.position = desiredPosition;
			}
			
			wasPathing = false;
		}		
		
		// The spin roll is applied only once any float has finished.
		if( !floating ) {
			Vector3 localRot = gameCamera.localEulerAngles;
			localRot.z = currentRotation;
			gameCamera.localEulerAngles = localRot;
		}
	}
	
	// Easy access from the inspector
	[ContextMenu("Spin")]
	public void SpinDriver() {
		StartCoroutine( DeathSpin() );
	}
	
	// Little example spin
	public IEnumerator DeathSpin() {
		spinning = true;
		
		if(motionBlur)
			motionBlur.blurAmount = blurAmount;
		
		float startTime = Time.time;
		float startZoom = currentCameraDistance;
		
		while(startTime + spinLength > Time.time) {
			// Calculate the speed at which the spin will happen
			float rotationSpeed = (Time.time - startTime) / spinLength;
			
			// Modify the rotation speed by applying a pow function (the higher the power, the faster the speed up)
			rotationSpeed = Mathf.Pow(rotationSpeed, spinSpeedCurve);
			
			// apply the rotation
			currentRotation = rotationSpeed * totalRotation;
			
			// The camera closes in on minSpinZoom in step with the spin.
			currentCameraDistance = Mathf.Lerp(startZoom, minSpinZoom, rotationSpeed);
			
			yield return 0;
		}
		
		// Cleanup
		if(motionBlur)
			motionBlur.blurAmount = 0.9f;
	}
	
	[ContextMenu("Reset Camera")]
	public void ResetCamera() {
		if(motionBlur)
			motionBlur.blurAmount = 0;
		
		currentRotation = 0;
		spinning = false;
		currentCameraDistance = targetCameraDistance;
	}
	
	public void StepZoom( bool zoomIn ) {
		if( !spinning )
			targetCameraDistance *= 1.0F - ( (zoomIn) ? clickZoomAmount : -clickZoomAmount) * zoomSpeed;
	}
	
	void OnGUI()
	{
		if( showImage && goPointAtOverlay )
		{
			// Centres the overlay on screen, shifted by overlayOffset.
			Rect rect = new Rect( (Screen.width-goPointAtOverlay.width)/2 + overlayOffset.x,
								(Screen.height-goPointAtOverlay.height)/2 + overlayOffset.y,
								goPointAtOverlay.width,
								goPointAtOverlay.height );
			GUI.Label( rect, goPointAtOverlay ); 
		}
	}
}
