/*
 * Shows an avatar tooltip for Empire, with empty text, one frame after the pointer enters if it
 * hasn't left by then. The tooltip is hidden on exit, or on disable while hovering. During hover,
 * Update replaces the text every frame with Updater's result, and disabling clears Updater.
 */
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Panels.ToolTip;
using Prosper.Entities.Empires;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class HoverTooltipAvatar : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Empire Empire;
    public HoverTooltipWidget.Anchoring Anchoring;
    private bool _hovering;
    public event Func<string> Updater;
    public void OnPointerEnter(PointerEventData eventData)
    {
        _hovering = true;
        // Unlike the text tooltips there is no content check, so every enter schedules a show.
        StartCoroutine(Show());
    }
    private IEnumerator Show()
    {
        yield return null;
        if (!_hovering) yield break;
        UI_Manager.Instance.ShowHoverTooltip(String.Empty, avatar: Empire, anchoring: Anchoring);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        _hovering = false;
        UI_Manager.Instance.HideHoverTooltip();
    }
    public void OnDisable()
    {
        Updater = null;
        if (_hovering)
        {
            UI_Manager.Instance.HideHoverTooltip();
        }
    }
    public void Update()
    {
        if (_hovering && Updater != null)
        {
            UI_Manager.Instance.SetHoverTooltipText(Updater());
        }
    }
}
