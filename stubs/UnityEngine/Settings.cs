// Stand-in for the Unity engine: Screen, QualitySettings, QualityLevel and Gizmos.
using System;

namespace UnityEngine
{
	/// <summary>The game window: 1024x768 windowed unless set, with a fixed list of display modes.</summary>
	public static class Screen
	{
		private static int m_Width = 1024;
		private static int m_Height = 768;
		private static bool m_FullScreen;
		private static bool m_ShowCursor = true;

		private static readonly int[,] modes = {
			{ 640, 480 }, { 800, 600 }, { 1024, 768 }, { 1152, 864 }, { 1280, 720 }, { 1280, 800 },
			{ 1280, 1024 }, { 1366, 768 }, { 1440, 900 }, { 1600, 900 }, { 1680, 1050 }, { 1920, 1080 }
		};

		public static int width {
			get { return m_Width; }
		}

		public static int height {
			get { return m_Height; }
		}

		public static bool fullScreen {
			get { return m_FullScreen; }
			set { m_FullScreen = value; }
		}

		public static bool showCursor {
			get { return m_ShowCursor; }
			set { m_ShowCursor = value; }
		}

		/// <summary>The display's mode: the window's size at 60 Hz.</summary>
		public static Resolution currentResolution {
			get {
				Resolution r = new Resolution();
				r.width = m_Width;
				r.height = m_Height;
				r.refreshRate = 60;
				return r;
			}
		}

		/// <summary>The full-screen modes the display offers, smallest first, all at 60 Hz.</summary>
		public static Resolution[] resolutions {
			get {
				Resolution[] list = new Resolution[modes.GetLength(0)];
				for (int i = 0; i < list.Length; i++) {
					list[i].width = modes[i, 0];
					list[i].height = modes[i, 1];
					list[i].refreshRate = 60;
				}
				return list;
			}
		}

		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			if (width <= 0 || height <= 0)
				return;
			m_Width = width;
			m_Height = height;
			m_FullScreen = fullscreen;
		}

		/// <summary>Back to 1024x768 windowed with the cursor shown (for a fresh run of the harness).</summary>
		internal static void ResetState()
		{
			m_Width = 1024;
			m_Height = 768;
			m_FullScreen = false;
			m_ShowCursor = true;
		}
	}

	public enum QualityLevel
	{
		Fastest = 0,
		Fast = 1,
		Simple = 2,
		Good = 3,
		Beautiful = 4,
		Fantastic = 5
	}

	/// <summary>The chosen quality level; it changes nothing else.</summary>
	public static class QualitySettings
	{
		private static int level = (int)QualityLevel.Good;

		[Obsolete("Use GetQualityLevel and SetQualityLevel")]
		public static QualityLevel currentLevel {
			get { return (QualityLevel)level; }
			set { SetQualityLevel((int)value); }
		}

		public static void SetQualityLevel(int index)
		{
			SetQualityLevel(index, true);
		}

		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			level = Math.Max(0, Math.Min((int)QualityLevel.Fantastic, index));
		}

		internal static void ResetState()
		{
			level = (int)QualityLevel.Good;
		}
	}

	/// <summary>Editor drawing aids; nothing is drawn.</summary>
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}
	}

	/// <summary>For the harness: puts the static state of screen, quality, audio and physics back as at start.</summary>
	internal static class StaticState
	{
		internal static void Reset()
		{
			Screen.ResetState();
			QualitySettings.ResetState();
			AudioListener.ResetState();
			Physics.ResetState();
		}
	}
}
