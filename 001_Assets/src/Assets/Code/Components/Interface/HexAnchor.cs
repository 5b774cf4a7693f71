/*
 * Keeps one tooltip view attached to a board cell. Setup stores the cell and calls Display, which
 * re-shows and re-binds an existing tooltip, or else builds one from ToolTipConfig with this
 * anchor as parent and binds the cell. Discard hides the tooltip at once, returns it to the view
 * pool when one exists, and clears the reference, so the next Display builds a new one.
 */
using DG.Tweening;
using Prosper;
using Prosper.Board;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Code.Components.Interface
{
    public class HexAnchor : ViewElement
    {
        protected Cell _cell;

        public ChildViewElement ToolTipConfig;

        /// <summary>
        /// Display checks this to choose between reuse and creation; only Discard sets it back to
        /// null.
        /// </summary>
        protected IHexAnchoredToolTip _toolTip;
        protected AViewElement _child;

        public virtual void Setup(Cell cell)
        {
            _cell = cell;
            Display();
        }

        public override void Discard()
        {
            if (_toolTip == null)
            {
                return;
            }

            ((AViewElement) _toolTip).Hide(0, null);
            if (SingletonMonoBehaviour<Object_Pools.ViewElementPool>.Instance != null)
            {
                SingletonMonoBehaviour<Object_Pools.ViewElementPool>.Instance.Push((AViewElement) _toolTip);
            }

            _toolTip = null;
        }

        public void Display()
        {
            if (_toolTip != null)
            {
                ((AViewElement) _toolTip).Show();
                _toolTip.Setup(_cell);
            }
            else
            {
                _child = PopulateChildViewElement(ToolTipConfig, true);
                _child.Init(this);

                _child.Show();

                // The explicit cast throws if the configured child does not implement
                // IHexAnchoredToolTip.
                _toolTip = (IHexAnchoredToolTip) _child;
                _toolTip.Setup(_cell);
            }
        }
    }
}
