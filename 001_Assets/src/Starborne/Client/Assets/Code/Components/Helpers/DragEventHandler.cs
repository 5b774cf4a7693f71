/*
 * Forwards the end of a UI drag on this object to OnEndDragEvent, so listeners can be wired up in
 * the inspector; the begin, drag and drop handlers are empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Starborne.Client.Assets.Code.Components.Helpers
{
    public class DragEventHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler
    {
        public UnityEvent OnEndDragEvent;

        /// <summary>
        /// The event system only treats an object as the drag target when it handles drag events,
        /// so these empty bodies keep OnEndDrag reachable.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData) { }
        public void OnDrag(PointerEventData eventData) { }

        public void OnEndDrag(PointerEventData eventData)
        {
            OnEndDragEvent?.Invoke();
        }
        public void OnDrop(PointerEventData eventData) { }
    }
}
