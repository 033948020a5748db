// Stand-in for the Unity engine: legacy Animation, AnimationState, AnimationClip and WrapMode (times advance, nothing moves).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	/// <summary>An animation clip: a name and a length in seconds (scene builders set both).</summary>
	public class AnimationClip : Object
	{
		[SerializeField] private float m_Length;
		[SerializeField] private WrapMode m_WrapMode = WrapMode.Default;

		public AnimationClip()
		{
			name = "";
		}

		public float length {
			get { return m_Length; }
			set { m_Length = value; }
		}

		public WrapMode wrapMode {
			get { return m_WrapMode; }
			set { m_WrapMode = value; }
		}
	}

	/// <summary>
	/// The playing state of one clip in an Animation. Its time advances by speed times game time
	/// while enabled; a Once clip stops and rewinds when it runs off either end, Loop, PingPong
	/// and ClampForever keep running. Times are brought up to date whenever the state is used.
	/// </summary>
	public class AnimationState
	{
		private readonly Animation owner;
		private readonly AnimationClip m_Clip;
		private readonly string m_Name;
		private bool m_Enabled;
		private float m_Time;
		private float m_Speed = 1f;
		private float m_Weight;
		private WrapMode m_WrapMode = WrapMode.Default;
		private float lastSync;

		// A fade moves the weight toward fadeTarget at fadeRate per second from fadeFrom at fadeStart.
		private bool fading;
		private float fadeStart, fadeFrom, fadeTarget, fadeRate;
		private bool stopAfterFade;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			this.owner = owner;
			m_Clip = clip;
			m_Name = name;
			lastSync = Time.time;
		}

		internal bool BelongsTo(Animation animation)
		{
			return ReferenceEquals(owner, animation);
		}

		public string name {
			get { return m_Name; }
		}

		public float length {
			get { return m_Clip != null ? m_Clip.length : 0f; }
		}

		public bool enabled {
			get { Sync(); return m_Enabled; }
			set {
				Sync();
				m_Enabled = value;
				if (!value)
					fading = false;
			}
		}

		public float time {
			get { Sync(); return m_Time; }
			set { Sync(); m_Time = value; }
		}

		public float normalizedTime {
			get {
				float l = length;
				return l > 0f ? time / l : 0f;
			}
			set { time = value * length; }
		}

		public float speed {
			get { Sync(); return m_Speed; }
			set { Sync(); m_Speed = value; }
		}

		public float weight {
			get {
				Sync();
				return fading ? FadeWeight(Time.time) : m_Weight;
			}
			set {
				Sync();
				m_Weight = value;
				fading = false;
			}
		}

		public WrapMode wrapMode {
			get { return m_WrapMode; }
			set { Sync(); m_WrapMode = value; }
		}

		private WrapMode EffectiveWrapMode {
			get {
				if (m_WrapMode != WrapMode.Default)
					return m_WrapMode;
				if (owner != null && owner.wrapMode != WrapMode.Default)
					return owner.wrapMode;
				if (m_Clip != null && m_Clip.wrapMode != WrapMode.Default)
					return m_Clip.wrapMode;
				return WrapMode.Once;
			}
		}

		private float FadeWeight(float now)
		{
			float step = fadeRate * Math.Max(0f, now - fadeStart);
			if (fadeTarget > fadeFrom)
				return Math.Min(fadeTarget, fadeFrom + step);
			return Math.Max(fadeTarget, fadeFrom - step);
		}

		private float FadeEnd {
			get { return fadeRate > 0f ? fadeStart + Math.Abs(fadeTarget - fadeFrom) / fadeRate : fadeStart; }
		}

		/// <summary>Advances the state from the last time it was looked at to now.</summary>
		internal void Sync()
		{
			float now = Time.time;
			float from = lastSync;
			if (now <= from)
				return;
			lastSync = now;
			if (!m_Enabled)
				return;
			float until = now;
			bool fadeDone = fading && FadeEnd <= now;
			if (fadeDone && stopAfterFade)
				until = Math.Max(from, FadeEnd);
			m_Time += m_Speed * (until - from);
			WrapMode mode = EffectiveWrapMode;
			if (mode == WrapMode.Once && ((m_Speed > 0f && m_Time >= length) || (m_Speed < 0f && m_Time <= 0f))) {
				Rewind(false);
				return;
			}
			if (fadeDone) {
				m_Weight = fadeTarget;
				fading = false;
				if (stopAfterFade)
					Rewind(false);
			}
		}

		/// <summary>Stops at time 0 (what Stop does, and where a Once clip ends).</summary>
		internal void Rewind(bool sync)
		{
			if (sync)
				Sync();
			m_Enabled = false;
			m_Time = 0f;
			fading = false;
		}

		internal void StartPlaying()
		{
			Sync();
			m_Enabled = true;
			m_Weight = 1f;
			fading = false;
		}

		/// <summary>Moves the weight to target over fadeLength seconds (for the full 0..1 range), optionally stopping at 0.</summary>
		internal void FadeTo(float target, float fadeLength, bool stopAtEnd)
		{
			Sync();
			float current = fading ? FadeWeight(Time.time) : m_Weight;
			if (!m_Enabled) {
				if (target <= 0f)
					return;
				m_Enabled = true;
				current = 0f;
			}
			fading = true;
			fadeStart = Time.time;
			fadeFrom = current;
			fadeTarget = target;
			fadeRate = 1f / fadeLength;
			stopAfterFade = stopAtEnd;
		}
	}

	/// <summary>
	/// Plays clips by name. States come from the clips added (AddClip, or the default `clip`);
	/// nothing is animated, but which states play and their times are kept.
	/// </summary>
	public class Animation : Behaviour
	{
		[SerializeField] private AnimationClip m_Clip;
		[SerializeField] private AnimationClip[] m_Clips = new AnimationClip[0];
		[SerializeField] private string[] m_ClipNames = new string[0];
		[SerializeField] private bool m_PlayAutomatically = true;
		[SerializeField] private WrapMode m_WrapMode = WrapMode.Default;
		private List<AnimationState> states;

		/// <summary>Keeps states copied along with a clone (they are rebuilt if they belong elsewhere); plays the default clip if asked to.</summary>
		internal override void OnEngineAwake()
		{
			if (states != null && states.Exists(s => !s.BelongsTo(this)))
				states = null;
			if (m_PlayAutomatically && m_Clip != null)
				Play();
		}

		private List<AnimationState> States {
			get {
				if (states == null) {
					states = new List<AnimationState>();
					for (int i = 0; i < m_Clips.Length; i++)
						if (m_Clips[i] != null)
							AddState(m_Clips[i], i < m_ClipNames.Length && !string.IsNullOrEmpty(m_ClipNames[i]) ? m_ClipNames[i] : m_Clips[i].name);
					if (m_Clip != null && Find(m_Clip.name) == null)
						AddState(m_Clip, m_Clip.name);
				}
				return states;
			}
		}

		private void AddState(AnimationClip c, string stateName)
		{
			for (int i = 0; i < states.Count; i++) {
				if (states[i].name == stateName) {
					states[i] = new AnimationState(this, c, stateName);
					return;
				}
			}
			states.Add(new AnimationState(this, c, stateName));
		}

		private AnimationState Find(string stateName)
		{
			foreach (AnimationState s in states)
				if (s.name == stateName)
					return s;
			return null;
		}

		/// <summary>The default clip, played by Play() and on awake when playAutomatically.</summary>
		public AnimationClip clip {
			get { return m_Clip; }
			set {
				m_Clip = value;
				if (states != null && value != null && Find(value.name) == null)
					AddState(value, value.name);
			}
		}

		public bool playAutomatically {
			get { return m_PlayAutomatically; }
			set { m_PlayAutomatically = value; }
		}

		public WrapMode wrapMode {
			get { return m_WrapMode; }
			set {
				m_WrapMode = value;
				foreach (AnimationState s in States)
					s.wrapMode = value;
			}
		}

		public AnimationState this[string name] {
			get {
				List<AnimationState> all = States;
				return name == null ? null : Find(name);
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null)
				throw new ArgumentNullException("clip");
			List<AnimationState> all = States;
			AnimationClip[] clips = new AnimationClip[m_Clips.Length + 1];
			string[] names = new string[m_Clips.Length + 1];
			Array.Copy(m_Clips, clips, m_Clips.Length);
			for (int i = 0; i < m_Clips.Length; i++)
				names[i] = i < m_ClipNames.Length ? m_ClipNames[i] : null;
			clips[m_Clips.Length] = clip;
			names[m_Clips.Length] = newName;
			m_Clips = clips;
			m_ClipNames = names;
			AddState(clip, newName);
		}

		public bool isPlaying {
			get {
				foreach (AnimationState s in States)
					if (s.enabled)
						return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.enabled;
		}

		public bool Play()
		{
			if (m_Clip == null)
				return false;
			return Play(m_Clip.name);
		}

		/// <summary>Plays the named state at full weight and stops the others; a state already playing is not rewound.</summary>
		public bool Play(string animation)
		{
			AnimationState target = this[animation];
			if (target == null) {
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState s in States)
				if (s != target)
					s.Rewind(true);
			target.StartPlaying();
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in States)
				s.Rewind(true);
		}

		public void Stop(string name)
		{
			AnimationState s = this[name];
			if (s != null)
				s.Rewind(true);
		}

		/// <summary>Fades the named state in and every other playing state out over fadeLength; faded-out states stop.</summary>
		public void CrossFade(string animation, float fadeLength)
		{
			AnimationState target = this[animation];
			if (target == null) {
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return;
			}
			if (fadeLength <= 0f) {
				Play(animation);
				return;
			}
			foreach (AnimationState s in States)
				if (s != target && s.enabled)
					s.FadeTo(0f, fadeLength, true);
			target.FadeTo(1f, fadeLength, false);
		}
	}
}
