// Stand-in for the Unity engine: the legacy particle system (Particle, ParticleEmitter, ParticleRenderer); particles are counted and moved, not drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Particle
	{
		private Vector3 m_Position;
		private Vector3 m_Velocity;
		private float m_Energy;
		private float m_StartEnergy;
		private float m_Size;
		private Color m_Color;

		public Vector3 position {
			get { return m_Position; }
			set { m_Position = value; }
		}

		public Vector3 velocity {
			get { return m_Velocity; }
			set { m_Velocity = value; }
		}

		/// <summary>Seconds left to live.</summary>
		public float energy {
			get { return m_Energy; }
			set { m_Energy = value; }
		}

		public float startEnergy {
			get { return m_StartEnergy; }
			set { m_StartEnergy = value; }
		}

		public float size {
			get { return m_Size; }
			set { m_Size = value; }
		}

		public Color color {
			get { return m_Color; }
			set { m_Color = value; }
		}
	}

	/// <summary>
	/// Emits particles at its transform's position. Each lives for its energy in seconds of game
	/// time and moves with its velocity. While `emit` is on, minEmission..maxEmission particles are
	/// made per second. There is no engine tick for it: the particles are brought up to the current
	/// Time.time whenever the emitter is used, which gives the same counts as a per-frame update.
	/// </summary>
	public class ParticleEmitter : Component
	{
		[SerializeField] private bool m_Enabled = true;
		[SerializeField] private bool m_Emit = true;
		[SerializeField] private float m_MinSize = 0.1f;
		[SerializeField] private float m_MaxSize = 0.1f;
		[SerializeField] private float m_MinEnergy = 3f;
		[SerializeField] private float m_MaxEnergy = 3f;
		[SerializeField] private float m_MinEmission = 50f;
		[SerializeField] private float m_MaxEmission = 50f;
		[SerializeField] private bool m_UseWorldSpace = true;

		private List<Particle> live = new List<Particle>();
		private float lastSync;
		private float emitCarry;
		private uint seed = 7919u;

		public ParticleEmitter()
		{
			lastSync = Time.time;
		}

		/// <summary>A clone starts without particles, with its own random sequence.</summary>
		internal override void OnEngineAwake()
		{
			live = new List<Particle>();
			lastSync = Time.time;
			emitCarry = 0f;
			seed = 7919u;
		}

		/// <summary>Whether particles are made continuously.</summary>
		public bool emit {
			get { return m_Emit; }
			set { Sync(); m_Emit = value; }
		}

		public float minEnergy {
			get { return m_MinEnergy; }
			set { Sync(); m_MinEnergy = value; }
		}

		public float maxEnergy {
			get { return m_MaxEnergy; }
			set { Sync(); m_MaxEnergy = value; }
		}

		public float minEmission {
			get { return m_MinEmission; }
			set { Sync(); m_MinEmission = value; }
		}

		public float maxEmission {
			get { return m_MaxEmission; }
			set { Sync(); m_MaxEmission = value; }
		}

		public int particleCount {
			get { Sync(); return live.Count; }
		}

		/// <summary>A copy of the live particles; setting it replaces them (particles without energy are dropped).</summary>
		public Particle[] particles {
			get { Sync(); return live.ToArray(); }
			set {
				Sync();
				live = new List<Particle>();
				if (value != null)
					foreach (Particle p in value)
						if (p.energy > 0f)
							live.Add(p);
			}
		}

		/// <summary>Emits a random number of particles between minEmission and maxEmission at once.</summary>
		public void Emit()
		{
			Sync();
			Spawn((int)Math.Round(Range(m_MinEmission, m_MaxEmission)), Time.time, Time.time);
		}

		public void Emit(int count)
		{
			Sync();
			Spawn(count, Time.time, Time.time);
		}

		/// <summary>A value in [a, b) from the emitter's own random sequence, so that reading particles never disturbs UnityEngine.Random.</summary>
		private float Range(float a, float b)
		{
			seed ^= seed << 13;
			seed ^= seed >> 17;
			seed ^= seed << 5;
			return a + (seed >> 8) / 16777216f * (b - a);
		}

		private bool Running {
			get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; }
		}

		/// <summary>Brings the particles from the last use up to Time.time (an inactive or disabled emitter stands still).</summary>
		private void Sync()
		{
			float now = Time.time;
			float from = lastSync;
			if (now <= from)
				return;
			lastSync = now;
			if (!Running)
				return;
			float dt = now - from;
			for (int i = live.Count - 1; i >= 0; i--) {
				Particle p = live[i];
				p.energy -= dt;
				if (p.energy <= 0f) {
					live.RemoveAt(i);
					continue;
				}
				p.position += p.velocity * dt;
				live[i] = p;
			}
			if (!m_Emit)
				return;
			float rate = Range(m_MinEmission, m_MaxEmission);
			if (rate <= 0f)
				return;
			// Particles spawned longer ago than the longest life are already gone.
			float start = Math.Max(from, now - Math.Max(m_MinEnergy, m_MaxEnergy));
			float exact = rate * (now - from) + emitCarry;
			int total = (int)exact;
			emitCarry = exact - total;
			int skipped = (int)(rate * (start - from));
			Spawn(total - skipped, start, now);
		}

		/// <summary>Makes count particles spread evenly over [from, to], aged to now.</summary>
		private void Spawn(int count, float from, float to)
		{
			if (count <= 0)
				return;
			float now = Time.time;
			Transform t = transform;
			Vector3 origin = m_UseWorldSpace ? t.position : Vector3.zero;
			for (int k = 0; k < count; k++) {
				float born = count == 1 ? to : from + (to - from) * (k + 1) / count;
				float age = now - born;
				Particle p = new Particle();
				p.startEnergy = Range(m_MinEnergy, m_MaxEnergy);
				p.energy = p.startEnergy - age;
				p.size = Range(m_MinSize, m_MaxSize);
				p.color = Color.white;
				p.position = origin;
				if (p.energy > 0f)
					live.Add(p);
			}
		}
	}

	/// <summary>Draws an emitter's particles in Unity; here it only holds its materials.</summary>
	public class ParticleRenderer : Renderer
	{
	}
}
