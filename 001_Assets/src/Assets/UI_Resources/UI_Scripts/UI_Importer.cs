/*
 * Shows a cell content panel whenever a board cell is selected, and also a station side panel when
 * that cell holds a station owned by Player.Me. It subscribes to the CellSelector events and the
 * game-state reset event while enabled and unsubscribes while disabled. Both panels are created on
 * first use under the transform for Layer, then reused by switching them on and off. Deselection
 * and a game-state reset both hide the panels.
 */
using Starborne.Client.Assets.Code.Components.Helpers;
using Assets.UI_Resources.UI_Scripts.Panels;
using Prosper;
using Prosper.Board;
using Prosper.UI;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts
{
    public class UI_Importer : SingletonMonoBehaviour<UI_Importer>
    {
        public GameObject CellContentPanelPrefab;
        public GameObject StationSidePanelPrefab;

        private GameObject _cellContentPanel;
        private GameObject _stationSidePanel;

        /// <summary>
        /// Picks which sorting layer transform, from UI_PanelManager, the panels are parented
        /// under.
        /// </summary>
        [Header("Panel Prefabs")] public UI_Manager.SortingLayers Layer = UI_Manager.SortingLayers.Main;
    
        private void OnEnable()
        {
            CellSelector.CellSelected += DisplayCellContent;
            CellSelector.CellDeselected += HideCellContent;
            ClientServices.GameStateResetting += HideCellContent;
        }

        private void OnDisable()
        {
            CellSelector.CellSelected -= DisplayCellContent;
            CellSelector.CellDeselected -= HideCellContent;
            ClientServices.GameStateResetting -= HideCellContent;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }
    
        public void DisplayCellContent(Cell cell)
        {
            // Hiding first means a station panel left from an earlier selection does not stay
            // visible when the new cell has no station of the player's own.
            HideCellContent();
            var layerTransform = SingletonMonoBehaviour<UI_PanelManager>.Instance.GetSortingLayerTransform(Layer);
            
            if (_cellContentPanel == null)
            {
                _cellContentPanel = Instantiate(CellContentPanelPrefab);
                // Passing false keeps the prefab's local position, rotation and scale under the
                // layer transform instead of keeping its world placement.
                _cellContentPanel.transform.SetParent(layerTransform, false);
            }
            _cellContentPanel.SetActive(true);
            _cellContentPanel.GetComponent<CellContentPanelPresenter>().Setup(cell);
            
            // A station owned by anyone else shows only the cell content panel.
            if (cell.Station != null && cell.Station.Owner == Player.Me)
            {
                if (_stationSidePanel == null)
                {
                    _stationSidePanel = Instantiate(StationSidePanelPrefab);
                    _stationSidePanel.transform.SetParent(layerTransform, false);
                }
                _stationSidePanel.SetActive(true);
                _stationSidePanel.GetComponent<StationSidePanelPresenter>().Setup(cell.Station);
            }
        }
        
        public void HideCellContent()
        {
            // Each panel may not exist yet, so the Unity null check guards panels that were never
            // created.
            if (_cellContentPanel) _cellContentPanel.SetActive(false);
            if (_stationSidePanel) _stationSidePanel.SetActive(false);
        }
    }
}
