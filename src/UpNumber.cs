/*
 * Shows a short text that fades in, holds, fades out and climbs from a fixed world point, then
 * destroys itself. Create clones the prefab given to InitializeStatics and does nothing until one
 * is set.
 */
using UnityEngine;

[RequireComponent(typeof(GUIText))]
[AddComponentMenu("Scripts/UpNumber")]
public class UpNumber : MonoBehaviour {
	public static UpNumber prefab;
	
	
	public float fadeInTime = 0.1f;
	public float constantTime = 0.6f;
	public float fadeOutTime = 0.2f;
	public Color color;
	float elapsed;
	public Vector3 worldPos;
	
	public static void InitializeStatics(UpNumber prefab) {
		UpNumber.prefab = prefab;
	}
	
	void Update() {
		elapsed += Time.deltaTime;
		Color newColor = Color.white;
		// With the defaults (0.1, 0.6, 0.2) the text is fully coloured from 0.1 to 0.7 seconds,
		// half faded at 0.8, and destroyed after 0.9.
		if(elapsed < fadeInTime) {
			Color startColor = new Color(color.r, color.g, color.b, 0);
			newColor = Color.Lerp(startColor, color, elapsed/fadeInTime);
		} else if(elapsed < fadeInTime + constantTime) {
			newColor = color;
		} else if(elapsed < fadeInTime + constantTime + fadeOutTime) {
			Color endColor = new Color(color.r, color.g, color.b, 0);
			newColor = Color.Lerp(color, endColor, (elapsed-(constantTime+fadeInTime))/fadeOutTime);
		} else {
			Destroy(gameObject);
		}
		GUIText label = (GUIText)GetComponent(typeof(GUIText));
		label.material.color = newColor;
		// Converted to viewport space each frame so the text follows the camera, starting 0.1
		// above the point and rising a further 0.1 per second.
		transform.position = Camera.main.WorldToViewportPoint(worldPos) + 0.1f*Vector3.up + elapsed*0.1f*Vector3.up;
	}
	
	public static void Create(string text, Color color, Vector3 position) {
		if(prefab == null) {
			return;
		}
		UpNumber n = Instantiate(prefab, Vector3.zero, Quaternion.identity) as UpNumber;
		n.color = color;
		n.worldPos = position;
		GUIText gt = (GUIText)n.GetComponent(typeof(GUIText));
		gt.text = text;
	}
}
