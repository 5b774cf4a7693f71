/*
 * Bundle row for vanity items; like the other rows, it shows and hides its tooltip through
 * UI_Manager.
 */
using System.Text;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Panels.ToolTip;
using Starborne.Client.Assets.UI_Resources.UI_Scripts;
using UnityEngine;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.ViewBundle.BundleItems {
    public class VanityBundleItem : ABundleItem<object> {

        public override string GetDescription() {

            StringBuilder stringBuilder = new StringBuilder();

            return stringBuilder.ToString();
        }

        public override void HideTooltip() {
            UI_Manager.Instance.HideHoverTooltip();
        }

        public override void ShowTooltip() {
            StringBuilder stringBuilder = new StringBuilder();

            UI_Manager.Instance.ShowHoverTooltip(stringBuilder.ToString());
        }
    }
}
