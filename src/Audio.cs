using UnityEngine;

public class Audio {
	/// Play a clip at a point in worldspace.
	/// This will create a temporary GameObject that plays the clip and automatically deletes itself after the clip finished playing.
	public static AudioSource PlayClipAtPoint (AudioClip clip, Vector3 position, float volume)
	{
		var go = new GameObject ("One shot audio");
		go.transform.position = position;
		var source = go.AddComponent (typeof(AudioSource)) as AudioSource;
		source.clip = clip;
		source.volume = volume;
		source.Play ();
		// Destroy is scheduled for clip.length seconds, so the object lives only as long as one
		// play of the clip.
		Object.Destroy (go, clip.length);
		return source;
	}

	/// <summary>
	/// Same as above at full volume.
	/// </summary>
	public static AudioSource PlayClipAtPoint (AudioClip clip, Vector3 position)
	{
		return PlayClipAtPoint(clip, position, 1.0f);
	}
}
