using System.Collections.Generic;
using UnityEngine;

namespace DravaRix.UnityExtensions
{
	/// <summary>
	/// Extension methods for Transform.
	/// </summary>
	public static class XTransform
	{
		/// <summary>
		/// The parent, its parent and so on up to the root; the transform itself is not included.
		/// </summary>
		public static IEnumerable<Transform> Ancestors(this Transform transform)
		{
			for (var ancestor = transform.parent; ancestor != null; ancestor = ancestor.parent)
				yield return ancestor;
		}

		/// <summary>
		/// The world position of the middle of the rectangle, whatever its pivot.
		/// </summary>
		public static Vector3 Center(this RectTransform rectTransform)
		{
			return rectTransform.TransformPoint(rectTransform.rect.center);
		}
	}
}
