/*
 * Turns pointer clicks on this object into one of three inspector events chosen by mouse button,
 * unless UI_Manager's instance has the block flag for that button set, in which case it only logs
 * a message.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

// ReSharper disable once CheckNamespace
public class ClickableObject : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    public UnityEvent OnLeftClick;
    [SerializeField]
    public UnityEvent OnMiddleClick;
    [SerializeField]
    public UnityEvent OnRightClick;
    
    public void OnPointerClick (PointerEventData eventData)
    {
        switch (eventData.button)
        {
            // Each guarded case has to stay ahead of the plain case for the same button, because
            // the switch takes the first case that matches.
            case PointerEventData.InputButton.Left when Assets.UI_Resources.UI_Scripts.UI_Manager.Instance.PreventCustomLeftClickInteractions:
                Debug.Log("Custom Left Click Interactions are Disabled from the UI_Manager");
                break;
            case PointerEventData.InputButton.Left:
                OnLeftClick.Invoke();
                break;
            case PointerEventData.InputButton.Middle when Assets.UI_Resources.UI_Scripts.UI_Manager.Instance.PreventCustomMiddleClickInteractions:
                Debug.Log("Custom Middle Click Interactions are Disabled from the UI_Manager");
                break;
            case PointerEventData.InputButton.Middle:
                OnMiddleClick.Invoke();
                break;
            case PointerEventData.InputButton.Right when Assets.UI_Resources.UI_Scripts.UI_Manager.Instance.PreventCustomRightClickInteractions:
                Debug.Log("Custom Right Click Interactions are Disabled from the UI_Manager");
                break;
            case PointerEventData.InputButton.Right:
                OnRightClick.Invoke();
                break;
        }
    }
}
