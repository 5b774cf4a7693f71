// Stand-in for the UI extensions' reorderable list (UnityEngine.UI.Extensions ReorderableList),
// which no registry serves: a list whose items can be dragged into another order, the dragged
// item lying on the list's canvas. No pointer is read, so nothing is dragged.
namespace UnityEngine.UI.Extensions
{
	/// <summary>
	/// A list of items that can be dragged into another order.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public class ReorderableList : MonoBehaviour
	{
		/// <summary>
		/// The canvas a dragged item is placed on: the nearest one above the list.
		/// </summary>
		public virtual Canvas GetCanvas()
		{
			return GetComponentInParent<Canvas>();
		}
	}
}
