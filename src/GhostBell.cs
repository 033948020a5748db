/*
 * Replays the clip at this position every delay seconds; lastPlay of -100 makes it ring on the
 * first frame.
 */
using UnityEngine;

[AddComponentMenu("Enemies/GhostBell")]
public class GhostBell : MonoBehaviour {
	public AudioClip clip;
	public float delay = 2;
	
	float lastPlay = -100;
	
	protected void Update()
	{
		if(clip && Time.time > lastPlay + delay)
		{
			Audio.PlayClipAtPoint(clip, transform.position);
			
			lastPlay = Time.time;
		}
	}
}
