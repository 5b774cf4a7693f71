/*
 * A fading view element that shows a header-and-body tooltip while the pointer is over it. Setup
 * stores the header and a body-producing delegate, then Init creates the tooltip child once and
 * fills it. Each hover refills the text and toggles the tooltip on, and leaving toggles it off.
 * Discard destroys the tooltip's game object.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Code.Components.Interface
{
    public class HexTooltipAnchor : ViewElementFade, IPointerEnterHandler, IPointerExitHandler
    {
        [Header("Mission Widget ToolTip")]
        public ChildViewElement ToolTipConfig;
        private ToolTip _toolTip;
        private string _tooltipHeader;
        /// <summary>
        /// Invoked for the body text on every fill, and also handed to the tooltip as its Updater.
        /// </summary>
        private Func<string> _tooltipContentText;

        public void Setup(string headerText, Func<string> contentText)
        {
            _tooltipHeader = headerText;
            _tooltipContentText = contentText;

            // Init runs only after both values are stored, because filling the tooltip invokes the
            // content delegate.
            Init();
        }

        #region IPointer Interactions

        public void OnPointerClick(PointerEventData eventData)
        {
            OnInteract();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            OnHover();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            OnHoverLeave();
        }

        #endregion

        public override void Init(AViewElement parent = null)
        {
            base.Init(parent);

            // The null check stops repeated Init calls from creating a second tooltip child; the
            // existing one is just refilled.
            if (_toolTip == null)
            {
                _toolTip = (ToolTip) PopulateChildViewElement(ToolTipConfig);
            }

            SetupTooltip(_toolTip);
        }

        public override void Discard()
        {
            base.Discard();
            // Unity's object truth test is false both for an unassigned tooltip and for one
            // already destroyed.
            if (_toolTip)
            {
                _toolTip.Discard();
                Destroy(_toolTip.gameObject);
            }
        }

        public override void OnStateChanged(DisplayLayerType state, DisplayModeType mode)
        {
            OnRefreshIn(0, () =>
            {
                Color(this, false, 1);
                OnRefreshOut();
            });
        }

        /// <summary>
        /// Replaces the base Show: it resets the colour and starts a fade only when FadeOnEnter is
        /// set.
        /// </summary>
        public override void Show(int index = 0)
        {
            Color(this, false, 1);
            if (FadeOnEnter)
            {
                Fade(false, null, true);
            }
        }

        /// <summary>
        /// Refilling before each toggle puts the delegate's current result into the body.
        /// </summary>
        public override void OnHover()
        {
            if (_toolTip)
            {
                SetupTooltip(_toolTip);
                _toolTip.OnToggle(true);
            }
        }

        public override void OnHoverLeave()
        {
            if (_toolTip)
            {
                _toolTip.OnToggle(false);
            }
        }

        /// <summary>
        /// With empty bodies, refresh and interaction do nothing here, and any refresh callback
        /// passed in is not invoked.
        /// </summary>
        public override void OnRefreshIn(int index = 0, TweenCallback callBack = null)
        {
        }

        public override void OnRefreshOut(int index = 0)
        {
        }

        public override void OnInteract()
        {
        }

        /// <summary>
        /// Calls the content delegate at once, so it must be set before any fill.
        /// </summary>
        private void SetupTooltip(ToolTip toolTip)
        {
            toolTip.Header.text = _tooltipHeader;
            toolTip.Body.text = _tooltipContentText();
            toolTip.Updater = _tooltipContentText;
        }
    }
}
