/*
 * Test component that turns its renderer yellow while pressed and red on release.
 */
using UnityEngine;

[AddComponentMenu("Tests/ClickTest")]
public class ClickTest : MonoBehaviour {
	protected void OnMouseDown() {
		renderer.material.color = Color.yellow;
	}
	
	protected void OnMouseUp() {
		renderer.material.color = Color.red;
	}
}
