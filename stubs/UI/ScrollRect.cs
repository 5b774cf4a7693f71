// Stand-in for the engine's UnityEngine.UI ScrollRect: a view over a content rect with a scroll
// position between 0 and 1 on each axis; scrolling moves that position. Nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// A scrolling view: the normalized positions, the scroll bars that show them, and the
	/// scroll-wheel step.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour, IScrollHandler
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		Vector2 normalized = new Vector2(0f, 1f);

		public ScrollRectEvent onValueChanged = new ScrollRectEvent();

		public RectTransform content { get; set; }

		public bool horizontal { get; set; } = true;

		public bool vertical { get; set; } = true;

		public float scrollSensitivity { get; set; } = 1f;

		public Scrollbar horizontalScrollbar { get; set; }

		public Scrollbar verticalScrollbar { get; set; }

		/// <summary>
		/// 0 at the bottom, 1 at the top.
		/// </summary>
		public float verticalNormalizedPosition
		{
			get { return normalized.y; }
			set { SetNormalized(new Vector2(normalized.x, value)); }
		}

		void SetNormalized(Vector2 value)
		{
			var v = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
			if (v == normalized)
			{
				return;
			}
			normalized = v;
			if (horizontalScrollbar != null)
			{
				horizontalScrollbar.value = v.x;
			}
			if (verticalScrollbar != null)
			{
				verticalScrollbar.value = v.y;
			}
			onValueChanged.Invoke(v);
		}

		/// <summary>
		/// Moves the view by the wheel's scroll delta times the sensitivity, measured against the
		/// part of the content that lies outside the view.
		/// </summary>
		public virtual void OnScroll(PointerEventData data)
		{
			if (!IsActive())
			{
				return;
			}
			var delta = data.scrollDelta;
			delta.y *= -1f;
			if (vertical && !horizontal && Math.Abs(delta.x) > Math.Abs(delta.y))
			{
				delta.y = delta.x;
			}
			if (horizontal && !vertical && Math.Abs(delta.y) > Math.Abs(delta.x))
			{
				delta.x = delta.y;
			}
			var hidden = HiddenSize();
			var position = normalized;
			if (horizontal && hidden.x > 0f)
			{
				position.x += delta.x * scrollSensitivity / hidden.x;
			}
			if (vertical && hidden.y > 0f)
			{
				position.y -= delta.y * scrollSensitivity / hidden.y;
			}
			SetNormalized(position);
		}

		Vector2 HiddenSize()
		{
			if (content == null)
			{
				return Vector2.zero;
			}
			var view = transform as RectTransform;
			var viewSize = view != null ? view.rect.size : Vector2.zero;
			var contentSize = content.rect.size;
			return new Vector2(Math.Max(contentSize.x - viewSize.x, 0f), Math.Max(contentSize.y - viewSize.y, 0f));
		}
	}
}
