/*
 * Keeps scene objects in step with the hex cells around the camera's focus. Each frame, Update
 * reads the hex under the camera. UpdateMap then parks the objects of cells that left the LOD
 * radius and places a station, an outpost or a celestial body or field on each cell that entered
 * it. Objects are reused through per-name pools: Make takes one from a pool or instantiates it,
 * and Remove hides it and returns it. Structure events rebuild single cells, and two coroutines
 * fill the star and body billboard groups a batch at a time per frame. InitPools, run in Start,
 * must come before any Make or Remove, because both index the pools by prefab name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prosper;
using Prosper.Board;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;
using DravaRix;
using Starborne.Client.Assets.Graphics.Scripts;
using Starborne.Client.Assets.Graphics.Scripts.BillboardGroups;
using Starborne.Client.Handlers;
using Starborne.Commons.Board;
using Starborne.Commons.Board.Galaxy;
using UnityEngine;
using Color = UnityEngine.Color;
using Outpost = Prosper.Entities.Outposts.Outpost;
using Prefab = Assets.Code.Components.Interface.ScriptableObjects.Prefab;
using ContentType = Prosper.Board.ContentType;
using Assets.Code.Components.Interface.ScriptableObjects;
using Assets.Code.GameStateManagement;
using Assets.Scripts;

namespace Assets.Code.Components.Renderers
{
    public class MapGenerator :
        SingletonSerializedMonoBehaviour<MapGenerator>, ICelestialPrefabHandler
    {
        /// <summary>
        /// GeneratePlanetaryBodies is tested before the content type, so turning it off suppresses
        /// every star, planet, moon and field. GenerateSuns and GenerateFields filter only their
        /// own type. Stations and outposts are not affected by any of these flags.
        /// </summary>
        [Separator("DEBUG")]
        public bool GenerateSuns;
        public bool GeneratePlanetaryBodies;
        public bool GenerateFields;

        [Separator("BillboardGroup")]
        public BillboardGroupStars BillboardGroupStars;
        public BillboardGroupCelestialBodies BillboardGroupCelestialBodies;
        public BillboardGroupOrbits BillboardGroupPlanetOrbits;
        /// <summary>
        /// Gates both the orbit billboard added in ProcessPlanetsAndMoons and the orbit billboard
        /// removed in Remove.
        /// </summary>
        public bool GeneratePlanetOrbits;
        public Gradient KelvinColor;

        [Separator("Prefabs")]
        [ScriptableObjectSelector(typeof(MapPrefabs))]
        public MapPrefabs StarPrefabs;

        [ScriptableObjectSelector(typeof(MapPrefabs))]
        public MapPrefabs PlanetPrefabs, MoonPrefabs, ResourcePrefabs;

        /// <summary>
        /// Indexed directly by a station's Level in PlaceStation: level 0 uses the first element,
        /// and a level at or beyond the array length throws.
        /// </summary>
        public GameObject[] StationPrefabs;
        /// <summary>
        /// Looked up by outpost type in GetOutpostPrefab; a type with no entry throws
        /// KeyNotFoundException.
        /// </summary>
        public Dictionary<StructureType, GameObject> OutpostPrefabs = new Dictionary<StructureType, GameObject>();

        /// <summary>
        /// Returned by GetPrefab for content types with no collection, and given its own pool in
        /// InitPools.
        /// </summary>
        public GameObject EmptyMapObjectPrefab;

        /// <summary>
        /// MapHeight lifts celestial bodies and fields above their cell.
        /// </summary>
        [Range(0, 1)] public float MapHeight, HeightOffset;
        /// <summary>
        /// StructureHeightOffset lifts stations and outposts through StructurePosition.
        /// </summary>
        [Range(-5, 5)] public float StructureHeightOffset, StructureOverResourceHeightOffset;
        [Range(0, 1)] public float MinOrbitDistanceFromSun, MaxOrbitDistanceFromSun;

        /// <summary>
        /// Holds at most one object per hex. A present key marks the cell as occupied and blocks
        /// any further placement there. Make uses Add, which throws on a duplicate, so every caller
        /// checks the key first.
        /// </summary>
        private readonly Dictionary<HexIndex, GameObject> _cellObjects = new Dictionary<HexIndex, GameObject>();
        /// <summary>
        /// Keyed by prefab name. Entries are inactive objects parked at _nowhere, waiting for Make.
        /// </summary>
        private Dictionary<string, List<GameObject>> _pools;

        /// <summary>
        /// Gates only UpdateMap; the focus position is still tracked every frame.
        /// </summary>
        [Separator("Options")]
        public bool MapUpdatesEnabled = true;

        public bool CullSurroundingCellsOnCloseup = true;

        [Separator("Settings")]
        public float DetailsCullingHeight = 40;
        public float OrbitRingScale = 1;

            /// <summary>
            /// Make puts this tag on new instances, and Remove uses it to find child objects that
            /// can be pooled on their own.
            /// </summary>
            private const string _reusableTagText = "Reusable";

        #region Runtime Functions

        /// <summary>
        /// Sentinel hex far beyond the 350 limit of IsInsideMap. UpdateMap skips frames whose new
        /// focus equals it. Start puts it in the old focus, so on the first move every cell of the
        /// new area counts as entering, while no old-area cell passes IsInsideMap for removal.
        /// </summary>
        private readonly HexIndex _hiddenPos = new HexIndex(9999, 9999);
        /// <summary>
        /// Parking spot for pooled objects, far above the map.
        /// </summary>
        private readonly Vector3 _nowhere = new Vector3(0, 9999999, 0);

        [ContextMenu("Find Reusable Prefabs and Scene Objects")]
        public void FindReusables()
        {
            // Resources.FindObjectsOfTypeAll also returns inactive objects and assets, while
            // FindGameObjectsWithTag below returns only active scene objects. The two counts can
            // therefore differ.
            List<GameObject> prefabs = Resources.FindObjectsOfTypeAll(typeof(GameObject)).Cast<GameObject>().Where(g => g.tag == _reusableTagText).ToList();
            foreach(GameObject prefab in prefabs)
            {
                Debug.Log("Prefab: " + prefab.name, prefab);
            }
            Debug.Log(prefabs.Count + " Prefab(s) found");

            GameObject[] scenePrefabs = GameObject.FindGameObjectsWithTag(_reusableTagText);
            foreach(GameObject scenePrefab in scenePrefabs)
            {
                Debug.Log("Object: " + scenePrefab.name, scenePrefab);
            }
            Debug.Log(scenePrefabs.Length + " Object(s) found");
        }

        protected void Awake()
        {
            // Registers this instance with CelestialPrefabManager as its ICelestialPrefabHandler,
            // which exposes GetPrefab and GetPrefabs.
            CelestialPrefabManager.AssignHandler(this);
        }

        protected void Start()
        {
            InitPools();

            _oldFocusPosition = _hiddenPos;
        }

        protected void Update()
        {
            // The order matters: the new focus is read first, UpdateMap compares it against the
            // previous frame's focus, and only then is the old focus advanced.
            // OnCellStructureAddedOrRemoved also reads _newFocusPosition.
            _newFocusPosition = SingletonMonoBehaviour<RtsCamera>.Instance.LookAt.ToHexIndex();
            
            if (MapUpdatesEnabled)
            {
                UpdateMap();
            }
            
            // Advanced even when map updates are disabled, so once they are enabled again only the
            // difference from the last frame is applied.
            _oldFocusPosition = _newFocusPosition;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            ClearPools();
        }
        
        

        [ContextMenu("Force Update All")]
        public void ForceUpdateAll()
        {
            // Rebuilds every in-map cell within the LOD radius of the last focus, then restarts
            // both billboard coroutines.
            var area = _oldFocusPosition.GetArea(SingletonMonoBehaviour<LODManager>.Instance.MaxRadius);

            foreach(HexIndex pos in area)
            {
                if(IsInsideMap(pos))
                {
                    OnCellContentChanged(pos);
                }
            }
            InitStarBillboardGroup();
            InitCelestialBodiesBillboardGroup();
        }

        #endregion

        #region Setup

        protected void OnEnable()
        {
            // Each subscription here is paired with an unsubscription in OnDisable. InitComplete
            // starts both billboard fills.
            OutpostHandler.Instance.OutpostsAdded += OnCellStructureAddedOrRemoved;
            OutpostHandler.Instance.OutpostsRemoved += OnCellStructureAddedOrRemoved;
            StationHandler.StationsAdded += OnCellStructureAddedOrRemoved;
            StationHandler.StationsRemoved += OnCellStructureAddedOrRemoved;
            StationHandler.StationLevelUpdated += OnStationLevelChanged;
            GameStateManager.InitComplete += InitStarBillboardGroup;
            GameStateManager.InitComplete += InitCelestialBodiesBillboardGroup;
        }

        protected void OnDisable()
        {
            OutpostHandler.Instance.OutpostsAdded -= OnCellStructureAddedOrRemoved;
            OutpostHandler.Instance.OutpostsRemoved -= OnCellStructureAddedOrRemoved;
            StationHandler.StationsAdded -= OnCellStructureAddedOrRemoved;
            StationHandler.StationsRemoved -= OnCellStructureAddedOrRemoved;
            StationHandler.StationLevelUpdated -= OnStationLevelChanged;
            GameStateManager.InitComplete -= InitStarBillboardGroup;
            GameStateManager.InitComplete -= InitCelestialBodiesBillboardGroup;
        }

        protected void OnValidate()
        {
        }

        private void InitPools()
        {
            // On a repeated call, pooled objects are destroyed before the dictionary is replaced.
            if(_pools != null) //on runtime reset
            {
                ClearPools();
            }

            _pools = new Dictionary<string, List<GameObject>>();

            // get all prefab names
            foreach(Prefab prefab in StarPrefabs.Prefabs)
            {
                // A duplicate name just overwrites an empty list. A prefab whose name is missing
                // here makes Make and Remove throw.
                _pools[prefab.GameObject.name] = new List<GameObject>();
            }
            foreach(Prefab prefab in ResourcePrefabs.Prefabs)
            {
                _pools[prefab.GameObject.name] = new List<GameObject>();
            }
            foreach(Prefab prefab in PlanetPrefabs.Prefabs)
            {
                _pools[prefab.GameObject.name] = new List<GameObject>();
            }
            foreach(Prefab prefab in MoonPrefabs.Prefabs)
            {
                _pools[prefab.GameObject.name] = new List<GameObject>();
            }
            foreach(GameObject prefab in StationPrefabs)
            {
                _pools[prefab.name] = new List<GameObject>();
            }
            foreach(GameObject prefab in OutpostPrefabs.Values)
            {
                _pools[prefab.name] = new List<GameObject>();
            }
            _pools[EmptyMapObjectPrefab.name] = new List<GameObject>();
        }

        private void ClearPools()
        {
            foreach(var pool in _pools.Values)
            {
                foreach(var item in pool)
                {
                    Destroy(item);
                }
                pool.Clear();
            }
            _pools.Clear();
        }

        #endregion

        #region Events

        private void OnStationLevelChanged(Station station)
        {
            // Rebuilding the cell lets PlaceStation choose the prefab for the new level.
            OnCellContentChanged(station.Position);
        }

        private void OnCellStructureAddedOrRemoved(params IStructure[] structures)
        {
            // Only structures strictly closer than the LOD radius are rebuilt. One exactly at the
            // radius is skipped here, although UpdateMap's area includes it. Cells beyond the
            // radius are handled when they enter the area.
            structures.Where(x => x.Position.DistanceTo(_newFocusPosition) < SingletonMonoBehaviour<LODManager>.Instance.MaxRadius).Select(x => x.Position).ForEach(OnCellContentChanged);
        }

        private void OnCellContentChanged(HexIndex pos)
        {
            // Remove must come first, because ProcessCellContent returns early while the cell is
            // still occupied.
            Remove(pos); //get rid of old and put new
            ProcessCellContent(pos);
        }

        #endregion

        #region Processing

        private HexIndex _oldFocusPosition;
        private HexIndex _newFocusPosition;
        private List<HexIndex> _oldArea;
        private List<HexIndex> _newArea;
        private readonly List<Cell> _addedArea = new List<Cell>();

        private HashSet<HexIndex> _allStationsPos;

        private HashSet<HexIndex> _allOutpostPos;

        /// <summary>
        /// Works on the difference between two areas. With radius 2 and a focus moving one hex,
        /// old-area cells more than 2 from the new focus are removed and new-area cells more than 2
        /// from the old focus are added. Cells in both areas keep their objects.
        /// </summary>
        private void UpdateMap()
        {
            if(_newFocusPosition == _hiddenPos || _newFocusPosition == _oldFocusPosition)
            {
                return;
            }

            var maxRadius = SingletonMonoBehaviour<LODManager>.Instance.MaxRadius;

            _oldArea = _oldFocusPosition.GetArea(maxRadius).ToList();
            _newArea = _newFocusPosition.GetArea(maxRadius).ToList();

            foreach(HexIndex pos in _oldArea)
            {
                if(pos.DistanceTo(_newFocusPosition) <= maxRadius)
                {
                    continue;
                }
                if(IsInsideMap(pos))
                {
                    Remove(pos);
                }
            }

            foreach(HexIndex pos in _newArea)
            {
                if(pos.DistanceTo(_oldFocusPosition) <= maxRadius)
                {
                    continue;
                }
                // _addedArea is a reused field and is cleared at the end of each pass.
                Cell cell = Cell.At(pos);
                _addedArea.Add(cell);
            }

            // find out stations and outposts
            _allStationsPos = new HashSet<HexIndex>(StationHandler.Instance.GetAll().GetPositions());
            // Built once per move, so the per-cell checks below are set lookups.
            _allOutpostPos = new HashSet<HexIndex>(OutpostHandler.Instance.GetAll().GetPositions());

            foreach(var cell in _addedArea)
            {
                HexIndex pos = cell.Position;
                // The ContainsKey check is repeated before each placement, so the first placement
                // wins: station, then outpost, then body or field.
                if(!_cellObjects.ContainsKey(pos) && _allStationsPos.Contains(pos))
                {
                    PlaceStation(cell);
                }
                if(!_cellObjects.ContainsKey(pos) && _allOutpostPos.Contains(pos))
                {
                    PlaceOutpost(cell);
                }
                if(!_cellObjects.ContainsKey(pos))
                {
                    PlaceCelestialBodyAndResourceField(cell);
                }
            }

            _addedArea.Clear();
        }

        private static bool IsInsideMap(HexIndex position)
        {
            // Uses hex length from the origin, so a length of 350 is inside and 351 is outside.
            return position.Length <= 350;
        }

        public GameObject GetPrefab(CellContentType type)
        {
            switch(type.Type)
            {
                case ContentType.Planet:
                    // type.Id selects the prefab within the collection for that content type.
                    return PlanetPrefabs.Get(type.Id);
                case ContentType.Field:
                    return ResourcePrefabs.Get(type.Id);
                case ContentType.Moon:
                    return MoonPrefabs.Get(type.Id);
                case ContentType.Star:
                    return StarPrefabs.Get(type.Id);
                default:
                    return EmptyMapObjectPrefab;
            }
        }

        public IEnumerable<Prefab> GetPrefabs(ContentType type)
        {
            switch(type)
            {
                case ContentType.Planet:
                    return PlanetPrefabs.Prefabs;
                case ContentType.Field:
                    return ResourcePrefabs.Prefabs;
                case ContentType.Moon:
                    return MoonPrefabs.Prefabs;
                case ContentType.Star:
                    return StarPrefabs.Prefabs;
                default:
                    return EmptySequence.Of<Prefab>();
            }
        }

        private GameObject GetOutpostPrefab(Cell cell)
        {
            return OutpostPrefabs[cell.Outpost.Type];
        }

        private void ProcessCellContent(HexIndex cellPos)
        {
            // Returns early when the cell is already occupied or empty, and otherwise places by
            // priority: station, then outpost, then body or field.
            if(_cellObjects.ContainsKey(cellPos))
            {
                return;
            }

            Cell cell = Cell.At(cellPos);

            if(cell.IsEmpty)
            {
                return;
            }

            if(cell.HasStation)
            {
                PlaceStation(cell);
                return;
            }

            if(cell.HasOutpost)
            {
                PlaceOutpost(cell);
                return;
            }

            PlaceCelestialBodyAndResourceField(cell);
        }

        private void PlaceCelestialBodyAndResourceField(Cell cell)
        {
            CellContentType content = cell.ContentType;
            HexIndex pos = cell.Position;

            // The prefab is looked up before the filter, so Empty content gets
            // EmptyMapObjectPrefab but is still rejected below.
            GameObject prefab = GetPrefab(content);

            if(content.Type == ContentType.Empty
                    || !GeneratePlanetaryBodies
                    || (!GenerateSuns && content.Type == ContentType.Star)
                    || (!GenerateFields && content.Type == ContentType.Field))
            {
                return; //because why not fail early to spare the CPU cycles
            }

            Vector3 heightModifyVector = pos.ToVector3() + Vector3.up * MapHeight;

            GameObject cellObject = Make(prefab, pos, heightModifyVector);

            if(content.Type == ContentType.Planet || content.Type == ContentType.Moon)
            {
                ProcessPlanetsAndMoons(pos, cellObject);
            }
        }

        private void ProcessPlanetsAndMoons(HexIndex cellPos, GameObject obj)
        {
            // Only objects with PlanetVisuals get an orbit billboard and Init. Init also needs the
            // cell to belong to a system on the board.
            Assets.Scripts.PlanetVisuals planetBehaviour = obj.GetComponent<Assets.Scripts.PlanetVisuals>();
            if(!planetBehaviour)
            {
                return;
            }

            if(GeneratePlanetOrbits)
            {
                BillboardGroupPlanetOrbits.Add(cellPos, new Vector4[]{});
            }

            ASystem system = BoardManager.GetSystem(cellPos);
            if(system != null)
            {
                planetBehaviour.Init();
            }
        }

        private void PlaceOutpost(Cell cell)
        {
            HexIndex cellPos = cell.Position;
            Make(GetOutpostPrefab(cell), cellPos, StructurePosition(cellPos));
        }

        private void PlaceStation(Cell cell)
        {
            HexIndex cellPos = cell.Position;

            Station stationBehaviour = cell.Station;
            // When the cell reports no station, nothing is placed and the cell stays unoccupied.
            if(stationBehaviour != null)
            {
                Make(StationPrefabs[stationBehaviour.Level], cellPos, StructurePosition(cellPos));
            }
        }

        private Vector3 StructurePosition(HexIndex cellPos)
        {
            return cellPos.ToVector3() + Vector3.up * StructureHeightOffset;
        }

        private void Remove(HexIndex pos)
        {
            // The orbit billboard is removed before the occupancy check, so it is removed even for
            // a cell with no object.
            if(GeneratePlanetOrbits)
            {
                BillboardGroupPlanetOrbits.Remove(pos);
            }
            if(!_cellObjects.ContainsKey(pos))
            {
                return;
            }
            GameObject toRemove = _cellObjects[pos];
            Transform trueObj = toRemove.transform;

            // The object goes back to the pool named after it, which works because Make gives each
            // instance its prefab's name.
            _pools[toRemove.name].Add(toRemove);
            _cellObjects.Remove(pos);

            trueObj.localPosition = _nowhere;

            toRemove.SetActive(false);

            // Children carrying the reusable tag are pooled under their own names. They are
            // reparented to this object, so they need pool keys of their own.
            foreach(Transform child in trueObj)
            {
                if(child.tag == _reusableTagText)
                {
                    _pools[child.name].Add(child.gameObject);

                    child.SetParent(transform);
                    child.localPosition = _nowhere;

                    child.gameObject.SetActive(false);
                }
            }
        }

        private GameObject Make(GameObject prefab, HexIndex cellPos, Vector3 modifiedPos)
        {
            // The pool is used last-in-first-out: taking from the end makes RemoveAt cheap.
            List<GameObject> pool = _pools[prefab.name];
            GameObject entry;

            if(pool.Count == 0)
            {
                entry = Instantiate(prefab, modifiedPos, Quaternion.identity);
                // Renaming drops the "(Clone)" suffix that Instantiate adds, so Remove can find
                // the pool by name.
                entry.name = prefab.name;
                entry.tag = _reusableTagText;
                entry.transform.SetParent(transform);
            }
            else
            {
                int index = pool.Count - 1;
                entry = pool[index];
                // A reused entry may have come back with a different layer, so it is reset to the
                // prefab's layer, then moved and activated.
                entry.layer = prefab.layer;
                entry.transform.position = modifiedPos;
                entry.SetActive(true);
                pool.RemoveAt(index);
            }

            _cellObjects.Add(cellPos, entry);
            return entry;
        }

        [ContextMenu("Init Star BillboardGroup")]
        public void InitStarBillboardGroup()
        {
            StartCoroutine(InitStarBillboardGroupTask());
        }

        /// <summary>
        /// Adds a billboard for each system whose center cell holds a star. The count shrinks as
        /// items are dequeued, so each frame handles about half of what is left, up to 500: with
        /// 700 queued, the first frame handles 350.
        /// </summary>
        private IEnumerator InitStarBillboardGroupTask()
        {
            const int maxPerFrame = 500;

            var map = BoardManager.GetMap();

            var systemQueue = new Queue<ASystem>(map.Systems.Values);

            while(systemQueue.Count > 0)
            {
                for(int i = 0; i < maxPerFrame && i < systemQueue.Count; i++)
                {
                    var system = systemQueue.Dequeue();

                    HexIndex initialStarPos = system.GetCenter();

                    if(BoardManager.GetContent(initialStarPos).ContentType.Type == ContentType.Star)
                    {
                        BillboardGroupStars.Add(initialStarPos, new Vector4[] { });
                    }
                }

                yield return null;
            }
        }

        [ContextMenu("Init Celestial Bodies BillboardGroup")]
        public void InitCelestialBodiesBillboardGroup()
        {
            StartCoroutine(InitCelestialBodiesBillboardGroupTask());
        }

        private IEnumerator InitCelestialBodiesBillboardGroupTask()
        {
            // Collects the planets and moons of all systems and keeps the first ones, up to the
            // group's Size. They are added at most 256 per frame, and the same halving applies as
            // in the star fill.
            const int maxPerFrame = 256;

            var map = BoardManager.GetMap();

            var bodies = new List<ABody>();
            foreach(var system in map.Systems.Values)
            {
                foreach(var planet in system.GetBodies())
                {
                    switch(planet.ContentType.Type)
                    {
                        case ContentType.Planet:
                        case ContentType.Moon:
                            bodies.Add(planet);
                            break;
                    }
                }
            }

            Debug.Log("InitCelestialBodiesBillboardGroupTask - bodies count:" + bodies.Count);

            var max = Mathf.Min((int)BillboardGroupCelestialBodies.Size, bodies.Count);

            var systemQueue = new Queue<ABody>(bodies.GetRange(0, max));

            while(systemQueue.Count > 0)
            {
                for(int i = 0; i < maxPerFrame && i < systemQueue.Count; i++)
                {
                    var planet = systemQueue.Dequeue();
                    BillboardGroupCelestialBodies.Add(planet.Position, new Vector4[] { });
                }

                yield return null;
            }
        }
        #endregion
    }
}
