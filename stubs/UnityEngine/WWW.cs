// Stand-in for the Unity engine: WWW (file:// URLs, read at once) and TextAsset.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// A download that is finished when constructed. Only file:// URLs can be read (there is no
	/// network); anything else, or a missing file, ends with an error message.
	/// </summary>
	public class WWW : IDisposable
	{
		private readonly string m_Url;
		private readonly byte[] m_Bytes;
		private readonly string m_Error;

		public WWW(string url)
		{
			m_Url = url;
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

		public string url {
			get { return m_Url; }
		}

		public bool isDone {
			get { return true; }
		}

		public float progress {
			get { return 1f; }
		}

		/// <summary>Null when the file was read, else what went wrong.</summary>
		public string error {
			get { return m_Error; }
		}

		public byte[] bytes {
			get { return m_Bytes; }
		}

		public string text {
			get { return DecodeText(m_Bytes); }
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
					red[i] = new Color(1f, 0f, 0f, 1f);
				tex.SetPixels(red);
			}
		}

		public void Dispose()
		{
		}

		/// <summary>UTF-8, skipping a byte order mark.</summary>
		internal static string DecodeText(byte[] data)
		{
			if (data == null)
				return "";
			int start = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
			return Encoding.UTF8.GetString(data, start, data.Length - start);
		}
	}

	/// <summary>A text or binary asset. Scene builders make one from a file's contents.</summary>
	public class TextAsset : Object
	{
		private readonly string m_Text;
		private readonly byte[] m_Bytes;

		public TextAsset() : this("")
		{
		}

		public TextAsset(string text)
		{
			m_Text = text ?? "";
			m_Bytes = new UTF8Encoding(false).GetBytes(m_Text);
			name = "";
		}

		/// <summary>Raw file contents; `text` is them read as UTF-8.</summary>
		public TextAsset(byte[] bytes)
		{
			m_Bytes = bytes == null ? new byte[0] : (byte[])bytes.Clone();
			m_Text = WWW.DecodeText(m_Bytes);
			name = "";
		}

		public string text {
			get { return m_Text; }
		}

		public byte[] bytes {
			get { return (byte[])m_Bytes.Clone(); }
		}

		public override string ToString()
		{
			return m_Text;
		}
	}
}
