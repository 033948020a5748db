using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Draws the emitted lithode particles to the player; each particle is one lithode, credited when
/// it reaches the player (or fades out before that), and the effect is removed once none are left.
/// </summary>
[AddComponentMenu("Effects/Lithode Particle Attractor")]
public class LithodeParticleAttractor : MonoBehaviour {
	public float floatTime = 1f;
	public float acceleration = 20f;
	public float maxSpeed = 15f;
	public float collectDistance = 0.5f;
	public float playerHeight = 1f;

	private float speed;
	private float firstSeen = -1;
	private int lastCount;

	protected void Update() {
		if (!particleEmitter || !Player.transform) {
			return;
		}

		Particle[] particles = particleEmitter.particles;
		// Particles that faded out on the way are still owed to the player.
		int owed = Mathf.Max(0, lastCount - particles.Length);
		if (particles.Length == 0) {
			lastCount = 0;
			Credit(owed);
			if (firstSeen >= 0) {
				Destroy(transform.root.gameObject);
			}
			return;
		}
		if (firstSeen < 0) {
			firstSeen = Time.time;
		}
		if (Time.time < firstSeen + floatTime) {
			lastCount = particles.Length;
			Credit(owed);
			return;
		}

		speed = Mathf.Min(maxSpeed, speed + acceleration * Time.deltaTime);
		Vector3 target = Player.transform.position + Vector3.up * playerHeight;
		List<Particle> left = new List<Particle>();
		foreach (Particle particle in particles) {
			Particle p = particle;
			Vector3 toTarget = target - p.position;
			if (toTarget.magnitude <= collectDistance + speed * Time.deltaTime) {
				owed++;
			} else {
				p.position += toTarget.normalized * speed * Time.deltaTime;
				left.Add(p);
			}
		}
		particleEmitter.particles = left.ToArray();
		lastCount = left.Count;
		Credit(owed);
	}

	void Credit(int count) {
		if (count <= 0) {
			return;
		}
		Player.AddLithode(count, true);
		if (Player.lithodeCollector) {
			Player.lithodeCollector.Collect(count);
		}
	}
}
