/*
 * Plays a clip through the attached AudioSource and shows timed subtitle lines centred at the
 * bottom of the screen, fading each out before the next fades in. Play runs a coroutine that
 * schedules the lines and a timer that clears playing once the clip's length has passed. OnGUI
 * draws subtitleText every frame at textAlpha.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class SubbedAudioManager : MonoBehaviour
{
	public float	fadeOutOverSeconds	= 0.5f;
	public float	fadeInOverSeconds	= 0.5f;
	public int		width				= 800;
	public int		height				= 200;

	public GUIStyle		subtitleStyle;

	private AudioSource	source;
	static  SubbedAudioManager instance;
	
	private float		textAlpha = 0;
	private string		subtitleText;
	
	
	private void Awake()
	{
		// The first instance to wake stays the one the static calls use; later ones only log an
		// error.
		if (!instance)
			instance = this;
		else
			Debug.LogError("Duplicate SubbedAudioManager.",instance);

		source = GetComponent( typeof(AudioSource) ) as AudioSource;
	}

	private void Start()
	{
	}	
	
	public static void	Play( SubbedAudioClip sac )
	{
		instance.StartCoroutine (instance.InternalPlay (sac));
	}
	
	IEnumerator InternalPlay( SubbedAudioClip sac )
	{
		// Clips with no subtitles or no audio play nothing.
		if (sac.subtitles.Length == 0)
			yield break;
		if (!sac.audioClip)
			yield break;
		
		playing = true;
		
		source.PlayOneShot( sac.audioClip );
		SubbedAudioManager.instance.StartCoroutine( FinishClipAfterSeconds( sac.audioClip.length ) );
		
		for( int i = 0; i < sac.subtitles.Length; ++i )
		{
			// timeToPlay counts from the clip's start, so lines at 1.0 and 3.5 seconds wait 1.0,
			// then 2.5.
			float secondsTillNextSub = (i != 0) ? sac.subtitles[i].timeToPlay - sac.subtitles[i-1].timeToPlay : sac.subtitles[0].timeToPlay;
		 	yield return new WaitForSeconds( secondsTillNextSub );
		 	
			SubbedAudioManager.instance.StartCoroutine( ShowText( sac.subtitles[i].textToShow ) );
		}
		
		// The last line stays up until the clip ends; PrematureStop ends this loop with the sound.
		while(playing)
			yield return 1;
		
		// An empty string fades the last line out and fades nothing in.
		StartCoroutine( ShowText ("") );
	}
	
	IEnumerator ShowText(string text)
	{
		// The current line fades out before the text changes. Min stops alpha going below zero.
		// With 0.5 s and 0.02 s frames, that is 0.04 per frame over 25 frames.
		while(textAlpha>0)
		{
			textAlpha -= Mathf.Min( Time.deltaTime / fadeOutOverSeconds, textAlpha );
			yield return 1;
		}
		
		subtitleText = text;
		
		if(text=="")
			yield break;
			
		
		while(textAlpha < 1)
		{
			textAlpha += Mathf.Min( Time.deltaTime / fadeInOverSeconds, 1.0f - textAlpha );
			yield return 1;
		}
	}
	
	IEnumerator FinishClipAfterSeconds( float sec )
	{
		yield return new WaitForSeconds( sec );
		playing = false;
	}
	
	bool	playing = false;
	
	public static void	PrematureStop()
	{
		// This also halts any fade midway; zero alpha hides the text at once.
		instance.StopAllCoroutines();
		instance.source.Stop();
		instance.playing = false;
		instance.textAlpha = 0.0f;
	}
	
	void	OnGUI()
	{
		GUI.depth = -9999;
		
		GUI.color = new Color(1,1,1,textAlpha);
		
		// An 800-wide area on a 1280-wide screen starts at x 240, and FlexibleSpace pushes the
		// label to its bottom.
		Rect r = new Rect((Screen.width - width)/2,Screen.height-height,width,height);
		
		GUILayout.BeginArea(r, GUIStyle.none);
		GUILayout.FlexibleSpace();
		GUILayout.Label( Localization.Translate( subtitleText ), subtitleStyle );
		GUILayout.EndArea();
	}
}
