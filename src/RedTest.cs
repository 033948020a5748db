/*
 * While the grid is in edit mode, tints this object red on hover and white when the pointer
 * leaves.
 */
using UnityEngine;

[AddComponentMenu("Tests/Red Test")]
[RequireComponent(typeof(Renderer))]
public class RedTest : MonoBehaviour {
	private void OnMouseEnter() {
		if (Grid.inEditMode) {
			renderer.material.color = Color.red;
		}
	}
	
	private void OnMouseExit() {
		if (Grid.inEditMode) {
			renderer.material.color = Color.white;
		}
	}
}
