/*
 * Shows the average of the last sampleSize frame rates in a box.
 */
using UnityEngine;

[AddComponentMenu("Tests/FPS Display")]
public class FPSDisplay : MonoBehaviour {
	public int sampleSize;
	public Rect displayRect;
	
	private float[] sample;
	private int sampleIndex;
	
	private void Start() {
		sample = new float[sampleSize];
	}
	
	private void Update() {
		// Ring buffer: with sampleSize 30, frame 31 overwrites slot 0, so sampleSize must be above
		// zero.
		sample[sampleIndex++ % sampleSize] = 1 / Time.deltaTime;
	}
	
	private void OnGUI() {
		float average = 0;
		foreach (int fps in sample) {
			average += fps;
		}
		average /= sampleSize;
		
		GUI.Box(displayRect, "FPS: " + average.ToString("f2"));
	}
}
