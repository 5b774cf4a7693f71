using UnityEngine;

namespace DravaRix.UnityExtensions
{
	/// <summary>
	/// Colours as the hexadecimal text rich-text colour tags take.
	/// </summary>
	public static class XColor
	{
		/// <summary>
		/// "RRGGBBAA" with no "#", each channel rounded to 0..255: opaque red gives "FF0000FF".
		/// </summary>
		public static string ToStringHexRGBA(this Color color)
		{
			return Channel(color.r) + Channel(color.g) + Channel(color.b) + Channel(color.a);
		}

		/// <summary>
		/// "#RRGGBBAA", ready for a colour tag.
		/// </summary>
		public static string ToHexRGBA(this Color color)
		{
			return "#" + ToStringHexRGBA(color);
		}

		/// <summary>
		/// "RRGGBB" with no "#" and no alpha, for colour tags that keep the text's alpha.
		/// </summary>
		public static string ToStringHexRGB(this Color color)
		{
			return Channel(color.r) + Channel(color.g) + Channel(color.b);
		}

		/// <summary>
		/// A copy of color with alpha a; color itself is a value and stays unchanged.
		/// </summary>
		public static Color SetAlpha(this Color color, float a)
		{
			color.a = a;
			return color;
		}

		private static string Channel(float value)
		{
			return Mathf.RoundToInt(Mathf.Clamp01(value) * 255f).ToString("X2");
		}
	}
}
