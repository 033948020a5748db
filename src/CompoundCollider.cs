/*
 * Merges mouse hover over several child colliders into one. Each ChildCollider forwards to its
 * CompoundCollider, which counts the overlaps and messages its own object only on the first enter
 * and the last exit.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
[AddComponentMenu("Scripts/Child Collider")]
public class ChildCollider : MonoBehaviour {
	public CompoundCollider parentCollider;

	void OnMouseEnter() {
		if (parentCollider) {
			parentCollider.CompoundOnMouseEnter();
		}
	}

	void OnMouseExit() {
		if (parentCollider) {
			parentCollider.CompoundOnMouseExit();
		}
	}
}

[AddComponentMenu("Scripts/Compound Collider")]
public class CompoundCollider : MonoBehaviour {
	private int count;

	public void CompoundOnMouseEnter() {
		if (count++ == 0) {
			SendMessage("OnMouseEnter");
		}
	}
	
	public void CompoundOnMouseExit() {
		if (--count == 0) {
			SendMessage("OnMouseExit");
		}
	}

	void OnDisable() {
		count = 0;
	}
}
