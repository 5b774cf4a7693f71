/*
 * Lets the user place a system on the map by hovering, rotating and clicking. Initialize stores
 * the system and the map and subscribes to MapClickHandler's hover, click and right-click events.
 * Hover paints the system's footprint, marking each hex valid when the map's SystemCache has no
 * system there. Right-click rotates one step and repaints. A click that SectorMapController
 * accepts clears the preview, unsubscribes, re-enables that controller and plays an explosion
 * effect at the spot.
 */
using Assets.Code.Components.Renderers.CellColor;
using Prosper;
using Starborne.Client.MapEditor;
using Starborne.Commons.Board.Galaxy;
using UnityEngine;
using System.Linq;

namespace Assets.Code.MapEditor
{
    public class TemplatePlacementController : MonoBehaviour
    {
        /// <summary>
        /// Holds whichever instance ran Awake last.
        /// </summary>
        public static TemplatePlacementController Instance;
        public CellPainter PlacementPainter;
        public int ValidPlacementColorIndex;
        public int InvalidPlacementColorIndex;
        public MapEffects MapEffects;

        private ASystem _currentTemplate;
        private Map _currentMap;

        private void Awake()
        {
            Instance = this;
        }

        public void Initialize(ASystem template, Map map)
        {
            _currentTemplate = template;
            _currentMap = map;
            // The map is initialized before any hover, and the hover reads its SystemCache.
            _currentMap.Initialize();
            PlacementPainter.ClearMap();
            // Handlers are removed and added again on each Initialize, so calling it again without
            // a successful placement in between keeps a single subscription.
            StopListening();
            StartListening();
            
        }

        private void StartListening()
        {
            MapClickHandler.OnMapHover += OnMapHover;
            MapClickHandler.OnMapClick += OnMapClick;
            MapClickHandler.OnMapRightClick += OnMapRightClick;
        }
        private void StopListening()
        {
            MapClickHandler.OnMapHover -= OnMapHover;
            MapClickHandler.OnMapClick -= OnMapClick;
            MapClickHandler.OnMapRightClick -= OnMapRightClick;
        }

        private void OnMapHover(HexIndex target)
        {
            if (_currentTemplate == null)
                return;
            PlacementPainter.ClearMap();
            _currentTemplate.SetPosition(target);
            // A hex counts as occupied when the map's SystemCache already has it as a key; the
            // whole footprint is colored even when it is only partly blocked.
            var area = _currentTemplate.GetArea().ToDictionary(h => h, h => !_currentMap.SystemCache.ContainsKey(h) ?ValidPlacementColorIndex:InvalidPlacementColorIndex);
            foreach (var hex in area)
            {
                PlacementPainter.UpdateCellAt(hex.Key, 0, hex.Value, 0);
            }
        }

        private void OnMapClick(HexIndex target)
        {
            if (_currentTemplate == null)
                return;
            _currentTemplate.SetPosition(target);
            // If AddSystem refuses the placement, the handlers stay subscribed so the user can try
            // another hex.
            if (SectorMapController.Instance.AddSystem(_currentTemplate))
            {
                PlacementPainter.ClearMap();
                StopListening();
                SectorMapController.Instance.enabled = true;
                this.MapEffects.CreateExplosion(target);
            }
        }
        private void OnMapRightClick(HexIndex target)
        {
            if (_currentTemplate == null)
                return;
            // Rotates by one step and repaints at the same hex, so the preview matches what a
            // click would place.
            _currentTemplate.Rotate(1);
            OnMapHover(target);
        }
    }
}
