/*
 * Panel hosting the fleet list. Init titles the header from the navy_panel_name localization key,
 * CreateSummarItem adds entries under SummaryContainer, and Clear empties both the summary and the
 * list view.
 */
using Assets.Code.Components.Interface;
using Assets.Code.Components.Interface.Controls.ListView;
using Assets.Code.Components.Interface.ScriptableObjects;
using Assets.UI_Resources.UI_Scripts.Panels.FleetManagement;
using Prosper;
using TMPro;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels {
    /// <summary>
    /// Makes Unity add a PanelHeader with this panel, which Init's header setup depends on.
    /// </summary>
    [RequireComponent(typeof(PanelHeader))]
    public class FleetManagementPanel : ViewElementFade {
        [Header("FleetManagementPanel")]
        public TextMeshProUGUI FleetPoolText;
        public FleetListView ListView;
        public RectTransform SummaryContainer;
        public GameObject FleetSummaryItemPrefab;

        #region INSPECTOR PROPERTIES
        public override void Init(AViewElement parent = null) {
            base.Init(parent);
            PanelHeader.SetupHeader("navy_panel_name".Loc());
        }
        #endregion

        /// <summary>
        /// Returns the new instance so the caller can fill it. Passing false to SetParent keeps the
        /// prefab's local layout values.
        /// </summary>
        public GameObject CreateSummarItem() {
            var go = Instantiate(FleetSummaryItemPrefab);
            go.transform.SetParent(SummaryContainer, false);
            return go;
        }

        public void Clear() {
            ClearSummary();
            ListView.ClearList();
        }

        public void ClearSummary() {
            // Destroys every summary child. The objects disappear at the end of the frame.
            foreach (Transform obj in SummaryContainer.transform) {
                Destroy(obj.gameObject);
            }
        }
    }
}
