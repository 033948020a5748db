/*
 * Drives a title-screen particle effect. Hovering sets the emitter's rate. After the unskippable
 * time, the first left click stops that emitter, bursts each click emitter, switches the menu to
 * profile entry or profile choice, and deactivates this object.
 */
using UnityEngine;

[AddComponentMenu("Interface/EmitParticlesMouseOver")]
public class EmitParticlesMouseOver : MonoBehaviour {

	public ParticleEmitter emitter;
	
	public float mouseOverEmission;
	public float mouseOffEmission;
	
	public TitleMenu menu;
	public ParticleEmitter[] clickEmitters = new ParticleEmitter[2];
	
	public float unskippableTime = 13.0f;

	protected void Awake() {
		// Starts at the hover rate, as if the mouse were already over it.
		OnMouseEnter();
	}

	protected void OnMouseEnter () {
		if (emitter) {
			var emission = mouseOverEmission;
			emitter.maxEmission = emission;
			emitter.minEmission = emission;
		}
	}

	protected void OnMouseExit () {
		if (emitter) {
			var emission = mouseOffEmission;
			emitter.maxEmission = emission;
			emitter.minEmission = emission;
		}
	}

	protected void Update () {

		// Time.time counts from game start, so clicks in the first 13 seconds (by default) are
		// ignored.
		if (Time.time < unskippableTime)
			return;
	

		if (Input.GetMouseButtonDown(0)) {
			if (emitter)
				emitter.emit = false;
			foreach (var clickEmitter in clickEmitters) {
				if (clickEmitter)
					clickEmitter.Emit();
			}
			if (menu) {
				if (Profile.NoneExist())
					menu.SwitchToMode(MenuMode.EnterProfileName);
				else {
					menu.SwitchToMode(MenuMode.ChooseProfile);
				}
			}
			// Deactivating stops further Update calls, so the click is handled once.
			this.gameObject.active = false;

		}
	}

}
