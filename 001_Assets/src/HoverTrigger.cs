/*
 * Turns pointer enter and exit on a UI element into three optional UnityEvents: one when the hover
 * starts, one every frame while hovered, and one when the hover ends. Each event fires only when
 * its Send flag is set. Disabling the component while it is hovered still sends the end event, so
 * listeners get a matching end.
 */
using DravaRix;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

[RequireComponent(typeof(RectTransform))]
public class HoverTrigger : UIBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	[System.Serializable] public class HoverEvent : UnityEvent {}

	public bool SendOnHoverStart;
	public bool SendOnHover;
	public bool SendOnHoverEnd;

	[VisibleIf("SendOnHoverStart", Yields.True)]
	public HoverEvent OnHoverStart;
	[VisibleIf("SendOnHover", Yields.True)]
	public HoverEvent OnHover;
	[VisibleIf("SendOnHoverEnd", Yields.True)]
	public HoverEvent OnHoverEnd;

	private bool _hovering;

	protected override void OnEnable()
	{
		_hovering = false;
	}

	protected override void OnDisable()
	{
		if (_hovering && SendOnHoverEnd)
		{
			OnHoverEnd.Invoke();
		}

		_hovering = false;
	}

	private void Update()
	{
		// Runs once per frame while the pointer is over the element.
		if (_hovering && SendOnHover)
		{
			OnHover.Invoke();
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (SendOnHoverStart)
		{
			OnHoverStart.Invoke();
		}

		// Set after the start event, so listeners of OnHoverStart run before per-frame hover
		// events begin.
		_hovering = true;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if (SendOnHoverEnd)
		{
			OnHoverEnd.Invoke();
		}
		_hovering = false;
	}
}
