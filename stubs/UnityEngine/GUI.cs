// Stand-in for the Unity engine: the immediate-mode GUI with explicit rects (GUI, GUIContent, GUIUtility, Event, EventType).
using System;

namespace UnityEngine {
	/// <summary>
	/// Only Repaint and Layout exist in this stub, with the same numbers as in Unity, whose
	/// EventType also has mouse, key, drag and other event types.
	/// </summary>
	public enum EventType {
		Repaint = 7,
		Layout = 8
	}

	/// <summary>The GUI event being handled; the stand-in runs one Repaint pass a frame.</summary>
	public class Event {
		static Event currentEvent = new Event();

		public EventType type = EventType.Repaint;
		/// <summary>Mouse position in GUI screen coordinates (origin top left).</summary>
		public Vector2 mousePosition;
		public int button;

		/// <summary>
		/// This getter never gives null here, since the setter replaces null with a new Repaint
		/// event; in Unity, Event.current is null outside GUI event handling.
		/// </summary>
		public static Event current {
			get { return currentEvent; }
			set { currentEvent = value ?? new Event(); }
		}
	}

	/// <summary>What a control shows: text, an image, a tooltip.</summary>
	[Serializable]
	public class GUIContent {
		string m_Text = "";
		Texture m_Image;
		string m_Tooltip = "";

		public GUIContent() { }

		public GUIContent(string text) {
			this.text = text;
		}

		public GUIContent(string text, string tooltip) {
			this.text = text;
			this.tooltip = tooltip;
		}

		public GUIContent(string text, Texture image, string tooltip) {
			this.text = text;
			this.image = image;
			this.tooltip = tooltip;
		}

		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public Texture image { get { return m_Image; } set { m_Image = value; } }
		public string tooltip { get { return m_Tooltip; } set { m_Tooltip = value ?? ""; } }

		internal static GUIContent Of(string text) {
			GUIContent c = new GUIContent();
			c.text = text;
			return c;
		}

		internal static GUIContent Of(Texture image) {
			GUIContent c = new GUIContent();
			c.image = image;
			return c;
		}
	}

	/// <summary>Controls placed at explicit rects, in the coordinates of the current group, area, scroll view or window.</summary>
	public class GUI {
		public delegate void WindowFunction(int id);

		static GUISkin defaultSkin;
		static GUISkin currentSkin;
		static Matrix4x4 currentMatrix = Matrix4x4.identity;

		public static Color color = Color.white;
		public static Color contentColor = Color.white;
		public static Color backgroundColor = Color.white;
		/// <summary>Drawing order of the calling script's GUI; only kept.</summary>
		public static int depth;
		/// <summary>When false, controls are drawn (recorded as disabled) but take no input.</summary>
		public static bool enabled = true;

		public static GUISkin skin {
			get {
				if (currentSkin == null) currentSkin = DefaultSkin;
				return currentSkin;
			}
			set { currentSkin = value != null ? value : DefaultSkin; }
		}

		public static Matrix4x4 matrix {
			get { return currentMatrix; }
			set { currentMatrix = value; }
		}

		internal static GUISkin DefaultSkin {
			get {
				if (defaultSkin == null) {
					defaultSkin = new GUISkin();
					defaultSkin.name = "GameSkin";
				}
				return defaultSkin;
			}
		}

		internal static void ResetState() {
			currentSkin = DefaultSkin;
			currentMatrix = Matrix4x4.identity;
			color = Color.white;
			contentColor = Color.white;
			backgroundColor = Color.white;
			enabled = true;
			depth = 0;
		}

		// ---- Label, Box, Button ----

		public static void Label(Rect position, string text) { Label(position, GUIContent.Of(text), skin.label); }
		public static void Label(Rect position, Texture image) { Label(position, GUIContent.Of(image), skin.label); }
		public static void Label(Rect position, GUIContent content) { Label(position, content, skin.label); }
		public static void Label(Rect position, string text, GUIStyle style) { Label(position, GUIContent.Of(text), style); }
		public static void Label(Rect position, Texture image, GUIStyle style) { Label(position, GUIContent.Of(image), style); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) {
			GUIPass.Record("Label", content, style, position);
		}

		public static void Box(Rect position, string text) { Box(position, GUIContent.Of(text), skin.box); }
		public static void Box(Rect position, Texture image) { Box(position, GUIContent.Of(image), skin.box); }
		public static void Box(Rect position, GUIContent content) { Box(position, content, skin.box); }
		public static void Box(Rect position, string text, GUIStyle style) { Box(position, GUIContent.Of(text), style); }
		public static void Box(Rect position, Texture image, GUIStyle style) { Box(position, GUIContent.Of(image), style); }
		public static void Box(Rect position, GUIContent content, GUIStyle style) {
			GUIPass.Record("Box", content, style, position);
		}

		public static bool Button(Rect position, string text) { return Button(position, GUIContent.Of(text), skin.button); }
		public static bool Button(Rect position, Texture image) { return Button(position, GUIContent.Of(image), skin.button); }
		public static bool Button(Rect position, GUIContent content) { return Button(position, content, skin.button); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, GUIContent.Of(text), style); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Button(position, GUIContent.Of(image), style); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style) {
			return GUIPass.TakeClick(GUIPass.Record("Button", content, style, position));
		}

		// ---- Toggle, TextField, HorizontalSlider, Toolbar, SelectionGrid ----

