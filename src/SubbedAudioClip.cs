using UnityEngine;

/// <summary>
/// A clip with its subtitles; SubbedAudioManager plays it.
/// </summary>
[System.Serializable]
public class SubbedAudioClip
{
	public AudioClip audioClip;
	public Subtitle[] subtitles;

	/// <summary>
	/// A localization key shown timeToPlay seconds after the clip starts; subtitles go in
	/// ascending order of time.
	/// </summary>
	[System.Serializable]
	public class Subtitle
	{
		public float timeToPlay;
		public string textToShow;
	}
}
