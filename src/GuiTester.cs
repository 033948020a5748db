/*
 * Draws a test layout inside testBox with a custom skin: a label, a horizontal rule, three buttons
 * whose clicks are ignored, and two toolbars that share one selection index.
 */
using UnityEngine;

public class GuiTester : MonoBehaviour {
	
	public GUISkin myVeryOwnSkin;
	Rect testBox;
	int toolSelection;
	
	void OnGUI() {
		GUI.skin = myVeryOwnSkin;
		GUILayout.BeginArea(testBox, GUI.skin.box);
		
		GUILayout.Label("A wizard has turned you into a whale. Is this Awesome?");
		
		GUILayout.Box("", "HorizontalRule");
	
		GUILayout.Button("Yes");
		GUILayout.Button("No");
		GUILayout.Button("HMS Sinkytowne", GUILayout.Width(77));
		
		// Both toolbars read and write the same toolSelection, but their labels are ordered
		// differently. Index 0 is "No" here and "Choice" in the next one.
		toolSelection = GraveyardGUI.DeselectToolbar( toolSelection, new string[]{"No", "Choice", "Robot", "Car"}, "stoneButton");
		toolSelection = GUILayout.Toolbar( toolSelection, new string[]{"Choice", "No", "Robot", "Car"}, "stoneButton");
		GraveyardGUI.HorizontalRule();
		
		GUILayout.EndArea();
	}
	
	void CustomButtonTest(string text) {
		Rect localPosition;
		localPosition = GUILayoutUtility.GetRect( new GUIContent( text ), "stoneButton" );
		// Input measures y from the bottom of the screen, while GUI rects measure from the top,
		// hence the flip against Screen.height.
		Vector2 localMousePosition = Input.mousePosition - new Vector3( testBox.x, testBox.y, 0 );
		localMousePosition.y = Screen.height - localMousePosition.y;
		
		// The styled label is drawn only while the mouse is over the reserved rect.
		if (localPosition.Contains(localMousePosition)) {
			GUILayout.BeginVertical("stoneButton");
			GUILayout.Label(text);
			GUILayout.EndVertical();
		}
	}
}
