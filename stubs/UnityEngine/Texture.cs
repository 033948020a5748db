// Stand-in for the Unity engine: Texture, Texture2D (pixels, PNG/JPEG loading, PNG encoding), TextureFormat, RenderTexture.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		RGB565 = 7,
		DXT1 = 10,
		DXT5 = 12
	}

	/// <summary>Base of all textures: a named image of a size. Nothing is uploaded or drawn.</summary>
	public class Texture : Object
	{
		[SerializeField] internal int m_Width;
		[SerializeField] internal int m_Height;

		public virtual int width {
			get { return m_Width; }
			set { throw new Exception("Texture.width can not be set"); }
		}

		public virtual int height {
			get { return m_Height; }
			set { throw new Exception("Texture.height can not be set"); }
		}
	}

	/// <summary>A texture with readable pixels, stored bottom row first as Unity does.</summary>
	public class Texture2D : Texture
	{
		[SerializeField] private Color[] m_Pixels;
		[SerializeField] private TextureFormat m_Format;

		public Texture2D(int width, int height)
		{
			m_Format = TextureFormat.RGBA32;
			Allocate(width, height, Color.clear);
		}

		private void Allocate(int w, int h, Color fill)
		{
			if (w < 0 || h < 0)
				throw new ArgumentException("Texture size can not be negative");
			m_Width = w;
			m_Height = h;
			m_Pixels = new Color[w * h];
			Color q = Quantize(fill);
			for (int i = 0; i < m_Pixels.Length; i++)
				m_Pixels[i] = q;
		}

		private bool IsEightBit {
			get { return m_Format == TextureFormat.RGBA32 || m_Format == TextureFormat.ARGB32 || m_Format == TextureFormat.RGB24 || m_Format == TextureFormat.Alpha8; }
		}

		private static float Clamp01(float v)
		{
			return v < 0f ? 0f : (v > 1f ? 1f : v);
		}

		private static float Byte(float v)
		{
			return (float)Math.Round(Clamp01(v) * 255f) / 255f;
		}

		/// <summary>Keeps what the texture's format can hold (8-bit channels, no alpha for RGB24, alpha only for Alpha8).</summary>
		private Color Quantize(Color c)
		{
			switch (m_Format) {
				case TextureFormat.RGB24:
					return new Color(Byte(c.r), Byte(c.g), Byte(c.b), 1f);
				case TextureFormat.Alpha8:
					return new Color(1f, 1f, 1f, Byte(c.a));
				default:
					if (IsEightBit)
						return new Color(Byte(c.r), Byte(c.g), Byte(c.b), Byte(c.a));
					return new Color(Clamp01(c.r), Clamp01(c.g), Clamp01(c.b), Clamp01(c.a));
			}
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_Width || y >= m_Height)
				return;
			m_Pixels[y * m_Width + x] = Quantize(color);
		}

		public void SetPixels(Color[] colors)
		{
			SetPixels(0, 0, m_Width, m_Height, colors);
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (colors == null)
				throw new ArgumentNullException("colors");
			if (colors.Length < blockWidth * blockHeight)
				throw new ArgumentException("Texture2D.SetPixels: the array is smaller than the block");
			if (x < 0 || y < 0 || x + blockWidth > m_Width || y + blockHeight > m_Height)
				throw new ArgumentException("Texture2D.SetPixels: the block is outside the texture");
			for (int row = 0; row < blockHeight; row++)
				for (int col = 0; col < blockWidth; col++)
					m_Pixels[(y + row) * m_Width + x + col] = Quantize(colors[row * blockWidth + col]);
		}

		/// <summary>Uploads to the graphics card in Unity; pixels are already current here.</summary>
		public void Apply()
		{
		}

		/// <summary>Resizes the texture; as in Unity the pixels become undefined (here: clear).</summary>
		public bool Resize(int width, int height)
		{
			Allocate(width, height, Color.clear);
			return true;
		}

		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
		{
			m_Format = format;
			return Resize(width, height);
		}

		/// <summary>
		/// Copies a block of the active render target into the texture. Cameras draw nothing, so
		/// the active RenderTexture (or the screen) holds a blank image.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture rt = RenderTexture.active;
			int w = (int)source.width;
			int h = (int)source.height;
			for (int row = 0; row < h; row++) {
				for (int col = 0; col < w; col++) {
					Color c = rt != null ? rt.GetPixel((int)source.x + col, (int)source.y + row) : Color.black;
					SetPixel(destX + col, destY + row, c);
				}
			}
		}

		/// <summary>Replaces the texture with a PNG or JPEG image (StbImageSharp decodes it). Returns false for other data.</summary>
		public bool LoadImage(byte[] data)
		{
			// Unity reads PNG and JPEG only; StbImageSharp would take BMP, GIF, TGA, PSD and HDR too.
			bool png = data != null && data.Length > 3 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
			bool jpeg = data != null && data.Length > 2 && data[0] == 0xFF && data[1] == 0xD8 && data[2] == 0xFF;
			if (!png && !jpeg)
				return false;
			ImageResult image;
			try {
				image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			} catch (Exception) {
				return false;
			}
			bool alpha = image.SourceComp == StbImageSharp.ColorComponents.GreyAlpha || image.SourceComp == StbImageSharp.ColorComponents.RedGreenBlueAlpha;
			m_Format = alpha ? TextureFormat.ARGB32 : TextureFormat.RGB24;
			m_Width = image.Width;
			m_Height = image.Height;
			m_Pixels = new Color[m_Width * m_Height];
			// StbImageSharp's rows go top-down, Unity's bottom-up.
			for (int y = 0; y < m_Height; y++) {
				for (int x = 0; x < m_Width; x++) {
					int i = 4 * ((m_Height - 1 - y) * m_Width + x);
					m_Pixels[y * m_Width + x] = new Color(image.Data[i] / 255f, image.Data[i + 1] / 255f, image.Data[i + 2] / 255f, image.Data[i + 3] / 255f);
				}
			}
			return true;
		}

		/// <summary>Encodes the pixels as a PNG file (RGBA, or RGB for textures without alpha) with StbImageWriteSharp.</summary>
		public byte[] EncodeToPNG()
		{
			bool alpha = m_Format != TextureFormat.RGB24;
			int channels = alpha ? 4 : 3;
			byte[] top = new byte[m_Width * m_Height * channels];
			for (int y = 0; y < m_Height; y++) {
				for (int x = 0; x < m_Width; x++) {
					Color c = m_Pixels[(m_Height - 1 - y) * m_Width + x];
					int i = channels * (y * m_Width + x);
					top[i] = (byte)Math.Round(Clamp01(c.r) * 255f);
					top[i + 1] = (byte)Math.Round(Clamp01(c.g) * 255f);
					top[i + 2] = (byte)Math.Round(Clamp01(c.b) * 255f);
					if (alpha)
						top[i + 3] = (byte)Math.Round(Clamp01(c.a) * 255f);
				}
			}
			using (MemoryStream png = new MemoryStream()) {
				new ImageWriter().WritePng(top, m_Width, m_Height, alpha ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue, png);
				return png.ToArray();
			}
		}
	}

	/// <summary>A texture that cameras render into. Nothing is drawn, so it holds a blank image.</summary>
	public class RenderTexture : Texture
	{
		private Color[] blank;

		public static RenderTexture active { get; set; }

		public RenderTexture(int width, int height, int depth)
		{
			m_Width = width;
			m_Height = height;
		}

		/// <summary>What a camera leaves in the texture: its clear colour, or black.</summary>
		internal void Clear(Color color)
		{
			int n = Math.Max(0, m_Width * m_Height);
			if (blank == null || blank.Length != n)
				blank = new Color[n];
			for (int i = 0; i < n; i++)
				blank[i] = color;
		}

		internal Color GetPixel(int x, int y)
		{
			if (blank == null || x < 0 || y < 0 || x >= m_Width || y >= m_Height || blank.Length != m_Width * m_Height)
				return Color.black;
			return blank[y * m_Width + x];
		}
	}
}
