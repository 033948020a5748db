// Stand-in for the Unity engine: Time, advanced by a fixed step a frame so that runs repeat exactly.
namespace UnityEngine {

	public sealed class Time {
		internal static double frameTime, fixedTime, unscaled, levelLoadTime;
		internal static float frameDelta, unscaledDelta;
		internal static bool inFixedStep;
		static float scale = 1f;

		public static float time { get { return (float)(inFixedStep ? fixedTime : frameTime); } }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; internal set; }
		/// <summary>
		/// Returns the stored unscaled field instead of reading a real clock as Unity does.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)unscaled; } }
		public static float timeScale {
			get { return scale; }
			set { scale = value < 0f ? 0f : value; }
		}

		internal static void Reset() {
			frameTime = fixedTime = unscaled = levelLoadTime = 0;
			frameDelta = unscaledDelta = 0f;
			inFixedStep = false;
			scale = 1f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}
	}
}
