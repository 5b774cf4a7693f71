namespace Assets.Code.Components.UI {
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Relays IEventSystemHandler events from the UI to the
/// board handler to pass on.
/// </summary>
public class BoardUIEventRelay : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler, IEndDragHandler, IScrollHandler {
	/// <summary>
	/// Must be assigned in the inspector; every relayed event dereferences it.
	/// </summary>
	public BoardEventHandler Board;

	public void OnPointerDown(PointerEventData eventData) {
		Board.OnPointerDown(eventData);
	}

	public void OnPointerUp(PointerEventData eventData) {
		Board.OnPointerUp(eventData);
	}

	public void OnDrag(PointerEventData eventData) {
		Board.OnDrag(eventData);
	}

	public void OnEndDrag(PointerEventData eventData) {
		// Ending a drag is handled as a release. OnDrag has already set the press hexes to
		// Unknown, so this clears HasInteraction and performs no click.
		Board.OnPointerUp(eventData);
	}

	public void OnScroll(PointerEventData eventData) {
		Board.OnScroll(eventData);
	}
}
}
