// Stand-in for the Unity engine: AudioSource, AudioClip and AudioListener (nothing is heard; play state follows clip lengths).
using System;

namespace UnityEngine
{
	/// <summary>A sound: a name and a length in seconds (scene builders set both).</summary>
	public class AudioClip : Object
	{
		[SerializeField] private float m_Length;

		public AudioClip()
		{
			name = "";
		}

		public float length {
			get { return m_Length; }
			set { m_Length = value; }
		}
	}

	/// <summary>The listener's global volume and pause switch; they change nothing that can be read elsewhere.</summary>
	public class AudioListener : Behaviour
	{
		private static float m_Volume = 1f;

		public static float volume {
			get { return m_Volume; }
			set { m_Volume = value; }
		}

		public static bool pause { get; set; }

		internal static void ResetState()
		{
			m_Volume = 1f;
			pause = false;
		}
	}

	/// <summary>
	/// Plays clips silently: a clip counts as playing from Play until its length (divided by the
	/// pitch) of game time has passed, or for ever when looping; one-shots count the same way.
	/// </summary>
	public class AudioSource : Behaviour
	{
		[SerializeField] private AudioClip m_Clip;
		[SerializeField] private float m_Volume = 1f;
		[SerializeField] private float m_Pitch = 1f;
		[SerializeField] private bool m_Loop;
		[SerializeField] private bool m_PlayOnAwake = true;

		private bool playing;
		private float startedAt;      // Time.time at which the clip would have been at 0
		private float position;       // the time in the clip while stopped or paused
		private float oneShotsUntil;

		internal override void OnEngineAwake()
		{
			playing = false;
			position = 0f;
			oneShotsUntil = 0f;
			if (m_PlayOnAwake && m_Clip != null)
				Play();
		}

		public AudioClip clip {
			get { return m_Clip; }
			set { m_Clip = value; }
		}

		public float volume {
			get { return m_Volume; }
			set { m_Volume = Mathf.Clamp01(value); }
		}

		public bool loop {
			get { return m_Loop; }
			set { Refresh(); m_Loop = value; }
		}

		private float Speed {
			get { return Math.Abs(m_Pitch); }
		}

		/// <summary>Ends the main clip once it has run out (a looping clip never does).</summary>
		private void Refresh()
		{
			if (!playing || m_Loop)
				return;
			if (m_Clip == null || (Time.time - startedAt) * Speed >= m_Clip.length) {
				playing = false;
				position = 0f;
			}
		}

		private void Restart(float at)
		{
			float s = Speed;
			startedAt = s > 0f ? Time.time - at / s : Time.time;
		}

		public bool isPlaying {
			get {
				Refresh();
				return playing || Time.time < oneShotsUntil;
			}
		}

		/// <summary>Plays the clip from the current position (0 unless set or paused); a playing clip starts over.</summary>
		public void Play()
		{
			Refresh();
			if (m_Clip == null)
				return;
			if (playing) {
				Restart(0f);
				return;
			}
			Restart(position);
			playing = true;
		}

		public void Stop()
		{
			playing = false;
			position = 0f;
			oneShotsUntil = 0f;
		}

		public void PlayOneShot(AudioClip clip)
		{
			PlayOneShot(clip, 1f);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null)
				return;
			float s = Speed;
			float end = s > 0f ? Time.time + clip.length / s : float.PositiveInfinity;
			oneShotsUntil = Math.Max(oneShotsUntil, end);
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			PlayClipAtPoint(clip, position, 1f);
		}

		/// <summary>Plays the clip from a new "One shot audio" object at the position, destroyed when the clip is over.</summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			if (clip == null)
				return;
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Object.Destroy(go, clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
		}
	}
}
