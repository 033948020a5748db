using System;
using System.Collections.Generic;

public class Randomx {
	/// <summary>
	/// A random index in [0, count).
	/// </summary>
	public static int Index(int count) {
		return UnityEngine.Random.Range(0, count);
	}

	public static int Index(Array array) {
		return Index(array.Length);
	}

	public static T Element<T>(List<T> list) {
		return list[Index(list.Count)];
	}

	/// <summary>
	/// Returns a shuffled copy; the array passed in is left as it is.
	/// </summary>
	public static string[] ShuffleStringArray(string[] array) {
		string[] shuffled = (string[])array.Clone();
		for (int i = shuffled.Length - 1; i > 0; i--) {
			int j = Index(i + 1);
			string temp = shuffled[i];
			shuffled[i] = shuffled[j];
			shuffled[j] = temp;
		}
		return shuffled;
	}

	/// <summary>
	/// A sample of the standard normal distribution (mean 0, deviation 1), by the Box-Muller
	/// transform.
	/// </summary>
	public static float NormalDistribution() {
		float u1 = 1f - UnityEngine.Random.value;
		float u2 = UnityEngine.Random.value;
		// Random.value may return 1, which would make the logarithm infinite.
		if (u1 <= 0f) u1 = float.Epsilon;
		return (float)(Math.Sqrt(-2.0 * Math.Log(u1)) * Math.Cos(2.0 * Math.PI * u2));
	}
}
