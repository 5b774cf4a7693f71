// Stand-in for the engine's event data (UnityEngine.EventSystems BaseEventData, PointerEventData,
// RaycastResult): what a handler is told about the event it receives.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	/// <summary>
	/// The event system an event came from, and whether a handler has used it.
	/// </summary>
	public class BaseEventData
	{
		readonly EventSystem eventSystem;

		public BaseEventData(EventSystem eventSystem)
		{
			this.eventSystem = eventSystem;
		}

		public bool used { get; private set; }

		public void Use()
		{
			used = true;
		}

		public GameObject selectedObject
		{
			get { return eventSystem == null ? null : eventSystem.currentSelectedGameObject; }
			set
			{
				if (eventSystem != null)
				{
					eventSystem.SetSelectedGameObject(value, this);
				}
			}
		}
	}

	/// <summary>
	/// A pointer event: which button, where, the objects under the pointer, clicks and scroll.
	/// </summary>
	public class PointerEventData : BaseEventData
	{
		public enum InputButton
		{
			Left = 0,
			Right = 1,
			Middle = 2,
		}

		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}

		public InputButton button { get; set; }

		public Vector2 position { get; set; }

		public Vector2 scrollDelta { get; set; }

		/// <summary>
		/// The time of the last click, from Time.unscaledTime.
		/// </summary>
		public float clickTime { get; set; }

		public int clickCount { get; set; }

		/// <summary>
		/// The objects the pointer is over, nearest first.
		/// </summary>
		public List<GameObject> hovered = new List<GameObject>();

		public bool IsScrolling()
		{
			return scrollDelta.sqrMagnitude > 0f;
		}
	}

	/// <summary>
	/// One object a raycaster found under the pointer.
	/// </summary>
	public struct RaycastResult
	{
		public GameObject gameObject;

		public BaseRaycaster module;

		public float distance;

		public int index;
	}
}
