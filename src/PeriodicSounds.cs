using UnityEngine;
using System.Collections;

// A simple class that plays back a random audio clip after a random amount of time
// This creates the feeling of the scary undead being out and about, without giving away their exact location ;-)

[RequireComponent(typeof(AudioSource))]
[AddComponentMenu("Audio/Periodic Sounds")]
public class PeriodicSounds : MonoBehaviour {
	public AudioClip[] sounds;
	
	public float minTime = 0.0f;
	public float maxTime = 0.0f;
	
	protected IEnumerator Start()
	{		
		if(sounds == null || sounds.Length == 0)
		{
			yield break;
		}
		
		while(true)
		{
			// A null or empty array has already ended the coroutine above.
			AudioClip clip = sounds[Randomx.Index(sounds)];
			
			if(audio && clip)
				audio.PlayOneShot(clip);
			
			// The wait comes after each sound, so the first clip plays immediately on start.
			yield return new WaitForSeconds(Random.Range(minTime, maxTime));
		}
	}
}
