// Stand-in for the Unity engine: the GUI harness (one recorded GUI pass a frame, scripted clicks, typing and sliders) and the clip and layout state behind GUI and GUILayout.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine {
	/// <summary>One control drawn in a GUI pass: what it shows and where, in GUI screen coordinates (origin top left).</summary>
	public class GUIControl {
		public string kind = "";
		public string text = "";
		public string image = "";
		public string style = "";
		public Rect rect;
		/// <summary>Id of the window the control was drawn in, -1 outside windows.</summary>
		public int window = -1;
		/// <summary>Drawn while GUI.enabled was false: shown, but does not react.</summary>
		public bool disabled;
		/// <summary>A toggle that is on, or the selected cell of a selection grid or toolbar.</summary>
		public bool on;
		/// <summary>Index of a selection grid or toolbar cell, -1 for other controls.</summary>
		public int cell = -1;
		/// <summary>Buttons, toggles and grid cells take clicks; labels, boxes, windows and groups do not.</summary>
		internal bool reactive;

		/// <summary>`kind | text | image | style | x,y,w,h`; the kind reads "disabled Button", "Toggle on" as the state asks.</summary>
		public override string ToString() {
			string k = (disabled ? "disabled " : "") + kind + (on ? " on" : "");
			return k + " | " + OneLine(text) + " | " + OneLine(image) + " | " + OneLine(style) + " | "
				+ Num(rect.x) + "," + Num(rect.y) + "," + Num(rect.width) + "," + Num(rect.height);
		}

		static string OneLine(string s) {
			return s == null ? "" : s.Replace("\r", "").Replace("\n", "\\n");
		}

		static string Num(float f) {
			return f.ToString("0.##", CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// The harness of the immediate-mode GUI: the engine runs one pass a frame (BeginFrame, then BeginOnGUI/OnGUI/EndOnGUI
	/// for each behaviour, then EndFrame); every control drawn is recorded, and clicks, typing and slider values given
	/// between frames act in the next pass.
	/// </summary>
	public static class GUIPass {
		class PendingClick {
			public string target;
			public int skip;
			public bool atPoint;
			public Vector2 point;
			// How the target is compared in the pass: 0 text, 1 image name, 2 style name, -1 any of them.
			public int field = -1;
			public bool ignoreCase = true;
			public bool done;
		}

		static List<GUIControl> last = new List<GUIControl>();
		static List<GUIControl> current = new List<GUIControl>();

		// Input given for the next pass.
		static List<PendingClick> pendingClicks = new List<PendingClick>();
		static string pendingTyped;
		static Dictionary<int, float> pendingSlides = new Dictionary<int, float>();

		// Input of the pass under way.
		static List<PendingClick> passClicks = new List<PendingClick>();
		static string passTyped;
		static Dictionary<int, float> passSlides = new Dictionary<int, float>();
		static int sliderCount;

		/// <summary>The controls of the last completed pass, in the order they were drawn.</summary>
		public static List<GUIControl> Controls { get { return last; } }

		/// <summary>Starts the frame's pass: the input given since the last pass (and a real left click this frame) applies to it.</summary>
		public static void BeginFrame() {
			passClicks = pendingClicks;
			pendingClicks = new List<PendingClick>();
			foreach (PendingClick c in passClicks) {
				if (c.target != null) Resolve(c);
			}
			Vector3 mouse = Input.mousePosition;
			Vector2 guiMouse = new Vector2(mouse.x, Screen.height - mouse.y);
			if (Input.GetMouseButtonDown(0)) {
				PendingClick c = new PendingClick();
				c.atPoint = true;
				c.point = guiMouse;
				passClicks.Add(c);
			}
			passTyped = pendingTyped;
			pendingTyped = null;
			passSlides = pendingSlides;
			pendingSlides = new Dictionary<int, float>();
			sliderCount = 0;
			current = new List<GUIControl>();
			Event.current.type = EventType.Repaint;
			Event.current.mousePosition = guiMouse;
			Event.current.button = 0;
			ResetState();
		}

		/// <summary>Resets what each OnGUI starts from: default skin, colours, matrix, enabled, and the clip and layout stacks.</summary>
		public static void BeginOnGUI() {
			ResetState();
		}

		/// <summary>Drops what the OnGUI left open (an area without EndArea, ...).</summary>
		public static void EndOnGUI() {
			ResetClips();
		}

		/// <summary>Ends the pass: its controls become the last frame's; unused clicks, text and slider values are dropped.</summary>
		public static void EndFrame() {
			last = current;
			current = new List<GUIControl>();
			passClicks = new List<PendingClick>();
			passTyped = null;
			passSlides = new Dictionary<int, float>();
			ResetClips();
		}

		/// <summary>Forgets recorded controls and any input waiting for a pass.</summary>
		public static void Reset() {
			last = new List<GUIControl>();
			current = new List<GUIControl>();
			pendingClicks.Clear();
			passClicks = new List<PendingClick>();
			pendingTyped = null;
			passTyped = null;
			pendingSlides.Clear();
			passSlides = new Dictionary<int, float>();
			ResetState();
		}

		/// <summary>In the next pass the first button, toggle or grid cell showing target (its text, else image name, else style name) is clicked.</summary>
		public static void Click(string target) {
			Click(target, 0);
		}

		/// <summary>As Click(target), but the (n+1)-th matching control of the next pass is clicked (n from 0).</summary>
		public static void Click(string target, int n) {
			PendingClick c = new PendingClick();
			c.target = target ?? "";
			c.skip = Math.Max(0, n);
			pendingClicks.Add(c);
		}

		/// <summary>The first text field drawn in the next pass returns text.</summary>
		public static void Type(string text) {
			pendingTyped = text ?? "";
		}

		/// <summary>The index-th horizontal slider of the next pass (from 0, in call order) returns value.</summary>
		public static void Slide(int index, float value) {
			pendingSlides[index] = value;
		}

		/// <summary>One line a control of the last pass: `kind | text | image | style | x,y,w,h`.</summary>
		public static string Dump() {
			StringBuilder sb = new StringBuilder();
			foreach (GUIControl c in last) sb.Append(c.ToString()).Append('\n');
			return sb.ToString();
		}

		// Chooses how a click by name compares, from the last frame: the text of some enabled reactive control if one
		// matches exactly, else its image name, else its style name, then the same ignoring case.
		static void Resolve(PendingClick c) {
			for (int ic = 0; ic < 2; ic++) {
				for (int field = 0; field < 3; field++) {
					foreach (GUIControl g in last) {
						if (g.reactive && !g.disabled && FieldMatches(g, c.target, field, ic == 1)) {
							c.field = field;
							c.ignoreCase = ic == 1;
							return;
						}
					}
				}
			}
			c.field = -1;
			c.ignoreCase = true;
		}

		static bool FieldMatches(GUIControl g, string target, int field, bool ignoreCase) {
			StringComparison cmp = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
			switch (field) {
				case 0: return string.Equals(g.text, target, cmp);
				case 1: return g.image.Length > 0 && string.Equals(g.image, target, cmp);
				case 2: return g.cell < 0 && string.Equals(g.style, target, cmp);
				default:
					return FieldMatches(g, target, 0, ignoreCase) || FieldMatches(g, target, 1, ignoreCase)
						|| FieldMatches(g, target, 2, ignoreCase);
			}
		}

		// ---- recording and input, used by GUI and GUILayout ----

		/// <summary>Records a control drawn at rect (in the current clip's coordinates).</summary>
		internal static GUIControl Record(string kind, GUIContent content, GUIStyle style, Rect rect) {
			GUIControl c = new GUIControl();
			c.kind = kind;
			if (content != null) {
				c.text = content.text ?? "";
				c.image = content.image != null ? (content.image.name ?? "") : "";
			}
			c.style = style != null ? (style.name ?? "") : "";
			c.rect = ToScreen(rect);
			c.window = Clip.window;
			c.disabled = !GUI.enabled;
			current.Add(c);
			return c;
		}

		/// <summary>Marks c as taking clicks and says whether a click of this pass lands on it (each click lands once).</summary>
		internal static bool TakeClick(GUIControl c) {
			c.reactive = true;
			if (c.disabled) return false;
			foreach (PendingClick p in passClicks) {
				if (p.done) continue;
				bool hit;
				if (p.atPoint) {
					hit = c.rect.Contains(p.point);
				} else {
					hit = FieldMatches(c, p.target, p.field, p.ignoreCase);
					if (hit && p.skip > 0) {
						p.skip--;
						hit = false;
					}
				}
				if (hit) {
					p.done = true;
					return true;
				}
			}
			return false;
		}

		/// <summary>Gives the text typed for this pass to the first enabled text field.</summary>
		internal static bool TakeTyped(out string text) {
			text = passTyped;
			if (passTyped == null || !GUI.enabled) return false;
			passTyped = null;
			return true;
		}

		/// <summary>Counts a slider of this pass and gives it the value set for its index, if any.</summary>
		internal static bool TakeSlide(out float value) {
			int index = sliderCount++;
			if (passSlides.TryGetValue(index, out value) && GUI.enabled) {
				passSlides.Remove(index);
				return true;
			}
			return false;
		}

		// ---- clips (areas, groups, scroll views, windows) and layout groups ----

		internal enum ClipKind { Screen, Area, Group, Scroll, Window }

		internal class ClipState {
			public ClipKind kind;
			public float x, y;		// origin in screen coordinates before GUI.matrix
			public int window = -1;
			public List<LayoutGroup> groups = new List<LayoutGroup>();
			public Vector2 scroll;
			public LayoutGroup scrollParent;	// the layout group the scroll view takes its place in
			public GUILayoutOption[] scrollOptions;
		}

		/// <summary>A GUILayout group: controls flow left to right (horizontal) or top to bottom.</summary>
		internal class LayoutGroup {
			public bool horizontal;
			public float x, y;			// top left in its clip's coordinates
			public float used;			// length taken along the flow
			public float across;		// largest size across the flow
			public float fixedWidth = -1, fixedHeight = -1;
			public Rect last;
			public bool hasLast;
			public GUIControl record;	// the group's own box when it was given a style

			public float Width { get { return fixedWidth >= 0 ? fixedWidth : (horizontal ? used : across); } }
			public float Height { get { return fixedHeight >= 0 ? fixedHeight : (horizontal ? across : used); } }
			public float NextX { get { return horizontal ? x + used : x; } }
			public float NextY { get { return horizontal ? y : y + used; } }

			public Rect Next(float w, float h) {
				Rect r = new Rect(NextX, NextY, w, h);
				if (horizontal) {
					used += w;
					across = Math.Max(across, h);
				} else {
					used += h;
					across = Math.Max(across, w);
				}
				last = r;
				hasLast = true;
				return r;
			}
		}

		static List<ClipState> clips = new List<ClipState>();

		internal static ClipState Clip {
			get {
				if (clips.Count == 0) ResetClips();
				return clips[clips.Count - 1];
			}
		}

		internal static LayoutGroup Group {
			get {
				ClipState c = Clip;
				return c.groups[c.groups.Count - 1];
			}
		}

		static void ResetState() {
			GUI.ResetState();
			ResetClips();
		}

		static void ResetClips() {
			clips.Clear();
			ClipState screen = new ClipState();
			screen.kind = ClipKind.Screen;
			LayoutGroup root = new LayoutGroup();
			root.fixedWidth = Screen.width;
			root.fixedHeight = Screen.height;
			screen.groups.Add(root);
			clips.Add(screen);
		}

		/// <summary>Opens a clip at rect (in the current clip's coordinates) with a vertical layout root inside.</summary>
		internal static ClipState PushClip(ClipKind kind, float x, float y, float width, float height, float layoutTop) {
			ClipState parent = Clip;
			ClipState c = new ClipState();
			c.kind = kind;
			c.x = parent.x + x;
			c.y = parent.y + y;
			c.window = parent.window;
			LayoutGroup root = new LayoutGroup();
			root.y = layoutTop;
			root.fixedWidth = width;
			root.fixedHeight = height;
			c.groups.Add(root);
			clips.Add(c);
			return c;
		}

		/// <summary>Closes the innermost clip if it is of one of the kinds given; the screen is never closed.</summary>
		internal static ClipState PopClip(ClipKind a, ClipKind b) {
			if (clips.Count <= 1) return null;
			ClipState c = clips[clips.Count - 1];
			if (c.kind != a && c.kind != b) return null;
			clips.RemoveAt(clips.Count - 1);
			return c;
		}

		internal static void PopClipsTo(ClipState c) {
			int i = clips.IndexOf(c);
			if (i > 0) clips.RemoveRange(i, clips.Count - i);
		}

		/// <summary>Maps a rect in the current clip to GUI screen coordinates through the clip origins and GUI.matrix.</summary>
		internal static Rect ToScreen(Rect r) {
			ClipState c = Clip;
			float x0 = c.x + r.x, y0 = c.y + r.y, x1 = x0 + r.width, y1 = y0 + r.height;
			Matrix4x4 m = GUI.matrix;
			Vector3 topLeft = m.MultiplyPoint3x4(new Vector3(x0, y0, 0));
			Vector3 topRight = m.MultiplyPoint3x4(new Vector3(x1, y0, 0));
			Vector3 bottomLeft = m.MultiplyPoint3x4(new Vector3(x0, y1, 0));
			Vector3 bottomRight = m.MultiplyPoint3x4(new Vector3(x1, y1, 0));
			float minX = Math.Min(Math.Min(topLeft.x, topRight.x), Math.Min(bottomLeft.x, bottomRight.x));
			float maxX = Math.Max(Math.Max(topLeft.x, topRight.x), Math.Max(bottomLeft.x, bottomRight.x));
			float minY = Math.Min(Math.Min(topLeft.y, topRight.y), Math.Min(bottomLeft.y, bottomRight.y));
			float maxY = Math.Max(Math.Max(topLeft.y, topRight.y), Math.Max(bottomLeft.y, bottomRight.y));
			return new Rect(minX, minY, maxX - minX, maxY - minY);
		}

		/// <summary>The point (in the current clip's coordinates) in screen coordinates before GUI.matrix.</summary>
		internal static Vector2 Unclip(Vector2 p) {
			ClipState c = Clip;
			return new Vector2(c.x + p.x, c.y + p.y);
		}
	}
}
