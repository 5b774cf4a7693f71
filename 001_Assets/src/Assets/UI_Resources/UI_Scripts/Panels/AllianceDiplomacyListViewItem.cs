/*
 * Builds one row of an alliance diplomacy list. For each column definition in the list style, it
 * instantiates the cell prefab under CellContainer, sets the cell's preferred width and keeps the
 * text label for the name, rank, size and actions columns. Initialize writes those labels and
 * makes the row fully transparent through its CanvasGroup.
 */
using Assets.Code.Components.Interface.Controls.ListView;
using Assets.Code.Components.Interface.ScriptableObjects;
using Assets.UI_Resources.UI_Scripts.Text;
using Prosper;
using Prosper.Entities.Alliances;
using Prosper.Entities.Empires;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels {
    public class AllianceDiplomacyListViewItem : ListViewItem {

        [Header("Alliance Members List View Item")]
        public RectTransform CellContainer;

        private TextMeshProUGUI _nameLabel;
        private TextMeshProUGUI _sizeLabel;
        private TextMeshProUGUI _rankLabel;
        private TextMeshProUGUI _relationLabel;

        private CanvasGroup _group;
        /// <summary>
        /// Fetches the CanvasGroup on first access and reuses the cached reference afterwards.
        /// </summary>
        public CanvasGroup Group { get { return _group ?? (_group = GetComponent<CanvasGroup>()); } }

        public void Initialize(Style_ListView styleListView, AllianceMember item) {

            SetupRowCells(styleListView);

            _nameLabel.text = "TODO";
            _sizeLabel.text = "TODO";
            _rankLabel.text = "TODO";
            _relationLabel.text = "TODO";

            // The row starts invisible; Group is public so the owner of the row can fade it in.
            Group.alpha = 0;
        }

        /// <summary>
        /// Cells are created in the order of Definitions, so the on-screen column order follows the
        /// style. A column code other than the four handled here throws NotImplementedException.
        /// The style must contain Name, Rank, Size and Actions columns, because Initialize writes
        /// to all four labels.
        /// </summary>
        private void SetupRowCells(Style_ListView styleListView) {

            foreach (var definition in styleListView.Definitions) {

                var go = (GameObject)Instantiate(definition.RowCellPrefab);
                go.transform.SetParent(CellContainer, false);
                go.GetComponent<LayoutElement>().preferredWidth = definition.Width;

                switch (definition.ColumnCode) {
                    case ColumnCode.Name:
                        _nameLabel = go.GetComponentInChildren<TextMeshProUGUI>();
                        break;
                    case ColumnCode.Rank:
                        _rankLabel = go.GetComponentInChildren<TextMeshProUGUI>();
                        break;
                    case ColumnCode.Size:
                        _sizeLabel = go.GetComponentInChildren<TextMeshProUGUI>();
                        break;
                    case ColumnCode.Actions:
                        // The Actions column's text label serves as the relation label.
                        _relationLabel = go.GetComponentInChildren<TextMeshProUGUI>();
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }

        }
    }
}
