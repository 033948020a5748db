// Stand-in for the Unity engine: Random, a seedable xorshift generator (fixed default seed, so runs repeat).
using System;

namespace UnityEngine {
	public static class Random {
		static int currentSeed;
		static uint s0, s1, s2, s3;

		static Random() { seed = 0; }

		public static int seed {
			get { return currentSeed; }
			set {
				currentSeed = value;
				// spread the seed over the four words of state (a linear congruential warm-up)
				uint v = (uint)value;
				s0 = v;
				s1 = v = 1812433253u * (v ^ (v >> 30)) + 1u;
				s2 = v = 1812433253u * (v ^ (v >> 30)) + 2u;
				s3 = 1812433253u * (v ^ (v >> 30)) + 3u;
				if ((s0 | s1 | s2 | s3) == 0) s3 = 1u;
			}
		}

		static uint Next() {
			uint t = s0 ^ (s0 << 11);
			s0 = s1; s1 = s2; s2 = s3;
			s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
			return s3;
		}

		// 0..1, both ends included.
		public static float value { get { return (Next() & 0x7FFFFFu) / (float)0x7FFFFF; } }

		// min..max, both ends included.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// min..max-1; when max < min, max+1..min; min when equal.
		public static int Range(int min, int max) {
			if (min < max) return min + (int)(Next() % (uint)((long)max - min));
			if (min > max) return min - (int)(Next() % (uint)((long)min - max));
			return min;
		}

		public static Vector3 onUnitSphere {
			get {
				float z = Range(-1f, 1f);
				float angle = Range(0f, 2f * Mathf.PI);
				float r = (float)Math.Sqrt(Math.Max(0f, 1f - z * z));
				return new Vector3(r * (float)Math.Cos(angle), r * (float)Math.Sin(angle), z);
			}
		}
	}
}
