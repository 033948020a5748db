/*
 * Sets the listener volume to zero or full, but only on frames after the mute flag changes.
 */
using UnityEngine;

[AddComponentMenu ("Audio/Mute")]
public class AudioSettings : MonoBehaviour {

	public static bool musicEnabled = true;
	
	public bool mute = false;
	private bool previousToggle;
	
	void Update ()
	{
		if (mute != previousToggle)
		{
			AudioListener.volume = mute ? 0.0f : 1.0f;
		}
		
		previousToggle = mute;
	}
}