		internal static bool DoToggle(Rect position, bool value, GUIContent content, GUIStyle style) {
			GUIControl c = GUIPass.Record("Toggle", content, style, position);
			if (GUIPass.TakeClick(c)) value = !value;
			c.on = value;
			return value;
		}

		internal static string DoTextField(Rect position, string text, GUIStyle style) {
			string typed;
			if (GUIPass.TakeTyped(out typed)) text = typed;
			GUIPass.Record("TextField", GUIContent.Of(text), style, position);
			return text;
		}

		internal static float DoSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle style) {
			float set;
			if (GUIPass.TakeSlide(out set)) {
				float lo = Math.Min(leftValue, rightValue), hi = Math.Max(leftValue, rightValue);
				value = Math.Min(hi, Math.Max(lo, set));
			}
			GUIPass.Record("HorizontalSlider", GUIContent.Of(value.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture)), style, position);
			return value;
		}

		internal static GUIContent[] Contents(string[] texts) {
			if (texts == null) return new GUIContent[0];
			GUIContent[] contents = new GUIContent[texts.Length];
			for (int i = 0; i < texts.Length; i++) contents[i] = GUIContent.Of(texts[i]);
			return contents;
		}

		/// <summary>Cells of equal size, xCount a row, each recorded as a control; a click on a cell selects it.</summary>
		internal static int DoGrid(string kind, Rect position, int selected, GUIContent[] contents, int xCount, GUIStyle style) {
			if (contents == null || contents.Length == 0) return selected;
			if (xCount < 1) xCount = 1;
			int rows = (contents.Length + xCount - 1) / xCount;
			float w = position.width / xCount, h = position.height / rows;
			GUIControl[] cells = new GUIControl[contents.Length];
			int result = selected;
			for (int i = 0; i < contents.Length; i++) {
				Rect r = new Rect(position.x + (i % xCount) * w, position.y + (i / xCount) * h, w, h);
				cells[i] = GUIPass.Record(kind, contents[i], style, r);
				cells[i].cell = i;
				if (GUIPass.TakeClick(cells[i])) result = i;
			}
			for (int i = 0; i < cells.Length; i++) cells[i].on = i == result;
			return result;
		}

		// ---- groups and windows ----

		public static void BeginGroup(Rect position) { BeginGroup(position, GUIContent.Of(""), GUIStyle.none); }
		public static void BeginGroup(Rect position, string text, GUIStyle style) { BeginGroup(position, GUIContent.Of(text), style); }
		public static void BeginGroup(Rect position, GUIContent content, GUIStyle style) {
			if (style != null && style != GUIStyle.none) GUIPass.Record("Group", content, style, position);
			GUIPass.PushClip(GUIPass.ClipKind.Group, position.x, position.y, position.width, position.height, 0);
		}

		public static void EndGroup() {
			GUIPass.PopClip(GUIPass.ClipKind.Group, GUIPass.ClipKind.Area);
		}

		/// <summary>Height of a window's title bar; layout inside windows starts below it.</summary>
		internal const float WindowTitleHeight = 20f;

		internal static Rect DoWindow(int id, Rect rect, WindowFunction func, GUIContent content, GUIStyle style, bool fitContents) {
			// Windows are placed on the screen, whatever group or area is open.
			GUIPass.ClipState outer = GUIPass.Clip;
			GUIPass.ClipState screen = GUIPass.PushClip(GUIPass.ClipKind.Window, -outer.x, -outer.y, rect.width, rect.height, 0);
			screen.window = id;
			GUIControl record = GUIPass.Record("Window", content, style, rect);
			GUIPass.ClipState inner = GUIPass.PushClip(GUIPass.ClipKind.Window, rect.x, rect.y, rect.width, rect.height, WindowTitleHeight);
			GUIPass.LayoutGroup root = inner.groups[0];
			if (fitContents) {
				root.fixedWidth = -1;
				root.fixedHeight = -1;
			}
			try {
				// The window function runs at once, inside this call, so its controls are recorded
				// between the window's own clips; Unity instead defers window functions and runs
				// them after the calling OnGUI code has finished.
				if (func != null) func(id);
			} finally {
				GUIPass.PopClipsTo(inner);
				if (fitContents) {
					rect.width = Math.Max(rect.width, root.Width);
					rect.height = Math.Max(rect.height, WindowTitleHeight + root.Height);
					record.rect = GUIPass.ToScreen(rect);
				}
				GUIPass.PopClipsTo(screen);
			}
			return rect;
		}

		/// <summary>Nothing drags windows in the stand-in.</summary>
		public static void DragWindow(Rect position) { }
	}

	/// <summary>GUI matrix helpers.</summary>
	public class GUIUtility {
		/// <summary>Scales the GUI around a point of the current group.</summary>
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) {
			Vector2 p = GUIPass.Unclip(pivotPoint);
			GUI.matrix = Matrix4x4.TRS(new Vector3(p.x, p.y, 0), Quaternion.identity, new Vector3(scale.x, scale.y, 1))
				* Matrix4x4.TRS(new Vector3(-p.x, -p.y, 0), Quaternion.identity, Vector3.one) * GUI.matrix;
		}

		/// <summary>Rotates the GUI by angle degrees (clockwise on screen) around a point of the current group.</summary>
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) {
			Vector2 p = GUIPass.Unclip(pivotPoint);
			GUI.matrix = Matrix4x4.TRS(new Vector3(p.x, p.y, 0), Quaternion.Euler(0, 0, angle), Vector3.one)
				* Matrix4x4.TRS(new Vector3(-p.x, -p.y, 0), Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}
}
