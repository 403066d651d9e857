// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture, WebCamTexture and Sprite (Unity 4.6 engine): real pixel arrays (row 0 at the bottom), PNG encode and decode.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }
	public enum TextureWrapMode { Repeat, Clamp }

	public class Texture : Object
	{
		internal int w, h;
		internal Color[] px;
		public TextureWrapMode wrapMode;

		public int width { get { return w; } set { w = value; px = null; } }
		public int height { get { return h; } set { h = value; px = null; } }

		internal Color[] Pixels { get { if (px == null || px.Length != w * h) px = new Color[w * h]; return px; } }

		internal Color Sample(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Repeat) { x = ((x % w) + w) % w; y = ((y % h) + h) % h; }
			return Pixels[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)];
		}

		internal void Fill(Color c) { Array.Fill(Pixels, c); }

		internal void Draw(float x0, float y0, float x1, float y1, Color c, Texture tex, bool erase)
		{
			Color[] p = Pixels;
			bool textured = tex != null && tex.px != null && tex.w > 0 && tex.h > 0;
			int i0 = Math.Max(0, (int)Math.Ceiling(x0 - 0.5f)), i1 = Math.Min(w, (int)Math.Ceiling(x1 - 0.5f));
			int j0 = Math.Max(0, (int)Math.Ceiling(y0 - 0.5f)), j1 = Math.Min(h, (int)Math.Ceiling(y1 - 0.5f));
			for (int j = j0; j < j1; j++)
				for (int i = i0; i < i1; i++)
				{
					Color s = textured ? c * tex.Sample((int)((i + 0.5f - x0) / (x1 - x0) * tex.w), (int)((j + 0.5f - y0) / (y1 - y0) * tex.h)) : c;
					Color d = p[j * w + i];
					float a = Mathf.Clamp01(s.a);
					if (erase)
						d.a *= 1f - a;
					else
						d = new Color(s.r * a + d.r * (1f - a), s.g * a + d.g * (1f - a), s.b * a + d.b * (1f - a), a + d.a * (1f - a));
					p[j * w + i] = d;
				}
		}
	}

	public class Texture2D : Texture
	{
		public TextureFormat format;

		Texture2D() { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { w = width; h = height; this.format = format; }

		Color Fix(Color c) { if (format == TextureFormat.RGB24 || format == TextureFormat.RGB565) c.a = 1f; return c; }

		public Color GetPixel(int x, int y) { return Sample(x, y); }
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < w && y < h) Pixels[y * w + x] = Fix(color); }
		public Color[] GetPixels() { return (Color[])Pixels.Clone(); }
		/// <summary>
		/// Empty here because pixels are read straight from the array; Unity uploads the changed
		/// pixels to the GPU at this point, and both arguments are ignored.
		/// </summary>
		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
		public bool Resize(int width, int height) { w = width; h = height; px = null; return true; }

		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			RenderTexture rt = RenderTexture.active;
			if (rt == null)
				return;
			Color[] from = rt.Pixels;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
				{
					int sx = (int)source.x + x, sy = (int)source.y + y;
					if (sx >= 0 && sy >= 0 && sx < rt.w && sy < rt.h)
						SetPixel(destX + x, destY + y, from[sy * rt.w + sx]);
				}
		}

		public byte[] EncodeToPNG()
		{
			MemoryStream data = new MemoryStream(), png = new MemoryStream(), head = new MemoryStream();
			using (ZLibStream z = new ZLibStream(data, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + 4 * w];
				for (int y = h - 1; y >= 0; y--)
				{
					for (int x = 0; x < w; x++)
					{
						Color32 c = Pixels[y * w + x];
						row[1 + 4 * x] = c.r; row[2 + 4 * x] = c.g; row[3 + 4 * x] = c.b; row[4 + 4 * x] = c.a;
					}
					z.Write(row);
				}
			}
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			Int(head, w); Int(head, h);
			head.Write(new byte[] { 8, 6, 0, 0, 0 });
			Chunk(png, "IHDR", head.ToArray());
			Chunk(png, "IDAT", data.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static uint[] crcTable;
		static void Int(Stream s, int v) { s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }); }
		static int Int(byte[] d, int o) { return d[o] << 24 | d[o + 1] << 16 | d[o + 2] << 8 | d[o + 3]; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			if (crcTable == null)
			{
				crcTable = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++)
						c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
					crcTable[n] = c;
				}
			}
			byte[] body = new byte[data.Length + 4];
			Encoding.ASCII.GetBytes(type).CopyTo(body, 0);
			data.CopyTo(body, 4);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body)
				crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			Int(s, data.Length);
			s.Write(body);
			Int(s, (int)~crc);
		}

		public bool LoadImage(byte[] data)
		{
			// Only PNG data is accepted, and only with 8-bit samples, no interlacing, and grey,
			// grey-alpha, RGB or RGBA pixels; Unity also decodes JPG, which gives false here.
			if (data == null || data.Length < 8 || Encoding.ASCII.GetString(data, 1, 3) != "PNG")
				return false;
			int width = 0, height = 0, ch = 0;
			MemoryStream idat = new MemoryStream();
			for (int o = 8; o + 8 <= data.Length; o += Int(data, o) + 12)
			{
				string type = Encoding.ASCII.GetString(data, o + 4, 4);
				if (type == "IHDR")
				{
					width = Int(data, o + 8);
					height = Int(data, o + 12);
					int kind = data[o + 17];
					ch = data[o + 16] != 8 || data[o + 20] != 0 ? 0 : kind == 0 ? 1 : kind == 2 ? 3 : kind == 4 ? 2 : kind == 6 ? 4 : 0;
				}
				else if (type == "IDAT")
					idat.Write(data, o + 8, Int(data, o));
			}
			if (ch == 0 || width <= 0 || height <= 0)
				return false;
			MemoryStream raw = new MemoryStream();
			idat.Position = 0;
			using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
				z.CopyTo(raw);
			byte[] r = raw.ToArray();
			int stride = width * ch;
			byte[] prev = new byte[stride], cur = new byte[stride];
			Resize(width, height);
			format = ch % 2 == 0 ? TextureFormat.ARGB32 : TextureFormat.RGB24;
			Color[] p = Pixels;
			for (int y = 0; y < height; y++)
			{
				int f = r[y * (stride + 1)];
				Array.Copy(r, y * (stride + 1) + 1, cur, 0, stride);
				for (int i = 0; i < stride; i++)
				{
					int a = i >= ch ? cur[i - ch] : 0, b = prev[i], c = i >= ch ? prev[i - ch] : 0;
					int e = a + b - c, pa = Math.Abs(e - a), pb = Math.Abs(e - b), pc = Math.Abs(e - c);
					cur[i] += (byte)(f == 1 ? a : f == 2 ? b : f == 3 ? (a + b) / 2 : f == 4 ? (pa <= pb && pa <= pc ? a : pb <= pc ? b : c) : 0);
				}
				for (int x = 0; x < width; x++)
				{
					int i = x * ch;
					p[(height - 1 - y) * width + x] = ch < 3
						? new Color32(cur[i], cur[i], cur[i], ch == 2 ? cur[i + 1] : (byte)255)
						: new Color32(cur[i], cur[i + 1], cur[i + 2], ch == 4 ? cur[i + 3] : (byte)255);
				}
				byte[] t = prev; prev = cur; cur = t;
			}
			return true;
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public int depth;
		public RenderTextureFormat format;

		static RenderTexture() { Engine.OnReset += () => active = null; }
		RenderTexture() { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default) { w = width; h = height; this.depth = depth; this.format = format; }

		/// <summary>
		/// Each call allocates a new texture, while Unity may hand back a pooled one released
		/// earlier.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default) { return new RenderTexture(width, height, depthBuffer, format); }
		public static void ReleaseTemporary(RenderTexture temp) { temp.Release(); }
		public void Release() { px = null; }
	}

	public struct WebCamDevice
	{
		public string name { get; internal set; }
	}

	public class WebCamTexture : Texture
	{
		/// <summary>
		/// A single fixed device is always listed, while Unity lists the cameras actually attached.
		/// </summary>
		public static WebCamDevice[] devices { get { return new[] { new WebCamDevice { name = "Camera" } }; } }
		public string deviceName;
		public int videoRotationAngle;
		public bool videoVerticallyMirrored;
		public bool isPlaying { get; private set; }

		WebCamTexture() { }
		public WebCamTexture(string deviceName) { this.deviceName = deviceName; w = 640; h = 480; }
		/// <summary>
		/// Only the flag is set: no frames ever arrive, so the pixels stay as allocated, while
		/// Unity starts capturing from the device.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	/// <summary>
	/// Empty here, while Unity's Sprite carries a texture, rect and pivot.
	/// </summary>
	public class Sprite : Object { }
}
