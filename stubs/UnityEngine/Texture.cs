// Stand-in for Unity's Texture, Texture2D and Sprite: blank pixels of a real size; no drawing.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat { RGBA32, RGB24, ARGB32, ATF_RGB_JPG }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public TextureFormat format = TextureFormat.RGBA32;

		public Texture2D(int width, int height)
		{
			Resize(width, height);
		}

		void Resize(int w, int h)
		{
			width = w;
			height = h;
			pixels = new Color[w * h];
		}

		public Color GetPixel(int x, int y)
		{
			// Coordinates outside the texture are always clamped to the edge in this stub; Unity
			// clamps or repeats them according to the texture's wrap mode.
			x = Mathf.Clamp(x, 0, width - 1);
			y = Mathf.Clamp(y, 0, height - 1);
			return pixels[y * width + x];
		}

		public void SetPixel(int x, int y, Color c)
		{
			if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c;
		}

		public Color[] GetPixels()
		{
			return (Color[])pixels.Clone();
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					block[j * blockWidth + i] = GetPixel(x + i, y + j);
			return block;
		}

		public void SetPixels(Color[] colors)
		{
			Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
		}

		/// <summary>
		/// Unity's Apply uploads the set pixels to the graphics card; this stub has nothing to
		/// upload, so the call does nothing and SetPixel results are already read back by GetPixel.
		/// </summary>
		public void Apply()
		{
		}

		/// <summary>Takes the size of a PNG or JPEG image, and a PNG's title (its tEXt "Title") as the
		/// name; the pixels stay blank.</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == 'P')
			{
				Resize(Big(data, 16, 4), Big(data, 20, 4));
				for (int i = 8; i + 8 <= data.Length; i += 12 + Big(data, i, 4))
				{
					if (System.Text.Encoding.ASCII.GetString(data, i + 4, 4) != "tEXt") continue;
					string text = System.Text.Encoding.Latin1.GetString(data, i + 8, Math.Min(Big(data, i, 4), data.Length - i - 8));
					if (text.StartsWith("Title\0")) name = text.Substring(6);
				}
				return true;
			}
			for (int i = 2; data[0] == 0xFF && data[1] == 0xD8 && i + 9 < data.Length; i += 2 + Big(data, i + 2, 2))
			{
				if (data[i] != 0xFF) return false;
				if (data[i + 1] >= 0xC0 && data[i + 1] <= 0xC3)
				{
					Resize(Big(data, i + 7, 2), Big(data, i + 5, 2));
					format = TextureFormat.ATF_RGB_JPG;
					return true;
				}
			}
			return false;
		}

		static int Big(byte[] d, int at, int n)
		{
			int v = 0;
			for (int i = 0; i < n; i++) v = (v << 8) | d[at + i];
			return v;
		}

		/// <summary>A real PNG of the texture's pixels, with its name as the title.</summary>
		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color32 c = GetPixel(x, y);
					raw.Write(new byte[] { c.r, c.g, c.b, c.a }, 0, 4);
				}
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			Chunk(png, "IHDR", new byte[] { (byte)(width >> 24), (byte)(width >> 16), (byte)(width >> 8), (byte)width, (byte)(height >> 24), (byte)(height >> 16), (byte)(height >> 8), (byte)height, 8, 6, 0, 0, 0 });
			if (!string.IsNullOrEmpty(name)) Chunk(png, "tEXt", System.Text.Encoding.Latin1.GetBytes("Title\0" + name));
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		/// <summary>No JPEG encoder here: the image is stored as PNG, which LoadImage reads back.</summary>
		public byte[] EncodeToJPG()
		{
			return EncodeToPNG();
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] head = { (byte)(data.Length >> 24), (byte)(data.Length >> 16), (byte)(data.Length >> 8), (byte)data.Length };
			s.Write(head, 0, 4);
			byte[] body = new byte[4 + data.Length];
			System.Text.Encoding.ASCII.GetBytes(type).CopyTo(body, 0);
			data.CopyTo(body, 4);
			s.Write(body, 0, body.Length);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			crc ^= 0xFFFFFFFF;
			s.Write(new byte[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc }, 0, 4);
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, name = texture == null ? "" : texture.name };
		}
	}
}
