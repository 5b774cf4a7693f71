// Stand-in for the engine's UnityEngine.EventSystems EventSystem, BaseRaycaster and EventTrigger.
// The event system keeps the selected object (telling the old one it was deselected and the new
// one it was selected); pointer events reach nothing by themselves, as no device is read.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	/// <summary>
	/// The selection of the UI: the enabled event system is EventSystem.current.
	/// </summary>
	public class EventSystem : UIBehaviour
	{
		GameObject selected;

		public static EventSystem current { get; set; }

		public GameObject currentSelectedGameObject
		{
			get { return selected; }
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			current = this;
		}

		protected override void OnDisable()
		{
			if (current == this)
			{
				current = null;
			}
			base.OnDisable();
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			SetSelectedGameObject(selected, new BaseEventData(this));
		}

		/// <summary>
		/// Selects the object (null: none), sending OnDeselect to the handlers on the one selected
		/// before and OnSelect to those on the new one.
		/// </summary>
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (this.selected == selected)
			{
				return;
			}
			var previous = this.selected;
			this.selected = selected;
			if (previous != null)
			{
				foreach (var handler in previous.GetComponents<IDeselectHandler>())
				{
					handler.OnDeselect(pointer);
				}
			}
			if (selected != null)
			{
				foreach (var handler in selected.GetComponents<ISelectHandler>())
				{
					handler.OnSelect(pointer);
				}
			}
		}
	}

	/// <summary>
	/// Finds the objects under the pointer for the event system.
	/// </summary>
	public abstract class BaseRaycaster : UIBehaviour
	{
		public abstract Camera eventCamera { get; }

		public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
	}

	public enum EventTriggerType
	{
		PointerEnter = 0,
		PointerExit = 1,
		PointerDown = 2,
		PointerUp = 3,
		PointerClick = 4,
	}

	/// <summary>
	/// Passes the pointer events it receives to the entries listening for that kind of event.
	/// </summary>
	public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
	{
		[System.Serializable]
		public class TriggerEvent : UnityEvent<BaseEventData>
		{
		}

		[System.Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;

			public TriggerEvent callback = new TriggerEvent();
		}

		List<Entry> entries = new List<Entry>();

		public List<Entry> triggers
		{
			get { return entries; }
			set { entries = value; }
		}

		void Execute(EventTriggerType id, BaseEventData eventData)
		{
			foreach (var entry in entries.ToArray())
			{
				if (entry.eventID == id && entry.callback != null)
				{
					entry.callback.Invoke(eventData);
				}
			}
		}

		public virtual void OnPointerEnter(PointerEventData eventData)
		{
			Execute(EventTriggerType.PointerEnter, eventData);
		}

		public virtual void OnPointerExit(PointerEventData eventData)
		{
			Execute(EventTriggerType.PointerExit, eventData);
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			Execute(EventTriggerType.PointerDown, eventData);
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
			Execute(EventTriggerType.PointerUp, eventData);
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			Execute(EventTriggerType.PointerClick, eventData);
		}
	}
}
