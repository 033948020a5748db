/*
 * One visual form of the player; SetEnabled shows or hides it through its ComplexHide and toggles
 * its particle emitter, doing nothing without a ComplexHide.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Representation")]
public class Representation : MonoBehaviour {
	public CharacterAnimation charAnim;
	public Transform holdingParent;
	public ComplexHide complexHide;
	public ParticleEmitter emitter;
	
	public void SetEnabled(bool enabled) {
		if(!complexHide) {
			return;
		}
		
		if(enabled) {
			complexHide.Show();
			if (emitter) {
				emitter.emit = true;
			}
		} else {
			complexHide.Hide();
			if (emitter) {
				emitter.emit = false;
			}
		}
	}
}
