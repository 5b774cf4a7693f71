/*
 * Shows a text tooltip through UI_Manager while the pointer is over this object. Entering starts a
 * coroutine that waits one frame and shows ToolTipText only if the pointer is still there; leaving
 * hides the tooltip. Disabling hides it if hovering, and Update re-sets the text from Updater
 * every frame during hover. An empty ToolTipText skips both the show and the hide.
 */
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Panels.ToolTip;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Code.Components.Interface
{
    public class HoverTooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public string ToolTipText;
        public HoverTooltipWidget.Anchoring Anchoring;
        public float MinWidth;
        private bool _hovering;
        public Func<string> Updater;

        public void OnPointerEnter(PointerEventData eventData)
        {
            _hovering = true;
            if (ToolTipText == string.Empty)
                return;
            StartCoroutine(Show());
        }

        private IEnumerator Show()
        {
            yield return null;
            if (!_hovering) yield break;
            // The literal token NEWLINE becomes a line break.
            UI_Manager.Instance.ShowHoverTooltip(ToolTipText.Replace("NEWLINE", "\n"), anchoring: Anchoring, minWidth: MinWidth);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            _hovering = false;
            if (ToolTipText == string.Empty)
                return;
            UI_Manager.Instance.HideHoverTooltip();
        }

        public void OnDisable()
        {
            // Clearing Updater on disable means a caller must assign it again after re-enabling.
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
}
