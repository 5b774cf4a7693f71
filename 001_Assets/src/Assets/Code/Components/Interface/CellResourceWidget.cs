/*
 * Holds the tooltip for a cell resource view. Init creates the tooltip from ToolTipConfig, and
 * Discard returns it to the shared view-element pool.
 */
using DG.Tweening;
using Assets.Code.Components.Object_Pools;
using UnityEngine;
using Assets.UI_Resources.UI_Scripts.Panels;
using UnityEngine.UI.Extensions;

namespace Assets.Code.Components.Interface {
    [RequireComponent(typeof(CellResourcePresenter))]
    public class CellResourceWidget : ViewElement {
        [Header("Mission Widget ToolTip")]
        public ChildViewElement ToolTipConfig;
        [HideInNormalInspector]
        public ToolTipResources ToolTip;

        public override void Init(AViewElement parent = null) {
            base.Init(parent);

            // Because of the null check, repeated Init calls reuse the existing tooltip instead of
            // creating another one.
            if (ToolTip == null) {
                ToolTip = (ToolTipResources)PopulateChildViewElement(ToolTipConfig);
                ToolTip.Init();

            }
        }

        public override void Discard() {
            if (ToolTip) {
                SingletonMonoBehaviour<ViewElementPool>.Instance.Push(ToolTip);
                // Clearing the reference after returning it to the pool makes the next Init build
                // a new tooltip instead of holding a pooled instance.
                ToolTip = null;
            }
        }

    }
}
