/*
 * Keeps a row-based navigator of the player's stations in step with game events and persists its
 * station order and number-key shortcuts as JSON in StarbornePrefs. Station, fleet and movement
 * events, and cell selection, all lead to Setup, which destroys the shown elements, reloads the
 * station order from prefs and instantiates up to nine elements for the row holding the current
 * station. Dragging an element sets IsReordering, which blocks rebuilds, navigation and pings
 * until the drop reads the new order back from the view hierarchy and saves it. Shortcuts map a
 * key number to a station and are cached in _shortcutStations; OnInitComplete clears that cache so
 * the next read reloads it from prefs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.GameStateManagement;
using Newtonsoft.Json;
using Prosper;
using Prosper.Board;
using Prosper.ClientObjects.Requests;
using Prosper.Entities.Stations;
using Prosper.UI;
using DravaRix;
using Starborne.Client.Assets.Code.ClientModel.Handlers;
using Starborne.Client.Handlers;
using Starborne.ClientModel.Handlers;
using Starborne.Commons.ClientObjects.Requests;
using Starborne.Commons.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    /// <summary>
    /// Only one instance is kept, reachable through Instance; station and shortcut state is read
    /// from prefs on each rebuild rather than held across sessions.
    /// </summary>
    public class EmpireNavigatorPresenter : Presenter<EmpireNavigator>
    {
        private static EmpireNavigatorPresenter _instance;

        public static EmpireNavigatorPresenter Instance
        {
            get { return _instance; }
        }

        private bool _isReordering;

        public bool IsReordering
        {
            get { return _isReordering; }
            set
            {
                // Camera control is disabled for as long as reordering lasts, so camera input does
                // nothing while an element is being dragged.
                _isReordering = value;
                RtsCameraControl.Instance.enabled = !value;
            }
        }

        /// <summary>
        /// Holds every station in navigator order, the saved order followed by any owned stations
        /// missing from it; rebuilt from GroupStationsPrefs on each Setup.
        /// </summary>
        private List<Station> _stations = new List<Station>();
        /// <summary>
        /// Holds only the elements of the row on screen, at most nine, so Ping can reach only
        /// stations in that row.
        /// </summary>
        private readonly List<NavigatorStationElement> _stationElements = new List<NavigatorStationElement>();
        private Dictionary<int, Station> _shortcutStations;

        public Dictionary<int, Station> ShortcutStations
        {
            get { return _shortcutStations ?? (_shortcutStations = ShortcutsPrefs); }
        }

        /// <summary>
        /// -1 means no station is chosen yet; DelayedSetup then sets it to the capital's position
        /// in _stations.
        /// </summary>
        private int _currentStationIndex = -1;
        private int _currentGroupIndex;
        private bool _initComplete;
        /// <summary>
        /// Number of stations per navigator row; used for paging, for the insert position after a
        /// drop and for enabling the arrow buttons.
        /// </summary>
        private const int _stationElementRowCount = 9;

        private const string _groupKeyPrefix = "EmpireNavigatorGroup";
        private const string _shortcutsKeyPrefix = "EmpireNavigatorShortcuts";

        protected void Awake()
        {
            if (_instance != null)
            {
                // Destroys only the earlier component, not its GameObject, before this one takes
                // over the static reference.
                DestroyImmediate(_instance);
            }

            _instance = this;
        }

        protected void OnEnable()
        {
            GameStateManager.InitComplete += OnInitComplete;
            CellSelector.CellSelected += Setup;

            // On a later enable, initialisation has already happened, so the station, fleet and
            // movement handlers that OnDisable removed are attached again here.
            if (_initComplete)
            {
                OnInitComplete();
            }
        }

        private void OnInitComplete()
        {
            _shortcutStations = null;
            _initComplete = true;

            // These subscriptions are made only after game-state init, so OnDisable removing
            // handlers that were never added is harmless.
            StationHandler.StationLevelUpdated += SetupSt;
            StationHandler.StationsAdded += Setup;
            StationHandler.StationsRemoved += Setup;
            StationHandler.StationRenamed += SetupSt;
            StationHandler.StationCapitalChanged += Setup;
            StationHandler.StationSupplyChanged += SetupSt;
            StationHandler.StationConstructionQueueModified += SetupSt;
            StationHandler.StationBuildingQueueItemCompleted += Ping;
            StationHandler.StationBuildingQueueItemRushed += SetupSt;
            StationHandler.StationBuildingQueueItemRushed += Ping;
            StationHandler.UnitProductionAdded += Setup;
            StationHandler.UnitProductionStarted += Setup;
            StationHandler.UnitProductionCancelled += Setup;
            StationHandler.UnitProductionDelivered += Setup;
            StationHandler.UnitProductionComplete += Setup;
            StationHandler.UnitProductionComplete += Ping;
            MovementEventHandler.MovementsAdded += Setup;
            MovementEventHandler.MovementsRemoved += Setup;
            FleetHandler.FleetsAdded += Setup;
            FleetHandler.FleetsRemoved += Setup;
            FleetHandler.FleetPositionChanged += Setup;
            FleetHandler.FleetPositionChanged += Ping;
            FleetHandler.FleetSupplierSet += Setup;

            Setup();
        }

        protected void OnDisable()
        {
            GameStateManager.InitComplete -= OnInitComplete;

            StationHandler.StationLevelUpdated -= SetupSt;
            StationHandler.StationsAdded -= Setup;
            StationHandler.StationsRemoved -= Setup;
            StationHandler.StationRenamed -= SetupSt;
            StationHandler.StationCapitalChanged -= Setup;
            StationHandler.StationSupplyChanged -= SetupSt;
            StationHandler.StationConstructionQueueModified -= SetupSt;
            StationHandler.StationBuildingQueueItemCompleted -= Ping;
            StationHandler.StationBuildingQueueItemRushed -= SetupSt;
            StationHandler.StationBuildingQueueItemRushed -= Ping;
            StationHandler.UnitProductionAdded -= Setup;
            StationHandler.UnitProductionStarted -= Setup;
            StationHandler.UnitProductionCancelled -= Setup;
            StationHandler.UnitProductionDelivered -= Setup;
            StationHandler.UnitProductionComplete -= Setup;
            StationHandler.UnitProductionComplete -= Ping;
            MovementEventHandler.MovementsAdded -= Setup;
            MovementEventHandler.MovementsRemoved -= Setup;
            FleetHandler.FleetsAdded -= Setup;
            FleetHandler.FleetsRemoved -= Setup;
            FleetHandler.FleetPositionChanged -= Setup;
            FleetHandler.FleetPositionChanged -= Ping;
            FleetHandler.FleetSupplierSet -= Setup;
            CellSelector.CellSelected -= Setup;
        }

        public void NavigateRows(int indexOffset)
        {
            if (IsReordering)
            {
                return;
            }

            // Wrap makes stepping past either end loop around, and the rebuild that follows shows
            // whichever row the new index lands in.
            _currentStationIndex = Wrap(_currentStationIndex + indexOffset, _stations.Count);
            var station = _stations[_currentStationIndex];
            // Passing false selects the station's cell without moving the camera.
            GoToCell(station.Cell, false);
            Setup();
        }

        public void SetActiveStation(Station station)
        {
            // Stations not in the list leave the current index unchanged.
            if (_stations.Contains(station))
            {
                _currentStationIndex = _stations.IndexOf(station);
            }
        }

        private int Wrap(int index, int size)
        {
            // Adding size before the second modulo turns C#'s negative remainders into a valid
            // index; for index -1 and size 5, (-1 + 5) % 5 gives 4, and index 5 gives 0.
            return (index % size + size) % size;
        }

        public void AssignStationKey(int number)
        {
            // Acts as a toggle: assigning a station to the key it already holds clears that key,
            // for example key 2 holding A and AssignStationKey(2) with A selected leaves 2 empty.
            // Assigning A to 3 while B holds 3 drops A's old key and B, then maps 3 to A.
            var station = StationHandler.Instance.At(CellSelector.SelectedCell.Position);

            if (station != null && station.Owner == Player.Me)
            {
                // Reading ShortcutStations first reloads the backing field if it was reset in
                // OnInitComplete, so the direct reads below are safe.
                var alreadyContains = ShortcutStations.ContainsValue(station);
                var alreadyBeingRemoved = false;
                if (alreadyContains)
                {
                    var currentKey = _shortcutStations.GetKeyOf(station);
                    _shortcutStations.Remove(currentKey);
                    alreadyBeingRemoved = currentKey == number;
                }

                if (_shortcutStations.ContainsKey(number))
                {
                    _shortcutStations.Remove(number);
                }

                if(!alreadyBeingRemoved)
                    _shortcutStations.Add(number, station);
            }

            // The shortcut map is written and saved even when no owned station is selected.
            ShortcutsPrefs = ShortcutStations;

            Setup();
        }

        public void UseStationKey(int number)
        {
            if (IsReordering)
            {
                return;
            }
            if (!ShortcutStations.ContainsKey(number))
            {
                return;
            }

            // A station that has changed owner loses its shortcut and nothing is selected.
            Station station = ShortcutStations[number];

            if (station.Owner != Player.Me)
            {
                ShortcutStations.Remove(number);
                return;
            }
            // The first press selects the station and makes it current; a second press while it is
            // already selected centres the camera on it.
            if (CellSelector.SelectedCell != station.Cell)
            {
                SetActiveStation(station);

                CellSelector.DeselectCell();
                CellSelector.SelectCell(station.Cell);
            }
            else
            {
                RtsCameraControl.Instance.GoToStation(station);
            }
        }

        public void Focus()
        {
            // Does nothing when the selected cell has no station.
            Station station = StationHandler.Instance.At(CellSelector.SelectedCell.Position);

            if (station == null)
            {
                return;
            }

            RtsCameraControl.Instance.GoToStation(station);
        }

        public void OnElementGrabbed()
        {
            IsReordering = true;
        }

        public void OnElementDropped()
        {
            IsReordering = false;
            // The elements are re-read from the container in hierarchy order, which after a drag
            // reflects the order the player dropped them in.
            _stationElements.Clear();
            _stationElements.AddRange(View.EmpireStationsContainer.GetComponentsInChildren<NavigatorStationElement>());
            UpdateStationsOrderFromStationElements();
            // The order must be written to prefs before Setup, because DelayedSetup refills
            // _stations from GroupStationsPrefs and would otherwise restore the old order.
            GroupStationsPrefs = _stations.Distinct().ToList();
            StarbornePrefs.Save();
            Setup();
        }

        private void UpdateStationsOrderFromStationElements()
        {
            // Takes the shown stations out of the full list, then inserts them back in element
            // order at the start of the current row; on row 1 they are placed from index 9 onward.
            foreach (var station in _stationElements)
            {
                var s = station.Station;
                _stations.Remove(s);
            }

            var stations = new List<Station>();

            foreach (var s in _stationElements)
            {
                stations.Add(s.Station);
            }

            _stations.InsertRange(CurrentRowIndex*_stationElementRowCount, stations);
        }

        private void GoToCell(Cell stationCell, bool moveCamera)
        {
            CellSelector.DeselectCell();
            CellSelector.SelectCell(stationCell);

            if (moveCamera)
            {
                RtsCameraControl.Instance.GoToHex(stationCell.Position);
            }
        }

        /// <summary>
        /// These overloads only adapt each event's signature to the parameterless rebuild; their
        /// arguments are ignored.
        /// </summary>
        private void SetupSt(Station station)
        {
            Setup();
        }

        private void Setup(Fleet fleet)
        {
            Setup();
        }

        private void Setup(Fleet fleet, Station oldStation)
        {
            Setup();
        }

        private void Setup(Fleet[] fleets)
        {
            Setup();
        }

        private void Setup(Station oldCapital, Station newCapital)
        {
            Setup();
        }

        private void Setup(Station[] stations)
        {
            Setup();
        }

        private void Setup(Cell obj)
        {
            Setup();
        }

        private void Setup(Station station, ConstructionRequest request)
        {
            Setup();
        }

        private void Setup(Station station, UnitProductionRequest request)
        {
            Setup();
        }

        private void Setup(Station station, UnitProductionRequest request, int count)
        {
            Setup();
        }

        private void Setup(MovementEvent[] movementEvents)
        {
            // Movement changes trigger a rebuild only when at least one movement is not owned by
            // the player.
            if (movementEvents.Any(movement => movement.GetOwner() != Player.Me))
            {
                Setup();
            }
        }

        private void Ping(Fleet fleet)
        {
            // The fleet's position may hold no station, in which case the lookup is null and the
            // pinged overload does nothing.
            Ping(StationHandler.Instance.At(fleet.Position));
        }

        private void Ping(Station station, ConstructionRequest request)
        {
            Ping(station);
        }

        private void Ping(Station station, UnitProductionRequest request)
        {
            Ping(station);
        }

        private void Ping(Station currentStation)
        {
            if (IsReordering)
            {
                return;
            }
            if (currentStation != null)
            {
                // Only stations in the row on screen have an element, so events for stations in
                // other rows produce no ping.
                NavigatorStationElement element = _stationElements.FirstOrDefault(s => s.Station == currentStation);
                if (element)
                {
                    element.Ping();
                }
            }
        }

        private int CurrentRowIndex
        {
            // Subtracting the remainder rounds down to a multiple of nine; for index 20 that gives
            // (20 - 2) / 9 = 2, the row covering indices 18 to 26. An index of -1 gives (-1 - -1)
            // / 9 = 0, the first row.
            get { return (_currentStationIndex - _currentStationIndex%_stationElementRowCount)/_stationElementRowCount; }
        }

        private void Setup()
        {
            if (IsReordering)
            {
                return;
            }

            DelayedSetup();
        }

        private void DelayedSetup()
        {
            // Unity's overloaded equality reports a destroyed component as null, so a rebuild
            // raised by an event after destruction stops here.
            if (this == null)
            {
                return;
            }

            Prosper.Entities.Empires.Empire empire = Player.Me.Empire;

            // Without an empire there is nothing to show, and the existing elements stay
            // untouched.
            if (empire == null)
            {
                return;
            }

            foreach (NavigatorStationElement stationElement in _stationElements)
            {
                // Elements that are already destroyed are skipped; all others are destroyed
                // before being removed from the list below.
                if (stationElement && stationElement.gameObject)
                {
                    Destroy(stationElement.gameObject);
                }
            }

            _stationElements.Clear();
            _stations.Clear();
            _stations.AddRange(GroupStationsPrefs);

            if (_currentStationIndex == -1)
            {
                // If the capital is not in the list, IndexOf leaves the index at -1, which still
                // maps to row 0.
                _currentStationIndex = _stations.IndexOf(empire.Capital);
            }

            IEnumerable<Station> stations = _stations
                .Skip(CurrentRowIndex * _stationElementRowCount)
                .Take(_stationElementRowCount);

            foreach (Station station in stations)
            {
                // Each element is parented without keeping world position and appended last, so
                // sibling order matches station order, which OnElementDropped later relies on.
                NavigatorStationElement stationElement = Instantiate(View.NavigatorStationElement);
                stationElement.transform.SetParent(View.EmpireStationsContainer.transform, false);
                stationElement.transform.SetAsLastSibling();

                stationElement.Setup(station);

                _stationElements.Add(stationElement);
            }

            // Rewrites the order with duplicates removed, so stations that appeared only through
            // the empire fallback are saved and keep their place next time.
            GroupStationsPrefs = _stations.Distinct().ToList();

            {
                // The arrow buttons are usable only when there is more than one row, that is more
                // than nine stations.
                bool interactable = _stations.Count > _stationElementRowCount;
                View.NavigateLeft.interactable = interactable;
                View.NavigateRight.interactable = interactable;
            }
        }

        private Dictionary<int, Station> ShortcutsPrefs
        {
            get
            {
                // Shortcuts are stored as key number to station id; each read builds a new
                // dictionary, which is why ShortcutStations caches the result.
                var dictionary = GetFromPrefs<Dictionary<int, int>>(GetNavigatorShortcutsPlayerPrefsKey());
                if (dictionary == null)
                {
                    return new Dictionary<int, Station>();
                }
                var retreivedMap = new Dictionary<int, Station>();
                foreach (var intPair in dictionary)
                {
                    var station = StationHandler.Instance.GetStation(intPair.Value);
                    // Ids that no longer resolve to a station are dropped from the returned map,
                    // though the stored entry stays until the next write.
                    if(station != null)
                        retreivedMap.Add(intPair.Key, station);
                }
                return retreivedMap;

            }
            set
            {
                var idMap = value.ToDictionary(pair => pair.Key, pair => pair.Value.Id);
                SetToPrefs(GetNavigatorShortcutsPlayerPrefsKey(), idMap);
                StarbornePrefs.Save();
            }
        }

        private List<Station> GroupStationsPrefs
        {
            get
            {
                var key = GetGroupPlayerPrefsKey();
                var stationIds = GetFromPrefs<List<int>>(key);
                if (stationIds == null)
                {
                    // With nothing saved, or saved data that failed to parse, the order falls back
                    // to the empire's own station order.
                    return Player.Me.Empire.Stations.ToList();
                }

                var existingStations = new List<Station>();
                foreach (var stationId in stationIds)
                {
                    var station = StationHandler.Instance.GetStation(stationId);
                    // Saved stations that no longer exist or are no longer owned are skipped, and
                    // owned stations absent from the saved list are appended; saved [3, 7, 5] with
                    // 7 lost and a new station 9 yields [3, 5, 9].
                    if (station != null && station.Owner == Player.Me)
                    {
                        existingStations.Add(station);
                    }
                }

                IEnumerable<Station> unknownStations = Player.Me.Empire.Stations.Except(existingStations);
                existingStations.AddRange(unknownStations);

                return existingStations;
            }
            set
            {
                string key = GetGroupPlayerPrefsKey();
                // Only station ids are stored, and nothing is flushed to disk here; callers call
                // StarbornePrefs.Save when needed.
                SetToPrefs(key, value.Select(s => s.Id).ToList());
            }
        }

        private T GetFromPrefs<T>(string key)
        {
            // A missing key logs a warning and returns the default, null for the list and
            // dictionary types used here, which callers treat as nothing saved.
            if (!StarbornePrefs.HasKey(key))
            {
                Debug.LogWarning("No StarbornePrefs for " + key);
                return default(T);
            }
            string prefsString = StarbornePrefs.GetString(key);
            try
            {
                return JsonConvert.DeserializeObject<T>(prefsString);
            }
            catch (Exception)
            {
                return default(T);
            }
        }

        private void SetToPrefs<T>(string key, T obj)
        {
            string serializedValue = JsonConvert.SerializeObject(obj);
            StarbornePrefs.SetString(key, serializedValue);
        }

        private string GetGroupPlayerPrefsKey()
        {
            // The key is the prefix followed by the group index, "EmpireNavigatorGroup0" for group
            // 0.
            return _groupKeyPrefix + _currentGroupIndex;
        }

        private string GetNavigatorShortcutsPlayerPrefsKey()
        {
            return _shortcutsKeyPrefix;
        }
    }
}
