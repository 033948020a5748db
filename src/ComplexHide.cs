/*
 * Hides a set of renderers and later restores each one's own enabled state. Hide records the
 * states into a parallel array, and Show reads them back.
 */
using UnityEngine;

[AddComponentMenu("Camera/Complex Hide")]
public class ComplexHide : MonoBehaviour {
	public Renderer[] renderers;
	private bool[] renderersEnabled;
	private bool hidden;
	
	void Awake() {
		// The array is sized once here, so renderers must not grow after Awake, or Hide and Show
		// index past the saved states.
		renderersEnabled = new bool[renderers.Length];
	}
	
	public void Hide() {
		// This guard stops a second Hide from overwriting the saved states with all-false values.
		if(!hidden) {
			hidden = true;
			for(int i = 0; i < renderers.Length; i++) {
				// Null or destroyed entries are skipped, and their saved slots stay untouched.
				if(!renderers[i])
					continue;
				renderersEnabled[i] = renderers[i].enabled;
				renderers[i].enabled = false;
			}
		}
	}
	
	public void Show() {
		if(hidden) {
			hidden = false;
			for(int i = 0; i < renderers.Length; i++) {
				if(!renderers[i])
					continue;
				renderers[i].enabled = renderersEnabled[i];
			}			
		}
	}

	[ContextMenu("Get All Renderers in Children")]
	private void GetRenderers() {
		Component[] components = this.GetComponentsInChildren( typeof(Renderer), true );
		this.renderers = System.Array.ConvertAll( components, c => (Renderer)c );
	}
}
