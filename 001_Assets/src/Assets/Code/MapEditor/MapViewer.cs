/*
 * Shows a Map in the scene. DisplayMap stores the map and passes it to four painters and the star
 * billboard group. Each frame, Update follows the camera's look-at hex; when it changes, it
 * creates prefab objects for hexes that come into view range and removes those that leave. Spawned
 * objects are kept in _objects keyed by hex, and Process and Remove keep that dictionary in step
 * with the billboards. RefreshArea rebuilds chosen hexes after edits, Clear tears everything down,
 * and hexes with Length above 350 get no objects or billboards.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.MapEditor.Painters;
using Assets.Scripts;
using Prosper;
using Starborne.Client.Assets.Graphics.Scripts.BillboardGroups;
using Starborne.Commons.Board.Galaxy;
using Starborne.Graphics;
using UnityEngine;

namespace Assets.Code.MapEditor
{
    public class MapViewer : MonoBehaviour
    {
        public BillboardGroupStars BillboardGroupStars;
        public Transform Container;

        private SectorPainter _sectorPainter;
        private SystemTypePainter _systemTypePainter;
        private ZonePainter _zonePainter;
        private StrategicPointPainter _strategicPointPainter;

        private Dictionary<HexIndex, GameObject> _objects;
        private LightingVertexDataTexture _lvdt;

        private Map _map;
        private HexIndex _lastPosition;

        /// <summary>
        /// This value stands for "no previous position". Being far from real hexes, it makes every
        /// hex around the first camera position after Awake or DisplayMap count as newly in range,
        /// so the whole view gets built.
        /// </summary>
        private readonly HexIndex _hiddenPos = new HexIndex(9999, 9999);

        protected void Awake()
        {
            _lvdt = GetComponent<LightingVertexDataTexture>();
            _sectorPainter = FindObjectOfType<SectorPainter>();
            _systemTypePainter = FindObjectOfType<SystemTypePainter>();
            _zonePainter = FindObjectOfType<ZonePainter>();
            _strategicPointPainter = FindObjectOfType<StrategicPointPainter>();

            _objects = new Dictionary<HexIndex, GameObject>();

            _lastPosition = _hiddenPos;
        }

        protected void Update()
        {
            if (_map == null)
                return;

            var pos = _XHexIndex
                .ToHexIndex(RtsCamera.Instance.LookAt);

            if (pos != _lastPosition)
            {
                var visualDistance = LODManager.Instance.MaxRadius;
                UpdateMap(_lastPosition, pos, visualDistance);
            }

            // Stored every frame, so each move is handled once, on the frame it happens.
            _lastPosition = pos;
        }

        /// <summary>
        /// Compares two view circles. A hex within range of the old centre but beyond range of the
        /// new one is removed, and a hex within range of the new centre but beyond range of the old
        /// one is rebuilt. For example, with range 2 and a one-hex step, only the trailing and
        /// leading edges change, and hexes in both circles are left alone.
        /// </summary>
        private void UpdateMap(
            HexIndex oldPos, HexIndex newPos,
            int range)
        {
            var oldHexes =
                oldPos.GetArea(range);
            var newHexes =
                newPos.GetArea(range);

            foreach (var hex in oldHexes)
            {
                if (hex.DistanceTo(newPos) > range && hex.Length <= 350)
                    if (_objects.ContainsKey(hex))
                        Remove(hex);
            }

            foreach (var hex in newHexes)
            {
                if (hex.DistanceTo(oldPos) > range && hex.Length <= 350)
                {
                    RefreshContent(hex, _map.GetContent(hex));
                }
            }
        }

        /// <summary>
        /// Clear runs first, then resetting _lastPosition makes the next Update build the view
        /// around the camera from scratch.
        /// </summary>
        public void DisplayMap(Map map)
        {
            Clear();
            _lastPosition = _hiddenPos;
            _lvdt.enabled = true;
            _lvdt.Start();
            _map = map;
            InitStarBillboardGroup();
            _sectorPainter.DisplayMap(map);
            _systemTypePainter.DisplayMap(map);
            _zonePainter.DisplayMap(map);
            _strategicPointPainter.DisplayMap(map);
        }

        public void RefreshArea(IEnumerable<HexIndex> area)
        {
            // All billboards are cleared here and re-added from the system centres at the end, so
            // the star layer reflects any systems an edit added or removed.
            BillboardGroupStars.Reset();

            // Distinct keeps a hex that is listed twice from being rebuilt twice.
            var unique = area.Distinct().ToList();

            foreach (var pos in unique)
                RefreshContent(pos, _map.GetContent(pos));

            _sectorPainter.UpdateMap(_map, unique);
            _systemTypePainter.UpdateMap(_map, unique);
            _zonePainter.UpdateMap(_map, unique);
            _strategicPointPainter.UpdateMap(_map, unique);

            InitStarBillboardGroup();
        }

        public void Highlight(ASystem system)
        {
            _sectorPainter.Highlight(system, _map);
            _systemTypePainter.Highlight(system, _map);
            _zonePainter.Highlight(system, _map);
            _strategicPointPainter.Highlight(system, _map);
        }

        private void RefreshContent(HexIndex pos, ABody body)
        {
            // The old object is removed first, so an emptied hex simply loses its object and
            // Process never adds a key that is already present.
            if (_objects.ContainsKey(pos))
                Remove(pos);
            if (body != null)
                Process(pos);
        }

        public void Clear()
        {
            // Nulling the map stops Update until the next DisplayMap.
            _map = null;
            // ToList copies the keys because Remove changes the dictionary during the loop.
            foreach (var key in _objects.Keys.ToList())
            {
                Remove(key);
            }

            BillboardGroupStars.Reset();

            _sectorPainter.ClearMap();
            _systemTypePainter.ClearMap();
            _zonePainter.ClearMap();
            _strategicPointPainter.ClearMap();

            _lvdt.enabled = false;
        }

        private void Process(HexIndex pos)
        {
            // Reads the content again from _map rather than using the body passed to
            // RefreshContent.
            var content = _map.GetContent(pos);

            if (content == null) return;

            var gameObject = CelestialPrefabHandler.Instance
                .Make(content, Container);

            var planetVisuals = gameObject.GetComponent<PlanetVisuals>();
            if (planetVisuals)
            {
                var system = content.GetSystem();
                planetVisuals.Init();
            }
            else
            {
                // Star objects also get a billboard at their hex, which Remove takes away again.
                var star = gameObject.GetComponent<StarVisuals>();
                if (star)
                {
                    BillboardGroupStars
                        .Add(pos,
                            new Vector4[] { });
                }
            }

            _objects.Add(pos, gameObject);
        }

        private void Remove(HexIndex pos)
        {
            if (!_objects.ContainsKey(pos))
                return;

            // The entry is dropped before the object is handed back through Unmake.
            var gameObject = _objects[pos];
            _objects.Remove(pos);

            var star = gameObject.GetComponent<StarVisuals>();
            if (star)
                BillboardGroupStars.Remove(pos);

            CelestialPrefabHandler.Instance.Unmake(gameObject);
        }

        /// <summary>
        /// Adds one billboard per system centre with Length up to 350; it reads _map, so a map must
        /// be displayed first.
        /// </summary>
        public void InitStarBillboardGroup()
        {
            var systems = _map.Systems;


            foreach (var ASystem in systems)
            {
                if (ASystem.Value.GetCenter().Length > 350) continue;
                BillboardGroupStars.Add(ASystem.Value.GetCenter(), new Vector4[] { });
            }
        }
    }
}
