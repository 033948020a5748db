/*
 * Each frame reads the raw Horizontal and Vertical axes into an XZ input, zeroed when the
 * interface disallows movement, and passes it to the MoveController.
 */
using UnityEngine;

[AddComponentMenu("Movement/Move Controller Input")]
public class MoveControllerInput : MonoBehaviour {
	public MoveController controller;
	public int tutorialIndex = 0;
	private bool tutorialShown = false;
	
	void Update() {
        if (!controller)
            return;

		Vector3 input = Vector3.zero;
		if(InterfaceStates.AllowedAction(InterfaceAction.MOVEMENT)) {
			input = Vector3.right*Input.GetAxisRaw("Horizontal")
			      + Vector3.forward*Input.GetAxisRaw("Vertical");
		}

		controller.Move(input);

	}
}
