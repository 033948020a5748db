// Stand-in for the Unity engine: Debug, which prints to standard error with its level.
using System;

namespace UnityEngine {

	/// <summary>
	/// Writes each message with its level to Engine.Log and keeps errors in Engine.errors; DrawLine
	/// draws nothing, unlike Unity's.
	/// </summary>
	public sealed class Debug {
		static void Write(string level, object message, Object context) {
			Engine.Log.WriteLine(level + ": " + message + (ReferenceEquals(context, null) ? "" : " [" + context.name + "]"));
		}

		public static void Log(object message) { Write("Log", message, null); }
		public static void Log(object message, Object context) { Write("Log", message, context); }
		public static void LogWarning(object message) { Write("Warning", message, null); }
		public static void LogError(object message) { LogError(message, null); }
		public static void LogError(object message, Object context) {
			Engine.errors.Add(Convert.ToString(message));
			Write("Error", message, context);
		}
		public static void LogException(Exception exception) {
			Engine.errors.Add(exception.ToString());
			Write("Exception", exception, null);
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}
}
