/*
 * Builds one row of the alliance members list from the list style's column definitions. Each cell
 * prefab is instantiated under CellContainer with its preferred width, and the name, rank and
 * last-connection labels are kept. Initialize looks up the member's player by PlayerId, writes the
 * player's name as a player link and sets the row's alpha to 0.
 */
using Assets.Code.Components.Interface.Controls.ListView;
using Assets.Code.Components.Interface.ScriptableObjects;
using Assets.UI_Resources.UI_Scripts.Text;
using Prosper;
using Prosper.Entities.Alliances;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels {
    public class AllianceMembersListViewItem : ListViewItem {

        [Header("Alliance Members List View Item")]
        public RectTransform CellContainer;

        private TextMeshProUGUI _nameLabel;
        private TextMeshProUGUI _rankLabel;
        private TextMeshProUGUI _lastConnectionLabel;

        private CanvasGroup _group;
        public CanvasGroup Group { get { return _group ?? (_group = GetComponent<CanvasGroup>()); } }

        public void Initialize(Style_ListView styleListView, AllianceMember member) {

            SetupRowCells(styleListView);

            // Player.Number resolves the player from the member's PlayerId, and its Name goes
            // through the SetPlayerLink extension instead of being assigned as plain text.
            var player = Player.Number(member.PlayerId);
            _nameLabel.SetPlayerLink(player.Name);
            _rankLabel.text = "TODO";
            _lastConnectionLabel.text = "TODO";

            Group.alpha = 0;
        }

        /// <summary>
        /// Each definition's cell is created under CellContainer in style order. The Actions column
        /// gets a cell but keeps no label, and any code other than Name, Rank, LastConnection and
        /// Actions throws NotImplementedException. Name, Rank and LastConnection must exist in the
        /// style, because Initialize writes to their labels.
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
                    case ColumnCode.LastConnection:
                        _lastConnectionLabel = go.GetComponentInChildren<TextMeshProUGUI>();
                        break;
                    case ColumnCode.Actions:
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }
        }

    }
}
