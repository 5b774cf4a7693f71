/*
 * Renders one station row in a station list. Initialize destroys the existing cells, instantiates
 * one cell for each column definition in the style, and fills the cells with the station's values.
 * The Capital column holds an image that is enabled only for the capital station. Clicking the row
 * closes the current dialog and moves the camera to the station.
 */
using Assets.Code.Components.Interface.Controls.ListView;
using Assets.Code.Components.Interface.ScriptableObjects;
using Assets.UI_Resources.UI_Scripts;
using Prosper;
using Prosper.Entities.Stations;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Utility;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ListViewItem = Assets.Code.Components.Interface.Controls.ListView.ListViewItem;
namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels
{
    public class PlayerStationListViewItem : ListViewItem
    {
        [Header("Player Station List View Item")]
        public RectTransform CellContainer;
        public UnityEngine.UI.Image CapitalIndicator;
        private Station _station;

        /// <summary>
        /// Maps each non-capital column to its text cell; SetupRowCells fills it.
        /// </summary>
        public Dictionary<ColumnCode, TextMeshProUGUI> Columns = new Dictionary<ColumnCode, TextMeshProUGUI>();
        public Station Station => _station;

        public void Initialize(Style_ListView style, Station station)
        {
            _station = station;
            ClearRows();

            SetupRowCells(style);
            UpdateRows();
        }

        private void ClearRows()
        {
            foreach (Transform trans in CellContainer)
            {
                // Destroy is deferred to the end of the frame, so the old cells stay under
                // CellContainer until then.
                Destroy(trans.gameObject);
            }

            CapitalIndicator = null;
        }

        private void SetupRowCells(Style_ListView style)
        {
            foreach (var definition in style.Definitions)
            {
                var go = Instantiate(definition.RowCellPrefab);
                go.transform.SetParent(CellContainer);
                // Each cell prefab needs a LayoutElement on its root, which takes the column width
                // from the definition.
                go.GetComponent<LayoutElement>().preferredWidth = definition.Width;

                // The Capital column keeps an image, and every other column registers the first
                // text component found in its cell.
                if (definition.ColumnCode == ColumnCode.Capital)
                    CapitalIndicator = go.GetComponentInChildren<UnityEngine.UI.Image>();
                else Columns.Add(definition.ColumnCode, go.GetComponentInChildren<TextMeshProUGUI>());
            }
        }

        private void UpdateRows()
        {
            if (CapitalIndicator != null)
                CapitalIndicator.enabled = _station.IsCapital;

            foreach (var kvp in Columns)
                kvp.Value.text = StationListViewHelper.GetColumnValue(_station, kvp.Key).ToString();
        }

        public void OnEntryClicked()
        {
            // The dialog is dismissed before the camera moves to the station.
            UI_PanelManager.Instance.DismissCurrentDialog();
            RtsCameraControl.Instance.GoToStation(_station);
        }
    }
}
