/*
 * Scene-level controller for the sector editing screen. Awake finds the main editor, controller,
 * map viewer and zone list in the scene and publishes itself as Instance. Display first hides
 * everything through Clear, then shows and initialises the sector map viewer, controller and zone
 * list with the map it stores. Later calls reuse that stored map.
 */
using Assets.Code.MapEditor.Utilities;
using JetBrains.Annotations;
using Starborne.Commons.Board.Galaxy;
using UnityEngine;

namespace Assets.Code.MapEditor
{
    public class SectorEditor : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so it is null while no instance is alive.
        /// </summary>
        public static SectorEditor Instance;

        #region properties

        [SerializeField] private SectorMapViewer _sectorMapViewer;

        [SerializeField] private SectorViewer _sectorViewer;

        #endregion

        private MainMapEditor _editor;
        private SectorMapController _controller;
        private MapViewer _viewer;
        private ZoneViewer _zoneList;

        private Map _map;

        #region MonoBehaviour lifecycle

        [UsedImplicitly]
        private void Awake()
        {
            _editor = FindObjectOfType<MainMapEditor>();
            _controller = FindObjectOfType<SectorMapController>();
            _viewer = FindObjectOfType<MapViewer>();
            _zoneList = FindObjectOfType<ZoneViewer>();
            Instance = this;
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            Instance = null;
        }

        #endregion

        public void Display(Map map)
        {
            // Clear also hides the sector viewer, and Display does not show it again.
            Clear();

            _map = map;
            _sectorMapViewer.gameObject.SetActive(true);
            _sectorMapViewer.Display(_map);

            _controller.gameObject.SetActive(true);
            _controller.Init(_map);

            _zoneList.gameObject.SetActive(true);
            _zoneList.Display(_map);

            _viewer.DisplayMap(_map);
        }
        
        public void Clear()
        {
            _sectorMapViewer.gameObject.SetActive(false);
            _sectorViewer.gameObject.SetActive(false);
            _controller.gameObject.SetActive(false);
            _zoneList.gameObject.SetActive(false);
            _viewer.Clear();
        }

        /// <summary>
        /// Hands the stored map back to the main editor. Before any Display call that map is null.
        /// </summary>
        public void GenerateAgain()
        {
            _editor.DisplayAndGenerate(_map);
        }

        public void Save()
        {
            // Saving and exporting both go through the MapHandler singleton.
            MapHandler.Instance.Save();
        }

        public void ExportMap()
        {
            MapHandler.Instance.SaveAs();
        }

        public void RefreshZones()
        {
            _zoneList.Display(_map);
        }
    }
}
