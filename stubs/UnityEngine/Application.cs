// Stand-in for the Unity engine: Application (data path, platform, levels loaded through the start's scene builders).
namespace UnityEngine {

	public enum RuntimePlatform {
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, LinuxPlayer = 13
	}

	public sealed class Application {
		/// <summary>Set by the start: the folder that holds the game's data files.</summary>
		public static string dataPath { get; set; } = "";
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static int loadedLevel { get; internal set; } = -1;
		public static string loadedLevelName { get; internal set; } = "";

		/// <summary>Loads the level at the end of this frame, as Unity does.</summary>
		public static void LoadLevel(int index) { Engine.RequestLoad(index, null); }
		public static void LoadLevel(string name) { Engine.RequestLoad(-1, name); }
	}
}
