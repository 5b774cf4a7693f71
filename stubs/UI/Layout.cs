// Stand-in for the engine's UI layout components (UnityEngine.UI LayoutGroup,
// HorizontalOrVerticalLayoutGroup, HorizontalLayoutGroup, GridLayoutGroup, LayoutElement): the
// settings a layout reads. The layout is not computed, as nothing is drawn; a subclass's
// CalculateLayoutInputHorizontal still runs when called.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Lays out the child rects: padding and the alignment of the children.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public abstract class LayoutGroup : UIBehaviour
	{
		RectOffset paddingValue = new RectOffset();

		public RectOffset padding
		{
			get { return paddingValue; }
			set { paddingValue = value; }
		}

		public TextAnchor childAlignment { get; set; }

		protected RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}

		public virtual void CalculateLayoutInputHorizontal()
		{
		}
	}

	/// <summary>
	/// Lays the children out in one row or column.
	/// </summary>
	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public bool childForceExpandWidth { get; set; } = true;
	}

	/// <summary>
	/// Lays the children out in a row.
	/// </summary>
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}

	/// <summary>
	/// Lays the children out in a grid of cells of one size, with spacing between them.
	/// </summary>
	public class GridLayoutGroup : LayoutGroup
	{
		public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);

		public Vector2 spacing { get; set; }
	}

	/// <summary>
	/// The sizes a layout gives this element.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public class LayoutElement : UIBehaviour
	{
		public virtual float minWidth { get; set; } = -1f;

		public virtual float minHeight { get; set; } = -1f;

		public virtual float preferredWidth { get; set; } = -1f;

		public virtual float preferredHeight { get; set; } = -1f;
	}
}
