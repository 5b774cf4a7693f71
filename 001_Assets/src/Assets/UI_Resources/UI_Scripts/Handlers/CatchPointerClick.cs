/*
 * Passes pointer clicks on to OnClick only when they come from the configured mouse button.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.UI_Resources.UI_Scripts.Handlers
{
    public class CatchPointerClick : MonoBehaviour, IPointerClickHandler
    {
        public PointerEventData.InputButton Button;

        public event Action<PointerEventData> OnClick;

        public void OnPointerClick(PointerEventData eventData)
        {
            if(eventData.button == Button)
                OnClick?.Invoke(eventData);
        }

        public void Setup(Action<PointerEventData> onClick, PointerEventData.InputButton button)
        {
            // Assignment replaces any handlers already subscribed instead of adding to them.
            OnClick = onClick;
            Button = button;
        }
    }
}
