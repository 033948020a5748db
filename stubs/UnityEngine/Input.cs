// Stand-in for the Unity engine: Input, fed by the start's script (keys, mouse, scroll wheel).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	/// <summary>
	/// Only part of Unity's KeyCode is declared here. Keys such as CapsLock and the joystick
	/// buttons are missing, so the name lookup and key queries below cannot refer to them.
	/// </summary>
	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Quote = 39, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Semicolon = 59, Equals = 61, LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
	}

	public sealed class Input {
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> releaseAfterFrame = new HashSet<KeyCode>();
		static HashSet<KeyCode> current = new HashSet<KeyCode>();
		static HashSet<KeyCode> previous = new HashSet<KeyCode>();
		internal static Vector3 mouse;
		internal static float scroll, frameScroll;

		public static Vector3 mousePosition { get { return mouse; } }

		public static bool GetKey(KeyCode key) { return current.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return current.Contains(key) && !previous.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !current.Contains(key) && previous.Contains(key); }
		public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		public static bool anyKeyDown { get { return current.Any(k => !previous.Contains(k)); } }

		/// <summary>
		/// Unity's GetAxis smooths keyboard axes toward the pressed direction over several frames.
		/// This stub returns the raw value at once, so Horizontal and Vertical jump straight
		/// between -1, 0 and 1.
		/// </summary>
		public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }
		/// <summary>
		/// Only these three axes exist in this stub. An axis that Unity's default input settings
		/// define, such as "Mouse X" or "Jump", throws here instead of returning a value.
		/// </summary>
		public static float GetAxisRaw(string axisName) {
			switch (axisName) {
			case "Horizontal": return Axis(KeyCode.RightArrow, KeyCode.D) - Axis(KeyCode.LeftArrow, KeyCode.A);
			case "Vertical": return Axis(KeyCode.UpArrow, KeyCode.W) - Axis(KeyCode.DownArrow, KeyCode.S);
			case "Mouse ScrollWheel": return frameScroll;
			}
			throw new ArgumentException("Input Axis " + axisName + " is not setup.");
		}
		static float Axis(KeyCode a, KeyCode b) { return current.Contains(a) || current.Contains(b) ? 1f : 0f; }

		/// <summary>The key of a Unity key name ("p", "escape", "left shift", "up") or of a KeyCode name ("Escape").</summary>
		public static KeyCode KeyFromName(string name) {
			KeyCode key;
			if (names.TryGetValue(name.ToLowerInvariant(), out key)) return key;
			if (Enum.TryParse(name, true, out key)) return key;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		static readonly Dictionary<string, KeyCode> names = BuildNames();
		static Dictionary<string, KeyCode> BuildNames() {
			Dictionary<string, KeyCode> n = new Dictionary<string, KeyCode>();
			for (KeyCode k = KeyCode.A; k <= KeyCode.Z; k++) n[k.ToString().ToLowerInvariant()] = k;
			for (int i = 0; i <= 9; i++) { n[i.ToString()] = KeyCode.Alpha0 + i; n["[" + i + "]"] = KeyCode.Keypad0 + i; }
			for (int i = 1; i <= 15; i++) n["f" + i] = KeyCode.F1 + i - 1;
			for (int i = 0; i <= 6; i++) n["mouse " + i] = KeyCode.Mouse0 + i;
			string[] pairs = { "up", "UpArrow", "down", "DownArrow", "left", "LeftArrow", "right", "RightArrow",
				"space", "Space", "escape", "Escape", "return", "Return", "enter", "KeypadEnter", "tab", "Tab",
				"backspace", "Backspace", "delete", "Delete", "insert", "Insert", "home", "Home", "end", "End",
				"page up", "PageUp", "page down", "PageDown", "left shift", "LeftShift", "right shift", "RightShift",
				"left ctrl", "LeftControl", "right ctrl", "RightControl", "left alt", "LeftAlt", "right alt", "RightAlt",
				"-", "Minus", "=", "Equals", ",", "Comma", ".", "Period", "/", "Slash", ";", "Semicolon", "'", "Quote",
				"[", "LeftBracket", "]", "RightBracket", "\\", "Backslash", "`", "BackQuote", "pause", "Pause" };
			for (int i = 0; i < pairs.Length; i += 2) n[pairs[i]] = (KeyCode)Enum.Parse(typeof(KeyCode), pairs[i + 1]);
			return n;
		}

		/// <summary>Takes the state the script left for this frame.</summary>
		internal static void BeginFrame() {
			current = new HashSet<KeyCode>(held);
			frameScroll = scroll;
			scroll = 0f;
		}
		/// <summary>Keys pressed for one frame are let go after it.</summary>
		internal static void EndFrame() {
			previous = current;
			held.ExceptWith(releaseAfterFrame);
			releaseAfterFrame.Clear();
		}
		internal static void Reset() {
			held.Clear();
			releaseAfterFrame.Clear();
			current = new HashSet<KeyCode>();
			previous = new HashSet<KeyCode>();
			mouse = Vector3.zero;
			scroll = frameScroll = 0f;
		}
	}
}
