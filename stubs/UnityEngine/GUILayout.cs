// Stand-in for the Unity engine: the automatic-layout GUI (GUILayout, GUILayoutOption, GUILayoutUtility) over a simple flow layout.
using System;

namespace UnityEngine {
	/// <summary>A fixed width or height asked of a layout control or group.</summary>
	public sealed class GUILayoutOption {
		internal enum Kind { Width, Height }

		internal Kind kind;
		internal float value;

		internal GUILayoutOption(Kind kind, float value) {
			this.kind = kind;
			this.value = value;
		}

		/// <summary>Applies the Width and Height options found to w and h.</summary>
		internal static void Apply(GUILayoutOption[] options, ref float w, ref float h) {
			if (options == null) return;
			foreach (GUILayoutOption o in options) {
				if (o == null) continue;
				if (o.kind == Kind.Width) w = o.value;
				else h = o.value;
			}
		}
	}

	/// <summary>
	/// Controls placed by a simple flow layout: left to right inside horizontal groups, else top to bottom, starting at the
	/// top left of the current area, group, scroll view or window. A control's size is its Width/Height options, else its
	/// style's fixed size, else an estimate from its content (GUIStyle.CalcSize). FlexibleSpace takes no room.
	/// </summary>
	public class GUILayout {
		/// <summary>Text fields and sliders are at least this wide (Unity stretches them).</summary>
		const float MinFieldWidth = 100f;

		public static GUILayoutOption Width(float width) { return new GUILayoutOption(GUILayoutOption.Kind.Width, width); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(GUILayoutOption.Kind.Height, height); }

		static Rect Place(GUIContent content, GUIStyle style, GUILayoutOption[] options, float minWidth) {
			Vector2 size = (style ?? GUIStyle.none).CalcSize(content);
			float w = Math.Max(size.x, minWidth), h = size.y;
			GUILayoutOption.Apply(options, ref w, ref h);
			return GUIPass.Group.Next(w, h);
		}

		// ---- Label, Box, Button ----

		public static void Label(string text, params GUILayoutOption[] options) { Label(GUIContent.Of(text), GUI.skin.label, options); }
		public static void Label(Texture image, params GUILayoutOption[] options) { Label(GUIContent.Of(image), GUI.skin.label, options); }
		public static void Label(GUIContent content, params GUILayoutOption[] options) { Label(content, GUI.skin.label, options); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { Label(GUIContent.Of(text), style, options); }
		public static void Label(Texture image, GUIStyle style, params GUILayoutOption[] options) { Label(GUIContent.Of(image), style, options); }
		public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) {
			GUIPass.Record("Label", content, style, Place(content, style, options, 0));
		}

		public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { Box(GUIContent.Of(text), style, options); }
		public static void Box(Texture image, GUIStyle style, params GUILayoutOption[] options) { Box(GUIContent.Of(image), style, options); }
		public static void Box(GUIContent content, GUIStyle style, params GUILayoutOption[] options) {
			GUIPass.Record("Box", content, style, Place(content, style, options, 0));
		}

