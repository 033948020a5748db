// Stand-in for the Unity engine: GUI styles and skins (GUIStyle, GUIStyleState, GUISkin, TextAnchor).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum TextAnchor {
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8
	}

	/// <summary>How a style looks in one state of its control.</summary>
	[Serializable]
	public class GUIStyleState {
		public Texture2D background;
		public Color textColor = Color.black;

		internal GUIStyleState Copy() {
			GUIStyleState s = new GUIStyleState();
			s.background = background;
			s.textColor = textColor;
			return s;
		}
	}

	/// <summary>A named look for GUI controls; only the sizes feed the stand-in's layout.</summary>
	[Serializable]
	public class GUIStyle {
		/// <summary>Width (and height) estimated per character and per line of text.</summary>
		internal const float CharWidth = 8f;
		internal const float LineHeight = 20f;

		public string name = "";
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public GUIStyleState focused = new GUIStyleState();
		public GUIStyleState onNormal = new GUIStyleState();
		public GUIStyleState onHover = new GUIStyleState();
		public GUIStyleState onActive = new GUIStyleState();
		public GUIStyleState onFocused = new GUIStyleState();
		public TextAnchor alignment = TextAnchor.UpperLeft;
		/// <summary>Fixed width of controls using the style, 0 for none.</summary>
		public float fixedWidth;
		/// <summary>Fixed height of controls using the style, 0 for none.</summary>
		public float fixedHeight;
		public int fontSize;
		public bool wordWrap;

		static GUIStyle noneStyle;

		public GUIStyle() { }

		/// <summary>A copy of other, its states copied too.</summary>
		public GUIStyle(GUIStyle other) {
			if (other == null) return;
			name = other.name;
			normal = other.normal.Copy();
			hover = other.hover.Copy();
			active = other.active.Copy();
			focused = other.focused.Copy();
			onNormal = other.onNormal.Copy();
			onHover = other.onHover.Copy();
			onActive = other.onActive.Copy();
			onFocused = other.onFocused.Copy();
			alignment = other.alignment;
			fixedWidth = other.fixedWidth;
			fixedHeight = other.fixedHeight;
			fontSize = other.fontSize;
			wordWrap = other.wordWrap;
		}

		internal GUIStyle(string name) {
			this.name = name;
		}

		/// <summary>An empty style, shared.</summary>
		public static GUIStyle none {
			get {
				if (noneStyle == null) noneStyle = new GUIStyle("none");
				return noneStyle;
			}
		}

		/// <summary>The style of that name in the current GUI skin.</summary>
		public static implicit operator GUIStyle(string str) {
			return GUI.skin.GetStyle(str);
		}

		/// <summary>Size of content in this style: the fixed sizes where set, else the image's size beside the text
		/// (8 px a character of the longest line, 20 px a line), at least 20 x 20 when empty.</summary>
		public Vector2 CalcSize(GUIContent content) {
			float w = 0, h = 0;
			Texture image = content != null ? content.image : null;
			string text = content != null ? content.text : null;
			if (image != null) {
				w = image.width;
				h = image.height;
			}
			if (!string.IsNullOrEmpty(text)) {
				string[] lines = text.Replace("\r", "").Split('\n');
				int longest = 0;
				foreach (string line in lines) longest = Math.Max(longest, line.Length);
				w += longest * CharWidth;
				h = Math.Max(h, lines.Length * LineHeight);
			}
			if (w <= 0 && h <= 0) {
				w = LineHeight;
				h = LineHeight;
			}
			if (fixedWidth > 0) w = fixedWidth;
			if (fixedHeight > 0) h = fixedHeight;
			return new Vector2(w, h);
		}

		public override string ToString() {
			return "GUIStyle '" + name + "'";
		}
	}

	/// <summary>A set of GUI styles: the built-in ones under fixed names and custom ones found by their names.</summary>
	public class GUISkin : Object {
		public GUIStyle box = new GUIStyle("box");
		public GUIStyle button = new GUIStyle("button");
		public GUIStyle toggle = new GUIStyle("toggle");
		public GUIStyle label = new GUIStyle("label");
		public GUIStyle textField = new GUIStyle("textfield");
		public GUIStyle textArea = new GUIStyle("textarea");
		public GUIStyle window = new GUIStyle("window");
		public GUIStyle horizontalSlider = new GUIStyle("horizontalslider");
		public GUIStyle horizontalSliderThumb = new GUIStyle("horizontalsliderthumb");
		public GUIStyle verticalSlider = new GUIStyle("verticalslider");
		public GUIStyle verticalSliderThumb = new GUIStyle("verticalsliderthumb");
		public GUIStyle horizontalScrollbar = new GUIStyle("horizontalscrollbar");
		public GUIStyle verticalScrollbar = new GUIStyle("verticalscrollbar");
		public GUIStyle scrollView = new GUIStyle("scrollview");
		public GUIStyle[] customStyles = new GUIStyle[0];

		HashSet<string> warned = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

		/// <summary>The style of that name, case-insensitive: a built-in one, else a custom one. A missing one logs a
		/// warning (once a name and skin) and a fresh style of that name is returned.</summary>
		public GUIStyle GetStyle(string styleName) {
			GUIStyle s = FindStyle(styleName);
			if (s != null) return s;
			if (warned.Add(styleName ?? "")) {
				Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "' " + Event.current.type);
			}
			return new GUIStyle(styleName ?? "");
		}

		/// <summary>The style of that name (case-insensitive), or null.</summary>
		public GUIStyle FindStyle(string styleName) {
			if (styleName == null) return null;
			switch (styleName.ToLowerInvariant()) {
				case "box": return box;
				case "button": return button;
				case "toggle": return toggle;
				case "label": return label;
				case "textfield": return textField;
				case "textarea": return textArea;
				case "window": return window;
				case "horizontalslider": return horizontalSlider;
				case "horizontalsliderthumb": return horizontalSliderThumb;
				case "verticalslider": return verticalSlider;
				case "verticalsliderthumb": return verticalSliderThumb;
				case "horizontalscrollbar": return horizontalScrollbar;
				case "verticalscrollbar": return verticalScrollbar;
				case "scrollview": return scrollView;
			}
			if (customStyles != null) {
				foreach (GUIStyle s in customStyles) {
					if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
				}
			}
			return null;
		}
	}
}
