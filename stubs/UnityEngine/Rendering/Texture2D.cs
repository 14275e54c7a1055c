// Stand-in for Unity's UnityEngine.Texture2D: real RGBA pixels, ReadPixels from the active render texture, a real PNG.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		Color32[] pixels = new Color32[0];
		public TextureFormat format = TextureFormat.RGBA32;

		protected Texture2D()
		{
		}

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		/// <summary>
		/// mipmap is ignored here and only one level is kept; Unity also allocates mip levels.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			pixels = new Color32[width * height];
		}

		/// <summary>
		/// Points outside the texture are dropped here; Unity clamps or repeats them by the
		/// texture's wrap mode.
		/// </summary>
		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && x < width && y >= 0 && y < height)
			{
				pixels[y * width + x] = color;
			}
		}

		// Copies the source rectangle of RenderTexture.active (a blank screen when none) to (destX, destY).
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			RenderTexture rt = RenderTexture.active;
			for (int y = 0; y < (int)source.height; y++)
			{
				for (int x = 0; x < (int)source.width; x++)
				{
					int sx = (int)source.x + x, sy = (int)source.y + y;
					bool inside = rt != null && sx >= 0 && sx < rt.width && sy >= 0 && sy < rt.height;
					SetPixel(destX + x, destY + y, inside ? rt.pixels[sy * rt.width + sx] : new Color32(0, 0, 0, 255));
				}
			}
		}

		public void Apply()
		{
		}

		// RGBA 8-bit PNG, rows top first; textures without alpha are written opaque.
		public byte[] EncodeToPNG()
		{
			byte[] raw = new byte[height * (width * 4 + 1)];
			int i = 0;
			for (int y = height - 1; y >= 0; y--)
			{
				raw[i++] = 0;
				for (int x = 0; x < width; x++)
				{
					Color32 c = pixels[y * width + x];
					raw[i++] = c.r;
					raw[i++] = c.g;
					raw[i++] = c.b;
					raw[i++] = format == TextureFormat.RGB24 ? (byte)255 : c.a;
				}
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true))
			{
				zs.Write(raw, 0, raw.Length);
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			BigEndian(header, 0, (uint)width);
			BigEndian(header, 4, (uint)height);
			header[8] = 8;
			header[9] = 6;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(MemoryStream png, string type, byte[] data)
		{
			byte[] buffer = new byte[data.Length + 12];
			BigEndian(buffer, 0, (uint)data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, buffer, 4);
			Array.Copy(data, 0, buffer, 8, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < data.Length + 8; i++)
			{
				crc ^= buffer[i];
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
				}
			}
			BigEndian(buffer, data.Length + 8, ~crc);
			png.Write(buffer, 0, buffer.Length);
		}

		static void BigEndian(byte[] b, int at, uint v)
		{
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}
	}
}
