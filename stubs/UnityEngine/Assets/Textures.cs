// Stand-in for the engine's texture and sprite assets (Texture, Texture2D, Sprite): holders of
// their size, settings and pixels; nothing is uploaded or drawn.
using System;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; }

		public int height { get; protected set; }

		public TextureWrapMode wrapMode { get; set; }

		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

		public float mipMapBias { get; set; }
	}

	public class Texture2D : Texture
	{
		readonly TextureFormat format;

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

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height)
			{
				pixels[y * width + x] = color;
			}
		}

		public void LoadRawTextureData(byte[] data)
		{
			int bytesPerPixel = format == TextureFormat.RGBAFloat ? 16 : 4;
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
					default:
						pixels[i] = new Color32(data[o], data[o + 1], data[o + 2], data[o + 3]);
						break;
				}
			}
		}

		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24)
			{
				return false;
			}
			// Only a PNG's width and height are read from its header and the pixels stay blank;
			// any other data becomes 8 by 8. Unity decodes the image's pixels.
			bool png = data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E && data[3] == 0x47;
			width = png ? (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19] : 8;
			height = png ? (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23] : 8;
			pixels = new Color[width * height];
			return true;
		}

		/// <summary>
		/// Empty in this stub; in Unity, Apply uploads the pixels that were set to the GPU.
		/// </summary>
		public void Apply()
		{
		}
	}

	public enum TextureFormat
	{
		RGBA32 = 4,
		ARGB32 = 5,
		RGBAFloat = 20
	}

	public enum TextureWrapMode
	{
		Repeat,
		Clamp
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

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
		{
			return new Sprite { texture = texture, name = texture?.name ?? string.Empty };
		}
	}
}
