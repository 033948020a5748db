// Stand-in for the Unity engine: WWW (file:// URLs, read at once) and TextAsset.
using System;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// A download that is finished when constructed. Only file:// URLs can be read (there is no
	/// network); anything else, or a missing file, ends with an error message.
	/// </summary>
	public class WWW
	{
		private readonly byte[] m_Bytes;
		private readonly string m_Error;

		public WWW(string url)
		{
			m_Bytes = new byte[0];
			if (url == null) {
				m_Error = "URL is null";
				return;
			}
			if (!url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) {
				m_Error = "Couldn't resolve host: only file:// URLs can be read here";
				return;
			}
			string path = url.Substring("file://".Length);
			if (!File.Exists(path) && path.IndexOf('%') >= 0 && File.Exists(Uri.UnescapeDataString(path)))
				path = Uri.UnescapeDataString(path);
			try {
				m_Bytes = File.ReadAllBytes(path);
			} catch (Exception e) {
				if (e is FileNotFoundException || e is DirectoryNotFoundException)
					m_Error = "Couldn't open file " + path;
				else
					m_Error = e.Message;
				m_Bytes = new byte[0];
			}
		}

		public bool isDone {
			get { return true; }
		}

		/// <summary>Null when the file was read, else what went wrong.</summary>
		public string error {
			get { return m_Error; }
		}

		/// <summary>A new texture from the data each time; data that is no image gives the 8x8 placeholder Unity shows.</summary>
		public Texture2D texture {
			get {
				Texture2D t = new Texture2D(2, 2);
				LoadImageIntoTexture(t);
				return t;
			}
		}

		public void LoadImageIntoTexture(Texture2D tex)
		{
			if (tex == null)
				return;
			if (!tex.LoadImage(m_Bytes)) {
				tex.Resize(8, 8);
				Color[] red = new Color[64];
				for (int i = 0; i < red.Length; i++)
					red[i] = Color.red;
				tex.SetPixels(red);
			}
		}
	}

	/// <summary>A text asset. Scene builders make one from a file's contents.</summary>
	public class TextAsset : Object
	{
		private readonly string m_Text;

		public TextAsset(string text)
		{
			m_Text = text ?? "";
			name = "";
		}

		public string text {
			get { return m_Text; }
		}

		public override string ToString()
		{
			return m_Text;
		}
	}
}
