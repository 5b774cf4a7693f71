// Stand-in for the engine's texture and sprite assets (Texture, Texture2D, RenderTexture, Sprite):
// holders of their size, settings and pixels; nothing is uploaded or drawn.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }

		public virtual int height { get; set; }

		public TextureWrapMode wrapMode { get; set; }

		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

		public float mipMapBias { get; set; }

		public int anisoLevel { get; set; } = 1;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false)
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
		{
			this.width = width;
			this.height = height;
			format = textureFormat;
			pixels = new Color[width * height];
		}

		public TextureFormat format { get; private set; }

		public static Texture2D whiteTexture
		{
			get
			{
				Texture2D t = new Texture2D(4, 4);
				t.SetPixels(Enumerable.Repeat(Color.white, 16).ToArray());
				return t;
			}
		}

		public static Texture2D blackTexture
		{
			get { return new Texture2D(4, 4); }
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height)
			{
				pixels[y * width + x] = color;
			}
		}

		public Color GetPixel(int x, int y)
		{
			x = Mathf.Clamp(x, 0, width - 1);
			y = Mathf.Clamp(y, 0, height - 1);
			return pixels.Length == 0 ? Color.clear : pixels[y * width + x];
		}

		public void SetPixels(Color[] colors)
		{
			Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
		}

		public Color[] GetPixels()
		{
			return (Color[])pixels.Clone();
		}

		public void SetPixels32(Color32[] colors)
		{
			for (int i = 0; i < Math.Min(colors.Length, pixels.Length); i++)
			{
				pixels[i] = colors[i];
			}
		}

		public Color32[] GetPixels32()
		{
			Color32[] result = new Color32[pixels.Length];
			for (int i = 0; i < pixels.Length; i++)
			{
				result[i] = pixels[i];
			}
			return result;
		}

		public void LoadRawTextureData(byte[] data)
		{
			int bytesPerPixel = format == TextureFormat.RGBAFloat ? 16 : format == TextureFormat.RGB24 ? 3 : 4;
			for (int i = 0; i < pixels.Length && (i + 1) * bytesPerPixel <= data.Length; i++)
			{
				int o = i * bytesPerPixel;
				switch (format)
				{
					case TextureFormat.RGBAFloat:
						pixels[i] = new Color(BitConverter.ToSingle(data, o), BitConverter.ToSingle(data, o + 4), BitConverter.ToSingle(data, o + 8), BitConverter.ToSingle(data, o + 12));
						break;
					case TextureFormat.ARGB32:
						pixels[i] = new Color32(data[o + 1], data[o + 2], data[o + 3], data[o]);
						break;
					case TextureFormat.RGB24:
						pixels[i] = new Color32(data[o], data[o + 1], data[o + 2], 255);
						break;
					default:
						pixels[i] = new Color32(data[o], data[o + 1], data[o + 2], data[o + 3]);
						break;
				}
			}
		}

		public bool LoadImage(byte[] data)
		{
			return LoadImage(data, false);
		}

		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			if (data == null || data.Length < 24)
			{
				return false;
			}
			if (data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E && data[3] == 0x47)
			{
				Resize((data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19], (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23]);
			}
			else
			{
				Resize(8, 8);
			}
			return true;
		}

		public bool Resize(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
			return true;
		}

		public byte[] EncodeToPNG()
		{
			return new byte[0];
		}

		public void Apply()
		{
		}

		public void Apply(bool updateMipmaps)
		{
		}

		public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
		{
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}

		public static RenderTexture active { get; set; }

		public bool Create()
		{
			return true;
		}

		public void Release()
		{
		}
	}

	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		RGB565 = 7,
		RGBAHalf = 17,
		RGBAFloat = 20
	}

	public enum TextureWrapMode
	{
		Repeat,
		Clamp,
		Mirror,
		MirrorOnce
	}

	public enum FilterMode
	{
		Point,
		Bilinear,
		Trilinear
	}

	public enum SpriteMeshType
	{
		FullRect,
		Tight
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }

		public Rect rect { get; private set; }

		public Vector2 pivot { get; private set; }

		public float pixelsPerUnit { get; private set; } = 100f;

		public Bounds bounds
		{
			get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); }
		}

		public Vector4 border { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return Create(texture, rect, pivot, 100f);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
		{
			return Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, border = border, name = texture?.name ?? string.Empty };
		}
	}
}
