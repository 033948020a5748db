/*
 * Test overlay that shows elapsed game time, to two decimals, in a box near the left edge.
 */
using UnityEngine;

[AddComponentMenu("Tests/DisplayTime")]
public class DisplayTime : MonoBehaviour {
	protected void OnGUI() {
		Rect screenRect = new Rect(10, 200, 100, 30);
		GUI.Label(screenRect, "Time: " + Time.time.ToString("f2"), GUI.skin.box);
	}
}
