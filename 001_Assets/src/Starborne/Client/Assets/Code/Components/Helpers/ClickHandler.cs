/*
 * Invokes OnClick when the chosen pointer button is released while the pointer counts as hovering.
 * Enter or press set the hover flag and exit clears it, so a press dragged off the object and
 * released does not fire.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Starborne.Client.Assets.Code.Components.Helpers
{
	public class ClickHandler : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IPointerExitHandler, IPointerEnterHandler
	{
		public PointerEventData.InputButton Button;
		public UnityEvent                   OnClick;

		private bool _isHovering;

		public void OnPointerUp(PointerEventData eventData)
		{
			if (_isHovering && eventData.button == Button)
			{
				OnClick.Invoke();
			}
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			_isHovering = true;
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			_isHovering = false;
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			_isHovering = true;
		}
	}
}
