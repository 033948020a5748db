/*
 * Toggles a global pause on the P key by setting Unity's time scale to 0 or back to 1, keeping the
 * state in a static flag.
 */
using UnityEngine;

[AddComponentMenu("Game Controllers/Pause")]
public class Pause : MonoBehaviour 
{
	private static bool paused;
	
	public static bool Paused { 
		get{ return paused;} 
		// Assigning the current value does nothing, since it only toggles on change.
		set { if(value != paused) TogglePaused();} 
	}
	
	static void TogglePaused()
	{
		if(paused)
		{
			paused = false;
			Time.timeScale = 1.0f;
		}
		else
		{
			paused = true;
			Time.timeScale = 0.0f;
		}
	}	
	
	void Update()
	{
		if(Input.GetKeyDown("p"))
			Paused = !Paused;
	}
	
}
