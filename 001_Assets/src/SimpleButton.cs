/*
 * Turns pointer events into UnityEvents for click, double-click and hover. A click counts as a
 * double click when it follows the last single click within DoubleClickThreshold seconds and
 * within DoubleClickErrorThreshold pixels, using the input manager's mouse position rather than
 * the event data.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class SimpleButton : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    public bool SendClickAlsoOnDoubleClick;

    // measured in seconds
    public float DoubleClickThreshold;
    // measured in pixels
    public float DoubleClickErrorThreshold;

    [Serializable]
    public class SimpleButtonEvent : UnityEvent { }

    DateTime _timeOfLastClick;
    Vector3 _posOfLastClick;

    public SimpleButtonEvent OnClick;
	public SimpleButtonEvent OnDoubleClick;
	public SimpleButtonEvent OnHoverStart;
	public SimpleButtonEvent OnHoverEnd;

    public void OnPointerClick(PointerEventData eventData)
    {
        DateTime now = DateTime.UtcNow;
        Vector3 clickPos = TeamUtility.IO.InputManager.mousePosition;
        // Turns the stored position into the offset between the two clicks, and both branches
        // below then overwrite it. Example: clicks at (100,100) and (104,103) give (-4,-3), a
        // squared distance of 25.
        _posOfLastClick.x -= clickPos.x;
        _posOfLastClick.y -= clickPos.y;
        if (now.Subtract(_timeOfLastClick).TotalSeconds < DoubleClickThreshold && _posOfLastClick.x*_posOfLastClick.x+_posOfLastClick.y*_posOfLastClick.y < DoubleClickErrorThreshold*DoubleClickErrorThreshold)
        {
            // Moves the stored point far away so a third quick click cannot pair with this one and
            // form another double click.
            _posOfLastClick.x = -999999f;
            if (SendClickAlsoOnDoubleClick)
                OnClick.Invoke();
            OnDoubleClick.Invoke();
        }
        else
        {
            OnClick.Invoke();
            _timeOfLastClick = now;
            _posOfLastClick = clickPos;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        OnHoverStart.Invoke();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        OnHoverEnd.Invoke();
    }

}
