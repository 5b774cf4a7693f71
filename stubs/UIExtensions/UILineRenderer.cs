// Stand-in for the UI extensions' line renderer (UnityEngine.UI.Extensions UILineRenderer), which
// no registry serves: a UI graphic holding the points of a line and the sprite it is drawn with.
// Nothing is drawn.
namespace UnityEngine.UI.Extensions
{
	/// <summary>
	/// A line through the given points in the rect's space, drawn with a sprite.
	/// </summary>
	public class UILineRenderer : Graphic
	{
		/// <summary>
		/// How the sprite lies along the line.
		/// </summary>
		public enum UvLayouts
		{
			Tiled,
			Flipped,
		}

		/// <summary>
		/// The points of the line, two to start with.
		/// </summary>
		public Vector2[] Points = new Vector2[2];

		public Sprite sprite { get; set; }

		public UvLayouts UvLayout { get; set; }
	}
}