		public static bool Button(string text, params GUILayoutOption[] options) { return Button(GUIContent.Of(text), GUI.skin.button, options); }
		public static bool Button(Texture image, params GUILayoutOption[] options) { return Button(GUIContent.Of(image), GUI.skin.button, options); }
		public static bool Button(GUIContent content, params GUILayoutOption[] options) { return Button(content, GUI.skin.button, options); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return Button(GUIContent.Of(text), style, options); }
		public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options) { return Button(GUIContent.Of(image), style, options); }
		public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) {
			return GUIPass.TakeClick(GUIPass.Record("Button", content, style, Place(content, style, options, 0)));
		}

		// ---- Toggle, TextField, HorizontalSlider, Toolbar, SelectionGrid ----

		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) {
			return Toggle(value, text, GUI.skin.toggle, options);
		}

		public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) {
			GUIContent content = GUIContent.Of(text);
			return GUI.DoToggle(Place(content, style, options, 0), value, content, style);
		}

		public static string TextField(string text, params GUILayoutOption[] options) {
			string typed;
			if (GUIPass.TakeTyped(out typed)) text = typed;
			GUIStyle style = GUI.skin.textField;
			// Typed text was taken above, so the field records it and returns it unchanged.
			return GUI.DoTextField(Place(GUIContent.Of(text), style, options, MinFieldWidth), text, style);
		}

		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) {
			GUIStyle style = GUI.skin.horizontalSlider;
			Vector2 size = style.CalcSize(null);
			float w = style.fixedWidth > 0 ? size.x : MinFieldWidth, h = size.y;
			GUILayoutOption.Apply(options, ref w, ref h);
			return GUI.DoSlider(GUIPass.Group.Next(w, h), value, leftValue, rightValue, style);
		}

		public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options) {
			return Toolbar(selected, texts, GUI.skin.button, options);
		}

		public static int Toolbar(int selected, string[] texts, GUIStyle style, params GUILayoutOption[] options) {
			GUIContent[] contents = GUI.Contents(texts);
			return Grid("Toolbar", selected, contents, Math.Max(1, contents.Length), style, options);
		}

		public static int SelectionGrid(int selected, GUIContent[] contents, int xCount, params GUILayoutOption[] options) {
			return Grid("SelectionGrid", selected, contents, xCount, GUI.skin.button, options);
		}

		public static int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style, params GUILayoutOption[] options) {
			return Grid("SelectionGrid", selected, GUI.Contents(texts), xCount, style, options);
		}

		// Cells all take the size of the largest one unless the options size the whole grid.
		static int Grid(string kind, int selected, GUIContent[] contents, int xCount, GUIStyle style, GUILayoutOption[] options) {
			if (contents == null) contents = new GUIContent[0];
			if (xCount < 1) xCount = 1;
			int rows = Math.Max(1, (contents.Length + xCount - 1) / xCount);
			float cellW = 0, cellH = 0;
			foreach (GUIContent c in contents) {
				Vector2 s = (style ?? GUIStyle.none).CalcSize(c);
				cellW = Math.Max(cellW, s.x);
				cellH = Math.Max(cellH, s.y);
			}
			float w = cellW * xCount, h = cellH * rows;
			GUILayoutOption.Apply(options, ref w, ref h);
			return GUI.DoGrid(kind, GUIPass.Group.Next(w, h), selected, contents, xCount, style);
		}

		// ---- spaces ----

		/// <summary>Leaves pixels of room along the current group's flow.</summary>
		public static void Space(float pixels) {
			GUIPass.LayoutGroup g = GUIPass.Group;
			if (g.horizontal) g.Next(pixels, 0);
			else g.Next(0, pixels);
		}

		/// <summary>Takes no room in the stand-in's flow layout.</summary>
		public static void FlexibleSpace() {
			GUIPass.Group.Next(0, 0);
		}

		// ---- areas, groups, scroll views, windows ----

		public static void BeginArea(Rect screenRect) { BeginArea(screenRect, GUIContent.Of(""), GUIStyle.none); }
		public static void BeginArea(Rect screenRect, GUIStyle style) { BeginArea(screenRect, GUIContent.Of(""), style); }
		public static void BeginArea(Rect screenRect, string text, GUIStyle style) { BeginArea(screenRect, GUIContent.Of(text), style); }
		public static void BeginArea(Rect screenRect, GUIContent content, GUIStyle style) {
			if (style != null && style != GUIStyle.none || content != null && content.text.Length > 0) {
				GUIPass.Record("Area", content, style, screenRect);
			}
			GUIPass.PushClip(GUIPass.ClipKind.Area, screenRect.x, screenRect.y, screenRect.width, screenRect.height, 0);
		}

		public static void EndArea() {
			GUIPass.PopClip(GUIPass.ClipKind.Area, GUIPass.ClipKind.Group);
		}

		public static void BeginHorizontal(params GUILayoutOption[] options) { BeginGroup(true, GUIStyle.none, options); }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { BeginGroup(true, style, options); }
		public static void EndHorizontal() { EndGroup(); }

		public static void BeginVertical(params GUILayoutOption[] options) { BeginGroup(false, GUIStyle.none, options); }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { BeginGroup(false, style, options); }
		public static void EndVertical() { EndGroup(); }

		// A group given a style is recorded as a control ("Horizontal"/"Vertical"), its rect set when it ends.
		static void BeginGroup(bool horizontal, GUIStyle style, GUILayoutOption[] options) {
			GUIPass.LayoutGroup parent = GUIPass.Group;
			GUIPass.LayoutGroup g = new GUIPass.LayoutGroup();
			g.horizontal = horizontal;
			g.x = parent.NextX;
			g.y = parent.NextY;
			float w = -1, h = -1;
			GUILayoutOption.Apply(options, ref w, ref h);
			g.fixedWidth = w;
			g.fixedHeight = h;
			if (style != null && style != GUIStyle.none) {
				g.record = GUIPass.Record(horizontal ? "Horizontal" : "Vertical", GUIContent.Of(""), style, new Rect(g.x, g.y, 0, 0));
			}
			GUIPass.Clip.groups.Add(g);
		}

		static void EndGroup() {
			GUIPass.ClipState c = GUIPass.Clip;
			if (c.groups.Count <= 1) return;
			GUIPass.LayoutGroup g = c.groups[c.groups.Count - 1];
			c.groups.RemoveAt(c.groups.Count - 1);
			Rect r = c.groups[c.groups.Count - 1].Next(g.Width, g.Height);
			if (g.record != null) g.record.rect = GUIPass.ToScreen(r);
		}

		/// <summary>The view takes the size of its contents (or its options) in the layout, so all of them show; nothing
		/// scrolls it, and its contents are shifted by the position given.</summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) {
			GUIPass.LayoutGroup parent = GUIPass.Group;
			float x = parent.NextX, y = parent.NextY;
			GUIPass.ClipState c = GUIPass.PushClip(GUIPass.ClipKind.Scroll, x - scrollPosition.x, y - scrollPosition.y, -1, -1, 0);
			c.scroll = scrollPosition;
			c.scrollParent = parent;
			c.scrollOptions = options;
			return scrollPosition;
		}

		public static void EndScrollView() {
			GUIPass.ClipState c = GUIPass.PopClip(GUIPass.ClipKind.Scroll, GUIPass.ClipKind.Scroll);
			if (c == null) return;
			GUIPass.LayoutGroup content = c.groups[0];
			float w = content.Width, h = content.Height;
			GUILayoutOption.Apply(c.scrollOptions, ref w, ref h);
			c.scrollParent.Next(w, h);
		}

		/// <summary>A window laid out inside: calls func at once and returns rect grown to fit the contents.</summary>
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) {
			float w = screenRect.width, h = screenRect.height;
			GUILayoutOption.Apply(options, ref w, ref h);
			screenRect.width = w;
			screenRect.height = h;
			return GUI.DoWindow(id, screenRect, func, GUIContent.Of(text), GUI.skin.window, true);
		}
	}

	/// <summary>Rects of the layout, in the coordinates of the current area, group, scroll view or window.</summary>
	public class GUILayoutUtility {
		/// <summary>The rect of the last control, space or group placed in the current layout group.</summary>
		public static Rect GetLastRect() {
			GUIPass.LayoutGroup g = GUIPass.Group;
			return g.hasLast ? g.last : new Rect(0, 0, 1, 1);
		}

		/// <summary>Takes room for content in that style from the layout without drawing anything.</summary>
		public static Rect GetRect(GUIContent content, GUIStyle style, params GUILayoutOption[] options) {
			Vector2 size = (style ?? GUIStyle.none).CalcSize(content);
			float w = size.x, h = size.y;
			GUILayoutOption.Apply(options, ref w, ref h);
			return GUIPass.Group.Next(w, h);
		}
	}
}
