/*
 * Lets a UI element be dragged with the pointer when IsDraggable is set, and exposes the dragged
 * object and its original parent through static state and events. When a drag begins, the element
 * is moved under the hierarchy root and stops blocking raycasts, so drop targets underneath
 * receive pointer events. When the drag ends, raycasts are restored and, unless something else
 * reparented the element, it snaps back to its start parent and position.
 */
using System;
using TeamUtility.IO;
using UnityEngine;
using UnityEngine.EventSystems;

public class DragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public static event Action<GameObject> OnDragStarted;
    public static event Action OnDragEnded;

    /// <summary>
    /// Static and shared by every instance, so only one dragged item is tracked at a time.
    /// </summary>
    public static GameObject ItemBeingDragged;
    private static Transform _startParent;
    public static Transform StartParent { get { return _startParent; } }
    private Vector3 _startPosition;
    public bool IsDraggable = false;

    private void OnDestroy()
    {
        // Destroying an element mid-drag runs the end-drag cleanup, so ItemBeingDragged is cleared
        // and OnDragEnded still fires; eventData is unused, so null is passed.
        OnEndDrag(null);
    }

    #region IBeginDragHandler implementation

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (IsDraggable == false) return;

        ItemBeingDragged = gameObject;
        _startPosition = transform.position;
        _startParent = transform.parent;
        // Requires a CanvasGroup on the same object.
        GetComponent<CanvasGroup>().blocksRaycasts = false;

        transform.SetParent(transform.root);
        if (OnDragStarted != null)
            OnDragStarted.Invoke(gameObject);
    }

    #endregion

    #region IDragHandler implementation

    public void OnDrag(PointerEventData eventData)
    {
        if (IsDraggable == false) return;

        transform.position = InputManager.mousePosition;
    }

    #endregion

    #region IEndDragHandler implementation

    public void OnEndDrag(PointerEventData eventData)
    {
        if (IsDraggable == false) return;

        GetComponent<CanvasGroup>().blocksRaycasts = true;

        // If a drop target took the item, its parent is no longer the root or the start parent and
        // it stays where it was dropped; otherwise it is returned.
        if (transform.parent == _startParent || transform.parent == transform.root)
        {
            transform.SetParent(_startParent);
            transform.position = _startPosition;
        }

        ItemBeingDragged = null;
        if (OnDragEnded != null)
            OnDragEnded.Invoke();
    }

    #endregion
}
