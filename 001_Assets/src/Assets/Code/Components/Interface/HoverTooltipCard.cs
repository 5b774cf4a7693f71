/*
 * Shows a tooltip for an attached card while the pointer is over this object. On enter,
 * TooltipHelper writes the card's text into a StringBuilder, and a Pulse-duration card also gets
 * an expiry line. A coroutine shows the result one frame later if the pointer is still there.
 * Leaving always hides the tooltip. Disabling drops Updater and hides the tooltip only mid-hover,
 * and Update refreshes the text from Updater each frame.
 */
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Panels.ToolTip;
using Prosper.Attributes.Cards;
using Starborne.Client.Assets.Code.ClientModel.Handlers;
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Code.Components.Interface
{
    public class HoverTooltipCard : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public AttachedCard Card;
        public HoverTooltipWidget.Anchoring Anchoring;
        private bool _hovering;
        public event Func<string> Updater;
        

        public void OnPointerEnter(PointerEventData eventData)
        {
            _hovering = true;
            // With no card nothing is shown, but leaving still calls HideHoverTooltip.
            if (Card == null)
                return;

            StringBuilder sb = new StringBuilder();
            TooltipHelper.ToToolTip(Card, sb);

            if (Card.Card.Duration == CardDuration.Pulse)
            {
                // The remaining time is captured once on enter and is not ticked afterwards unless
                // Updater replaces the text.
                string timeString = DravaRix.XTimeSpan.ToStringAsTime(Card.Remaining);
                sb.AppendLine(UI_Manager.Positive("\nExpires in " + timeString));
            }

            StartCoroutine(Show(sb.ToString()));
        }

        private IEnumerator Show(string content)
        {
            // The one-frame wait lets a quick enter and exit cancel the show through _hovering.
            yield return null;
            if (!_hovering) yield break;

            UI_Manager.Instance.ShowHoverTooltip(content, card: Card, anchoring: Anchoring);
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
}
