// Stand-in for the Unity engine: the PNG decoder/encoder and JPEG size reader behind Texture2D.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// <summary>
	/// PNG (all standard colour types and bit depths, plain or Adam7-interlaced) to pixels and
	/// back, and the size of a JPEG image. Pixels are Unity-ordered: bottom row first.
	/// </summary>
	internal static class ImageCodec
	{
		private static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };
		private static uint[] crcTable;

		internal static bool IsPng(byte[] data)
		{
			if (data.Length < 8)
				return false;
			for (int i = 0; i < 8; i++)
				if (data[i] != PngSignature[i])
					return false;
			return true;
		}

		internal static bool IsJpeg(byte[] data)
		{
			return data.Length >= 3 && data[0] == 0xFF && data[1] == 0xD8 && data[2] == 0xFF;
		}

		/// <summary>Reads the frame size from the first SOF marker.</summary>
		internal static bool JpegSize(byte[] data, out int width, out int height)
		{
			width = height = 0;
			int p = 2;
			while (p + 3 < data.Length) {
				if (data[p] != 0xFF) {
					p++;
					continue;
				}
				byte marker = data[p + 1];
				if (marker == 0xFF) {
					p++;
					continue;
				}
				// Markers without a length: TEM, RSTn, SOI, EOI.
				if (marker == 0x01 || (marker >= 0xD0 && marker <= 0xD9)) {
					p += 2;
					continue;
				}
				int length = (data[p + 2] << 8) | data[p + 3];
				bool sof = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
				if (sof) {
					if (p + 8 >= data.Length)
						return false;
					height = (data[p + 5] << 8) | data[p + 6];
					width = (data[p + 7] << 8) | data[p + 8];
					return width > 0 && height > 0;
				}
				if (marker == 0xDA)
					return false;
				p += 2 + length;
			}
			return false;
		}

		private static uint ReadUInt32(byte[] d, int p)
		{
			return ((uint)d[p] << 24) | ((uint)d[p + 1] << 16) | ((uint)d[p + 2] << 8) | d[p + 3];
		}

		internal static bool DecodePng(byte[] data, out int width, out int height, out Color[] pixels, out bool hasAlpha)
		{
			width = height = 0;
			pixels = null;
			hasAlpha = false;
			int bitDepth = 0, colorType = 0, interlace = 0;
			byte[] palette = null;
			byte[] paletteAlpha = null;
			int[] transparentKey = null;
			MemoryStream idat = new MemoryStream();
			int p = 8;
			bool haveHeader = false;
			while (p + 8 <= data.Length) {
				int length = (int)ReadUInt32(data, p);
				if (length < 0 || p + 12 + length > data.Length)
					return false;
				string type = System.Text.Encoding.ASCII.GetString(data, p + 4, 4);
				int body = p + 8;
				switch (type) {
					case "IHDR":
						width = (int)ReadUInt32(data, body);
						height = (int)ReadUInt32(data, body + 4);
						bitDepth = data[body + 8];
						colorType = data[body + 9];
						interlace = data[body + 12];
						haveHeader = true;
						break;
					case "PLTE":
						palette = new byte[length];
						Array.Copy(data, body, palette, 0, length);
						break;
					case "tRNS":
						if (colorType == 3) {
							paletteAlpha = new byte[length];
							Array.Copy(data, body, paletteAlpha, 0, length);
						} else if (colorType == 0 && length >= 2) {
							transparentKey = new int[] { (data[body] << 8) | data[body + 1] };
						} else if (colorType == 2 && length >= 6) {
							transparentKey = new int[] { (data[body] << 8) | data[body + 1], (data[body + 2] << 8) | data[body + 3], (data[body + 4] << 8) | data[body + 5] };
						}
						break;
					case "IDAT":
						idat.Write(data, body, length);
						break;
				}
				p = body + length + 4;
				if (type == "IEND")
					break;
			}
			if (!haveHeader || width <= 0 || height <= 0)
				return false;
			int channels;
			switch (colorType) {
				case 0: channels = 1; break;
				case 2: channels = 3; break;
				case 3: channels = 1; break;
				case 4: channels = 2; break;
				case 6: channels = 4; break;
				default: return false;
			}
			if (colorType == 3 && palette == null)
				return false;
			byte[] raw;
			try {
				idat.Position = 0;
				using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
				using (MemoryStream o = new MemoryStream()) {
					z.CopyTo(o);
					raw = o.ToArray();
				}
			} catch (InvalidDataException) {
				return false;
			}
			hasAlpha = colorType == 4 || colorType == 6 || paletteAlpha != null || transparentKey != null;
			Color[] top = new Color[width * height];
			int bitsPerPixel = channels * bitDepth;
			int bytesPerPixel = Math.Max(1, bitsPerPixel / 8);
			int offset = 0;
			if (interlace == 0) {
				if (!DecodePass(raw, ref offset, width, height, bitsPerPixel, bytesPerPixel, out byte[] rows))
					return false;
				for (int y = 0; y < height; y++)
					for (int x = 0; x < width; x++)
						top[y * width + x] = PixelAt(rows, y, x, width, bitsPerPixel, bitDepth, colorType, palette, paletteAlpha, transparentKey);
			} else {
				int[] startX = { 0, 4, 0, 2, 0, 1, 0 };
				int[] startY = { 0, 0, 4, 0, 2, 0, 1 };
				int[] stepX = { 8, 8, 4, 4, 2, 2, 1 };
				int[] stepY = { 8, 8, 8, 4, 4, 2, 2 };
				for (int pass = 0; pass < 7; pass++) {
					int pw = (width - startX[pass] + stepX[pass] - 1) / stepX[pass];
					int ph = (height - startY[pass] + stepY[pass] - 1) / stepY[pass];
					if (pw <= 0 || ph <= 0)
						continue;
					if (!DecodePass(raw, ref offset, pw, ph, bitsPerPixel, bytesPerPixel, out byte[] rows))
						return false;
					for (int y = 0; y < ph; y++)
						for (int x = 0; x < pw; x++)
							top[(startY[pass] + y * stepY[pass]) * width + startX[pass] + x * stepX[pass]] = PixelAt(rows, y, x, pw, bitsPerPixel, bitDepth, colorType, palette, paletteAlpha, transparentKey);
				}
			}
			pixels = new Color[width * height];
			for (int y = 0; y < height; y++)
				Array.Copy(top, y * width, pixels, (height - 1 - y) * width, width);
			return true;
		}

		/// <summary>Undoes the per-row filters of one image (or interlace pass); rows are returned without filter bytes.</summary>
		private static bool DecodePass(byte[] raw, ref int offset, int w, int h, int bitsPerPixel, int bpp, out byte[] rows)
		{
			int stride = (w * bitsPerPixel + 7) / 8;
			rows = new byte[stride * h];
			if (offset + (stride + 1) * h > raw.Length)
				return false;
			for (int y = 0; y < h; y++) {
				int filter = raw[offset++];
				int r = y * stride;
				for (int i = 0; i < stride; i++) {
					int a = i >= bpp ? rows[r + i - bpp] : 0;
					int b = y > 0 ? rows[r - stride + i] : 0;
					int c = (i >= bpp && y > 0) ? rows[r - stride + i - bpp] : 0;
					int v = raw[offset + i];
					switch (filter) {
						case 0: break;
						case 1: v += a; break;
						case 2: v += b; break;
						case 3: v += (a + b) >> 1; break;
						case 4: v += Paeth(a, b, c); break;
						default: return false;
					}
					rows[r + i] = (byte)v;
				}
				offset += stride;
			}
			return true;
		}

		private static int Paeth(int a, int b, int c)
		{
			int p = a + b - c;
			int pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
			if (pa <= pb && pa <= pc)
				return a;
			return pb <= pc ? b : c;
		}

		/// <summary>Reads sample n of a row as an integer of bitDepth bits.</summary>
		private static int Sample(byte[] rows, int rowStart, int n, int bitDepth)
		{
			switch (bitDepth) {
				case 8:
					return rows[rowStart + n];
				case 16:
					return (rows[rowStart + 2 * n] << 8) | rows[rowStart + 2 * n + 1];
				default:
					int bit = n * bitDepth;
					int shift = 8 - bitDepth - (bit & 7);
					return (rows[rowStart + (bit >> 3)] >> shift) & ((1 << bitDepth) - 1);
			}
		}

		private static Color PixelAt(byte[] rows, int y, int x, int w, int bitsPerPixel, int bitDepth, int colorType, byte[] palette, byte[] paletteAlpha, int[] key)
		{
			int rowStart = y * ((w * bitsPerPixel + 7) / 8);
			float max = (1 << bitDepth) - 1;
			switch (colorType) {
				case 0: {
					int g = Sample(rows, rowStart, x, bitDepth);
					float a = key != null && key[0] == g ? 0f : 1f;
					return new Color(g / max, g / max, g / max, a);
				}
				case 2: {
					int r = Sample(rows, rowStart, 3 * x, bitDepth);
					int g = Sample(rows, rowStart, 3 * x + 1, bitDepth);
					int b = Sample(rows, rowStart, 3 * x + 2, bitDepth);
					float a = key != null && key[0] == r && key[1] == g && key[2] == b ? 0f : 1f;
					return new Color(r / max, g / max, b / max, a);
				}
				case 3: {
					int i = Sample(rows, rowStart, x, bitDepth);
					if (3 * i + 2 >= palette.Length)
						return Color.black;
					float a = paletteAlpha != null && i < paletteAlpha.Length ? paletteAlpha[i] / 255f : 1f;
					return new Color(palette[3 * i] / 255f, palette[3 * i + 1] / 255f, palette[3 * i + 2] / 255f, a);
				}
				case 4: {
					int g = Sample(rows, rowStart, 2 * x, bitDepth);
					int a = Sample(rows, rowStart, 2 * x + 1, bitDepth);
					return new Color(g / max, g / max, g / max, a / max);
				}
				default: {
					int r = Sample(rows, rowStart, 4 * x, bitDepth);
					int g = Sample(rows, rowStart, 4 * x + 1, bitDepth);
					int b = Sample(rows, rowStart, 4 * x + 2, bitDepth);
					int a = Sample(rows, rowStart, 4 * x + 3, bitDepth);
					return new Color(r / max, g / max, b / max, a / max);
				}
			}
		}

		private static byte ToByte(float v)
		{
			if (v <= 0f)
				return 0;
			if (v >= 1f)
				return 255;
			return (byte)Math.Round(v * 255f);
		}

		/// <summary>Writes an 8-bit RGBA (or RGB) PNG; the first row written is the texture's top row.</summary>
		internal static byte[] EncodePng(int width, int height, Color[] pixels, bool alpha)
		{
			int channels = alpha ? 4 : 3;
			int stride = width * channels;
			byte[] raw = new byte[(stride + 1) * height];
			for (int row = 0; row < height; row++) {
				int y = height - 1 - row;
				int o = row * (stride + 1);
				raw[o++] = 0;
				for (int x = 0; x < width; x++) {
					Color c = pixels[y * width + x];
					raw[o++] = ToByte(c.r);
					raw[o++] = ToByte(c.g);
					raw[o++] = ToByte(c.b);
					if (alpha)
						raw[o++] = ToByte(c.a);
				}
			}
			byte[] compressed;
			using (MemoryStream ms = new MemoryStream()) {
				using (ZLibStream z = new ZLibStream(ms, CompressionLevel.Optimal, true))
					z.Write(raw, 0, raw.Length);
				compressed = ms.ToArray();
			}
			using (MemoryStream png = new MemoryStream()) {
				png.Write(PngSignature, 0, 8);
				byte[] header = new byte[13];
				WriteUInt32(header, 0, (uint)width);
				WriteUInt32(header, 4, (uint)height);
				header[8] = 8;
				header[9] = (byte)(alpha ? 6 : 2);
				WriteChunk(png, "IHDR", header);
				WriteChunk(png, "IDAT", compressed);
				WriteChunk(png, "IEND", new byte[0]);
				return png.ToArray();
			}
		}

		private static void WriteUInt32(byte[] d, int p, uint v)
		{
			d[p] = (byte)(v >> 24);
			d[p + 1] = (byte)(v >> 16);
			d[p + 2] = (byte)(v >> 8);
			d[p + 3] = (byte)v;
		}

		private static void WriteChunk(Stream s, string type, byte[] body)
		{
			byte[] len = new byte[4];
			WriteUInt32(len, 0, (uint)body.Length);
			s.Write(len, 0, 4);
			byte[] typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
			s.Write(typeBytes, 0, 4);
			s.Write(body, 0, body.Length);
			uint crc = Crc(0xFFFFFFFFu, typeBytes);
			crc = Crc(crc, body) ^ 0xFFFFFFFFu;
			byte[] c = new byte[4];
			WriteUInt32(c, 0, crc);
			s.Write(c, 0, 4);
		}

		private static uint Crc(uint crc, byte[] bytes)
		{
			if (crcTable == null) {
				uint[] table = new uint[256];
				for (uint n = 0; n < 256; n++) {
					uint c = n;
					for (int k = 0; k < 8; k++)
						c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					table[n] = c;
				}
				crcTable = table;
			}
			foreach (byte b in bytes)
				crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			return crc;
		}
	}
}
