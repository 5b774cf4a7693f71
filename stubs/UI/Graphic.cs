// Stand-in for the engine's UI graphics (UnityEngine.UI Graphic, Image, RawImage, Text): components holding what a UI element shows (colour, sprite, texture, text). Nothing is
// drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// A UI element that shows something: its colour, material and whether it takes pointer hits.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		Color colorValue = Color.white;

		public virtual Color color
		{
			get { return colorValue; }
			set { colorValue = value; }
		}

		public virtual Material material { get; set; }

		public virtual bool raycastTarget { get; set; } = true;

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}
	}

	/// <summary>
	/// Shows a sprite, whole or filled in part.
	/// </summary>
	public class Image : Graphic
	{
		public enum Type
		{
			Simple = 0,
			Sliced = 1,
			Tiled = 2,
			Filled = 3,
		}

		float fill = 1f;

		public Sprite sprite { get; set; }

		public Type type { get; set; }

		/// <summary>
		/// The filled share of a Filled image, kept between 0 and 1.
		/// </summary>
		public float fillAmount
		{
			get { return fill; }
			set { fill = Mathf.Clamp01(value); }
		}
	}

	/// <summary>
	/// Shows a texture.
	/// </summary>
	public class RawImage : Graphic
	{
		public Texture texture { get; set; }
	}

	/// <summary>
	/// Shows a text.
	/// </summary>
	public class Text : Graphic
	{
		public virtual string text { get; set; } = string.Empty;

		public int fontSize { get; set; } = 14;
	}
}
