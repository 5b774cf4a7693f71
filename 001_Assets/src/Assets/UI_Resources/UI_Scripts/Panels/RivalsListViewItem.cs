/*
 * Shows one alliance as a list row with a name cell and a color cell, built from the column
 * definitions of a list-view style. Initialize builds the cells first and then fills them, because
 * UpdateAlliance writes to the label, image and button those cells provide. The color cell shows
 * the color the player's alliance has assigned to this alliance. Its button opens a palette picker
 * and sends the chosen color id through AllianceHandler, but it is clickable only for members with
 * the ManageAlliances permission.
 */
using System;
using Assets.Code.Components.Interface.Controls.ListView;
using Assets.Code.Components.Interface.ScriptableObjects;
using Assets.UI_Resources.UI_Scripts.Text;
using Starborne.Client;
using Starborne.Client.Handlers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class RivalsListViewItem : ListViewItem
    {
        public RectTransform CellContainer;

        private Image _colorIndicator;
        private Button _colorSetterButton;
        private TextMeshProUGUI _nameLabel;
        private CanvasGroup _group;
        public Prosper.Entities.Alliances.Alliance Alliance;

        /// <summary>
        /// The CanvasGroup is looked up once on first access and cached after that.
        /// </summary>
        public CanvasGroup Group => _group ?? (_group = GetComponent<CanvasGroup>());

        public void Initialize(Style_ListView styleListView, Prosper.Entities.Alliances.Alliance alliance)
        {
            Alliance = alliance;

            SetupRowCells(styleListView);
            UpdateAlliance(alliance);
        }

        public void UpdateAlliance(Prosper.Entities.Alliances.Alliance alliance)
        {
            Alliance = alliance;
            // The name cell becomes a link to the alliance, keyed by id.
            _nameLabel.SetAllianceLink(Alliance.Id);
            var playerAlliance = Prosper.Player.Me.Alliance();

            if (playerAlliance != null && Alliance != null)
            {
                // GetColorOf returns an index into the political palette. Both -1 and 0 are shown
                // as a fully transparent color, and any other id indexes the palette directly, so
                // id 3 shows Colors[3].
                var id = playerAlliance.GetColorOf(Alliance.Id);
                if (id == -1 || id == 0)
                {
                    _colorIndicator.color = new Color(0, 0, 0, 0);
                }
                else
                {
                    _colorIndicator.color = UIColorHandler.Instance.PoliticalAllianceColorPalette.Colors[id];
                }
                // Only members whose alliance grants them ManageAlliances may change the color,
                // and members without an alliance get a disabled button in the else branch.
                _colorSetterButton.interactable = playerAlliance.HasPlayerPermission(Prosper.Player.Me,
                    Prosper.Entities.Alliances.AllianceMemberPermission.ManageAlliances);
            }
            else
            {
                _colorIndicator.color = new Color(0, 0, 0, 0);
                _colorSetterButton.interactable = false;
            }
        }

        private void SetupRowCells(Style_ListView styleListView)
        {
            // One cell is created per column definition, in definition order, with its preferred
            // width taken from the definition.
            foreach (ColumnDefinition columnDefinition in styleListView.Definitions)
            {
                GameObject cellObject = Instantiate(columnDefinition.RowCellPrefab);
                cellObject.transform.SetParent(CellContainer, false);
                cellObject.GetComponent<LayoutElement>().preferredWidth = columnDefinition.Width;

                switch (columnDefinition.ColumnCode)
                {
                    case ColumnCode.Name:
                        _nameLabel = cellObject.GetComponentInChildren<TextMeshProUGUI>();
                        break;
                    case ColumnCode.Color:
                        _colorIndicator = cellObject.GetComponent<Image>();
                        _colorSetterButton = cellObject.GetComponent<Button>();
                        // Removing the existing listeners first means the button calls
                        // RequestSetColor exactly once per click, even if the prefab already had
                        // listeners.
                        _colorSetterButton.onClick.RemoveAllListeners();
                        _colorSetterButton.onClick.AddListener(RequestSetColor);
                        break;
                    // Only the Name and Color columns are supported. Any other column code throws,
                    // with the column's string id as the message.
                    default:
                        throw new NotImplementedException(columnDefinition.ColumnStringID);
                }
            }
        }

        private void RequestSetColor()
        {
            // The picker gets the same palette that UpdateAlliance indexes, so the returned
            // colorId reads back as the same color.
            var dialog = UI_PanelManager.Instance.Show<GenericColorPickerDialog>();
            Color[] colors = UIColorHandler.Instance.PoliticalAllianceColorPalette.Colors;
            // Sending the request does not update the indicator directly. The shown color changes
            // only when UpdateAlliance runs again with fresh data.
            dialog.Setup(colors, $"Select a color for the alliance '{Alliance.Name}'", "Confirm", "Cancel", colorId =>
            {
                AllianceHandler.Instance.RequestSetTargetAllianceColor(Alliance.Id, colorId);
            }, null, true);
        }
    }
}
