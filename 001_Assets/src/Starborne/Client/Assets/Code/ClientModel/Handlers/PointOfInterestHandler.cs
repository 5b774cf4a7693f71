/*
 * Keeps a client-side cache of map points of interest (notable battles and destroyed stations),
 * grouped by hex position, and builds the tooltip text shown for them. Requests go to the server
 * through NetworkRelay, with each kind limited to one request per interval. Responses arrive
 * through listeners registered in OnInitialized, which clear the matching type from the cache
 * before adding the new entries. After each update the map is redrawn with
 * RefreshPointsOfInterest. PoiType holds the overlay the player has turned on, and
 * GetPointsOfInterestTextAt uses it to decide which entries to describe.
 */
using Assets.Code.Components.Interface;
using Assets.Code.Components.Renderers;
using Assets.Code.GameStateManagement;
using Assets.UI_Resources.UI_Scripts;
using ExitGames.Client.Photon;
using Prosper;
using Prosper.Commons.Entities.Messages;
using DravaRix;
using Starborne.Client.Assets.Code.Components.Helpers;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Client.Assets.Graphics.Scripts;
using Starborne.Client.Assets.Graphics.Scripts.BillboardGroups;
using Starborne.Client.Handlers;
using Starborne.Commons;
using Starborne.Commons.Entities.PointsOfInterest;
using Starborne.Commons.Networking;
using Starborne.Shared.Commons.Entities.PointsOfInterest;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Starborne.Client.Assets.Code.ClientModel.Handlers
{
    public class PointOfInterestHandler : AClientHandler<APointOfInterest, int>
    {
        // to prevent spamming
        private DateTime _lastRankingsUpdate;
        /// <summary>
        /// Each timestamp starts at default(DateTime), which is DateTime.MinValue, so the first
        /// request of each kind always passes its interval check.
        /// </summary>
        private DateTime _lastTopBattleUpdate;
        private DateTime _lastTopRecentBattleUpdate;
        private DateTime _lastDestroyedStationsUpdate;
        private DateTime _lastRecentActivityUpdate;

        /// <summary>
        /// The overlay currently shown, or null when none is active. TogglePoi sets it, and it
        /// selects the branch in GetPointsOfInterestTextAt.
        /// </summary>
        public PointOfInterestType? PoiType;

        /// <summary>
        /// Upper limit on entries listed in one tooltip. When a further entry exists, "[...]" is
        /// appended instead.
        /// </summary>
        private const int _poiTextMaxCount = 3;

        /// <summary>
        /// Each hex keeps a list of every point of interest at that position, with no two sharing
        /// both Type and Id. ClearPointsOfType removes entries but never removes keys, so a
        /// position can remain with an empty list.
        /// </summary>
        private readonly Dictionary<Prosper.HexIndex, List<APointOfInterest>> _pointsOfInterest =
            new Dictionary<Prosper.HexIndex, List<APointOfInterest>>();

        public PointOfInterestHandler() { }

        /// <summary>
        /// Resolved from ClientServices on every access rather than cached in a static field.
        /// </summary>
        public static PointOfInterestHandler Instance => ClientServices.Get<PointOfInterestHandler>();

        #region Overrides

        /// <summary>
        /// Each subscription made here is undone in OnCleared. If either side changes without the
        /// other, a cleared handler keeps receiving responses and display-state events.
        /// </summary>
        protected override void OnInitialized()
        {
            AddListener(OperationCode.GetTopBattles, OnRequestTopBattlesResponse);
            AddListener(OperationCode.GetTopRecentBattles, OnRequestTopRecentBattlesResponse);
            AddListener(OperationCode.GetRecentDestroyedStations, OnRequestRecentDestroyedStations);
            AddListener(OperationCode.GetRecentPointsOfInterest, OnGetRecentPointsOfInterest);

            DisplayStateManager.Instance.DisplayStateChanged += OnDisplayStateChanged;
            GameStateManager.InitComplete += RequestEverything;
        }

        protected override void OnCleared()
        {
            RemoveListener(OperationCode.GetTopBattles, OnRequestTopBattlesResponse);
            RemoveListener(OperationCode.GetTopRecentBattles, OnRequestTopRecentBattlesResponse);
            RemoveListener(OperationCode.GetRecentDestroyedStations, OnRequestRecentDestroyedStations);
            RemoveListener(OperationCode.GetRecentPointsOfInterest, OnGetRecentPointsOfInterest);

            DisplayStateManager.Instance.DisplayStateChanged -= OnDisplayStateChanged;
            GameStateManager.InitComplete -= RequestEverything;
        }

        /// <summary>
        /// Map updates for points of interest go through the RefreshPointsOfInterest calls in this
        /// class, not through these hooks.
        /// </summary>
        protected override void TriggerItemsAdded(APointOfInterest[] items)
        {
        }

        protected override void TriggerItemsRemoved(APointOfInterest[] items)
        {
        }

        #endregion

        #region Request

        /// <summary>
        /// Sends the request behind one overlay type. Each target method applies its own interval,
        /// so calling this repeatedly is cheap. A type not listed here throws.
        /// </summary>
        public void TryRequestPoi(PointOfInterestType type)
        {
            switch (type)
            {
                case PointOfInterestType.RecentDestroyedStations:
                    TryRequestRecentDestroyedStations();
                    break;

                case PointOfInterestType.MostDevastatingBattles:
                    TryRequestTopBattles();
                    break;

                case PointOfInterestType.MostDevastatedBattles:
                    TryRequestTopRecentBattles();
                    break;

                case PointOfInterestType.PlayerRankings:
                    TryRequestPlayerRankings();
                    break;

                case PointOfInterestType.MostRecentActivity:
                    TryRequestRecentActivity();
                    break;

                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }

        /// <summary>
        /// Renderer visibility is set on every call, so the rankings group hides as soon as another
        /// overlay is chosen. The rankings themselves are rebuilt at most once every three minutes.
        /// </summary>
        public void TryRequestPlayerRankings()
        {
            var billboardGroup = MapWidgetGenerator.Instance.RankingsInfluenceGroup;

            ToggleBillboardGroup(billboardGroup, PoiType == PointOfInterestType.PlayerRankings && PoiType != null);

            // Strictly greater than three: a call exactly three minutes after the last rebuild is
            // still skipped.
            if ((StarTime.Now - _lastRankingsUpdate).TotalMinutes > 3)
            {
                _lastRankingsUpdate = StarTime.Now;
                MapWidgetGenerator.SetupRankingsGroup();
            }
        }

        /// <summary>
        /// Turns the Renderer on each target on or off, then calls Reset on the zoom-driven alpha
        /// component found under the group.
        /// </summary>
        private static void ToggleBillboardGroup(BillboardGroup group, bool state)
        {
            foreach (var target in group.Targets)
                target.GetComponent<Renderer>().enabled = state;

            group.GetComponentInChildren<SetMaterialAlphaFromZoom>().Reset();
        }

        private void TryRequestTopBattles()
        {
            // Example: a request sent at t = 0 s blocks a call at t = 45 s (0.75 minutes, not
            // above 1). A call at t = 90 s (1.5 minutes) sends again and restarts the interval.
            // The other TryRequest methods below follow the same rule.
            if ((StarTime.Now - _lastTopBattleUpdate).TotalMinutes > 1)
            {
                _lastTopBattleUpdate = StarTime.Now;
                NetworkRelay.SendOperation(OperationCode.GetTopBattles);
            }
        }

        private void TryRequestTopRecentBattles()
        {
            if ((StarTime.Now - _lastTopRecentBattleUpdate).TotalMinutes > 1)
            {
                _lastTopRecentBattleUpdate = StarTime.Now;
                NetworkRelay.SendOperation(OperationCode.GetTopRecentBattles);
            }
        }

        private void TryRequestRecentActivity()
        {
            if ((StarTime.Now - _lastRecentActivityUpdate).TotalMinutes > 1)
            {
                _lastRecentActivityUpdate = StarTime.Now;
                NetworkRelay.SendOperation(OperationCode.GetRecentPointsOfInterest);
            }
        }

        private void TryRequestRecentDestroyedStations()
        {
            if ((StarTime.Now - _lastDestroyedStationsUpdate).TotalMinutes > 1)
            {
                _lastDestroyedStationsUpdate = StarTime.Now;
                NetworkRelay.SendOperation(OperationCode.GetRecentDestroyedStations);
            }
        }

        #endregion

        #region Response

        private void OnRequestTopBattlesResponse(OperationResponse response)
        {
            // The clear runs before the success check in OnGetPointOfInterestResponse, so a failed
            // response still empties this type from the cache.
            ClearPointsOfType(PointOfInterestType.MostDevastatingBattles);
            OnGetPointOfInterestResponse(response);
        }

        private void OnRequestTopRecentBattlesResponse(OperationResponse response)
        {
            ClearPointsOfType(PointOfInterestType.MostDevastatedBattles);
            OnGetPointOfInterestResponse(response);
        }

        private void OnRequestRecentDestroyedStations(OperationResponse response)
        {
            ClearPointsOfType(PointOfInterestType.RecentDestroyedStations);
            OnGetPointOfInterestResponse(response);
        }

        #endregion

        /// <summary>
        /// Creates the list for a new position on first use. An entry is skipped when the same
        /// position already holds one with equal Type and Id, so receiving the same data again does
        /// not add duplicates. A null array throws in the foreach.
        /// </summary>
        private void AddPointOfInterest(params APointOfInterest[] pointsOfInterestToAdd)
        {
            foreach (var pointOfInterest in pointsOfInterestToAdd)
            {
                var position = pointOfInterest.Position;

                if(!_pointsOfInterest.ContainsKey(position))
                    _pointsOfInterest.Add(position, new List<APointOfInterest>());

                var pointsOfInterestOfList = _pointsOfInterest[position];

                if(!pointsOfInterestOfList.Any(poi => poi.Type == pointOfInterest.Type && poi.Id == pointOfInterest.Id))
                    pointsOfInterestOfList.Add(pointOfInterest);
            }
        }

        private void ClearPointsOfType(PointOfInterestType type)
        {
            // Collected with ToArray first because removing from the lists while a SelectMany over
            // them is being enumerated would throw.
            var poisToRemove = _pointsOfInterest.Values.SelectMany(list => list).Where(poi => poi.Type == type).ToArray();

            foreach (var poi in poisToRemove)
            {
                // The position's list always exists here, since every entry found came from one of
                // these lists under its own Position.
                var pointsOfInterestOfList = _pointsOfInterest[poi.Position];
                pointsOfInterestOfList.Remove(poi);
            }
        }

        /// <summary>
        /// Turning a type on replaces the active overlay and requests its data. Turning it off
        /// clears PoiType only when that type is the active one, so switching off a type that is
        /// not shown leaves the current overlay alone. The map is refreshed in both cases.
        /// </summary>
        public void TogglePoi(bool state, PointOfInterestType type)
        {
            if (state)
            {
                PoiType = type;
                TryRequestPoi(type);
            }
            else
            {
                if (PoiType == type && PoiType != null)
                    PoiType = null;
            }

            MapWidgetGenerator.Instance.RefreshPointsOfInterest();
        }

        /// <summary>
        /// May include positions whose lists are empty after ClearPointsOfType, so callers should
        /// expect positions with nothing to show.
        /// </summary>
        public List<Prosper.HexIndex> GetPositions()
        {
            return _pointsOfInterest.Keys.ToList();
        }

        /// <summary>
        /// Returns the entry of the given type at a position that sorts first, i.e. the one that
        /// compares greatest. For MostRecentActivity a destroyed station takes priority, then a
        /// MostDevastatedBattles entry. Returns null for an unknown or empty position, or when no
        /// entry matches.
        /// </summary>
        public APointOfInterest GetMainPoiAt(Prosper.HexIndex position, PointOfInterestType type)
        {
            var toRank = _pointsOfInterest.ContainsKey(position)
                             ? _pointsOfInterest[position].ToList()
                             : new List<APointOfInterest>();

            if (toRank.Count == 0)
                return null;

            if (type == PointOfInterestType.MostRecentActivity)
            {
                var destroyedStations = GetSorted(toRank.Where(p => p.Type == PointOfInterestType.RecentDestroyedStations)).ToArray();

                if (destroyedStations.Any())
                    return destroyedStations.First();

                var battles = GetSorted(toRank.Where(p => p.Type == PointOfInterestType.MostDevastatedBattles)).ToArray();

                if (battles.Any())
                    return battles.First();
            }
            else
                return GetSorted(toRank.Where(p => p.Type == type)).FirstOrDefault();

            return null;
        }

        /// <summary>
        /// Rank is one-based: the battle that sorts first among all cached battles of its Type gets
        /// 1.
        /// </summary>
        public int GetBattleRank(NotableBattle notableBattle)
        {
            var rank = GetBattleIndex(notableBattle) + 1;
            return rank;
        }

        private int GetBattleIndex(NotableBattle notableBattle)
        {
            // The ranking covers the whole map, not one position, because it draws on every cached
            // entry of the battle's Type.
            var battles = GetSortedPointsOfInterestOfType(notableBattle.Type).ToArray();
            return battles.IndexOf(battle => battle.Id == notableBattle.Id);
        }

        public IEnumerable<T> GetPointsOfInterestOfType<T>() where T: APointOfInterest
        {
            // Filters by runtime class rather than by the Type property, unlike the overload
            // below.
            return _pointsOfInterest.Values.SelectMany(list => list).OfType<T>();
        }

        public IEnumerable<APointOfInterest> GetPointsOfInterestOfType(PointOfInterestType type)
        {
            return _pointsOfInterest.Values.SelectMany(list => list).Where(poi => poi.Type == type);
        }

        public IEnumerable<T> GetPointsOfInterestOfTypeAt<T>(Prosper.HexIndex position) where T : APointOfInterest
        {
            // An unknown position yields an empty sequence rather than null, so callers can
            // enumerate the result directly.
            if (!_pointsOfInterest.ContainsKey(position))
                return new List<T>();

            return _pointsOfInterest[position].OfType<T>();
        }

        public IEnumerable<T> GetSortedPointsOfInterestOfType<T>() where T : APointOfInterest
        {
            var pointsOfInterest = GetPointsOfInterestOfType<T>();
            return GetSorted(pointsOfInterest);
        }

        public IEnumerable<APointOfInterest> GetSortedPointsOfInterestOfType(PointOfInterestType type)
        {
            var pointsOfInterest = GetPointsOfInterestOfType(type);
            return GetSorted(pointsOfInterest);
        }

        public IEnumerable<T> GetOrderedPointsOfInterestOfTypeAt<T>(Prosper.HexIndex position) where T : APointOfInterest
        {
            var pointsOfInterest = GetPointsOfInterestOfTypeAt<T>(position);
            return GetSorted(pointsOfInterest);
        }

        /// <summary>
        /// Copies the input into a new list and sorts it by CompareTo with the arguments swapped,
        /// which gives descending order. The greatest entry comes first and the caller's sequence
        /// is not modified.
        /// </summary>
        public IEnumerable<T> GetSorted<T>(IEnumerable<T> pointsOfInterest) where T : APointOfInterest
        {
            var list = pointsOfInterest.ToList();

            list.Sort((x, y) => y.CompareTo(x));

            return list;
        }

        public string GetPointsOfInterestTextAt(Prosper.HexIndex position)
        {
            // With no overlay active the tooltip is empty.
            if (PoiType == null)
                return string.Empty;

            var stringBuilder = new StringBuilder();
            var timeFrame = Prosper.GameRules.NumMinutesForTopRecentBattles;
            var battleIdsAlreadyAdded = new HashSet<int>();
            // One counter covers every entry appended in a call, so the three-entry limit applies
            // to stations and battles together.
            var numPoisAdded = 0;

            switch (PoiType.Value)
            {
                case PointOfInterestType.MostRecentActivity:

                    var destroyedStation = GetMainPoiAt(position, PointOfInterestType.RecentDestroyedStations) as DestroyedStation;
                    var notableBattle = GetMainPoiAt(position, PointOfInterestType.MostDevastatedBattles) as NotableBattle;

                    // When a hex has both a destroyed station and a recent battle, only the
                    // leading one of each is shown. Otherwise every station and then every recent
                    // battle is listed, up to the shared limit.
                    if (destroyedStation != null && notableBattle != null)
                    {
                        var destroyedStationText = GetDestroyedStationText(destroyedStation);
                        stringBuilder.AppendLine(destroyedStationText);

                        var topBattleText = GetTopBattleText(notableBattle, timeFrame, "<b>Top Recent Battle Nº{0}</b>");
                        stringBuilder.AppendLine(topBattleText);
                    }
                    else
                    {
                        var destroyedStations = GetOrderedPointsOfInterestOfTypeAt<DestroyedStation>(position);

                        foreach (var destroyedStationToAppend in destroyedStations)
                        {
                            // Example: with two stations and three recent battles, both stations
                            // are added (count 2), one battle is added (count 3), and the next
                            // battle produces "[...]". With exactly three entries in total, no
                            // marker is added.
                            if (numPoisAdded >= _poiTextMaxCount)
                            {
                                stringBuilder.AppendLine("[...]");
                                break;
                            }

                            var destroyedStationToAppendText = GetDestroyedStationText(destroyedStationToAppend);
                            stringBuilder.AppendLine(destroyedStationToAppendText);
                            numPoisAdded++;
                        }

                        var battles = GetOrderedPointsOfInterestOfTypeAt<TopRecentBattle>(position);

                        foreach (var battleToAppend in battles)
                        {
                            if (numPoisAdded >= _poiTextMaxCount)
                            {
                                stringBuilder.AppendLine("[...]");
                                break;
                            }

                            if (battleIdsAlreadyAdded.Contains(battleToAppend.CombatId))
                                continue;

                            var topBattleText = GetTopBattleText(battleToAppend, timeFrame, "<b>Top Recent Battle Nº{0}</b>");
                            stringBuilder.AppendLine(topBattleText);
                            numPoisAdded++;
                        }
                    }

                    break;

                case PointOfInterestType.MostDevastatingBattles:

                    var topBattles = GetOrderedPointsOfInterestOfTypeAt<TopBattle>(position);

                    foreach (var battleToAppend in topBattles)
                    {
                        if (numPoisAdded >= _poiTextMaxCount)
                        {
                            stringBuilder.AppendLine("[...]");
                            break;
                        }

                        // Records each shown battle's CombatId in the set that the recent-battle
                        // loops check before appending.
                        battleIdsAlreadyAdded.Add(battleToAppend.CombatId);
                        var topBattleText = GetTopBattleText(battleToAppend, timeFrame, "<b>Top all-time Battle Nº{0}</b>");
                        stringBuilder.AppendLine(topBattleText);
                        numPoisAdded++;
                    }

                    break;

                case PointOfInterestType.MostDevastatedBattles:

                    var topRecentBattles = GetOrderedPointsOfInterestOfTypeAt<TopRecentBattle>(position);
                    foreach (var battleToAppend in topRecentBattles)
                    {
                        if (numPoisAdded >= _poiTextMaxCount)
                        {
                            stringBuilder.AppendLine("[...]");
                            break;
                        }

                        if (battleIdsAlreadyAdded.Contains(battleToAppend.CombatId))
                            continue;

                        var topBattleText = GetTopBattleText(battleToAppend, timeFrame, "<b>Top Recent Battle Nº{0}</b>");
                        stringBuilder.AppendLine(topBattleText);
                        numPoisAdded++;
                    }

                    break;

                case PointOfInterestType.RecentDestroyedStations:
                {
                    var destroyedStations = GetOrderedPointsOfInterestOfTypeAt<DestroyedStation>(position);

                    foreach (var destroyedStationToAppend in destroyedStations)
                    {
                        if (numPoisAdded >= _poiTextMaxCount)
                        {
                            stringBuilder.AppendLine("[...]");
                            break;
                        }

                        var destroyedStationText = GetDestroyedStationText(destroyedStationToAppend);
                        stringBuilder.AppendLine(destroyedStationText);
                        numPoisAdded++;
                    }

                    break;
                }

                // Rankings have no tooltip text, so this returns an empty string.
                case PointOfInterestType.PlayerRankings:
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// The title places the battle's rank into the {0} slot of titleFormat. Battles older than
        /// timeFrame minutes show their short date, and newer ones show the elapsed time. The
        /// closing line gives ship count and total cost.
        /// </summary>
        public string GetTopBattleText(NotableBattle notableBattle, int timeFrame, string titleFormat) 
        {
            var stringBuilder = new StringBuilder();
            var rank = GetBattleRank(notableBattle);

            var topBattleTitle = Extras.Primary(string.Format(titleFormat, rank));
            stringBuilder.AppendLine(topBattleTitle);

            var dateCreatedDifference = StarTime.Now - notableBattle.DateCreated;

            string pilotsText;
            // The winner's name comes first. Every result other than AttackerWin or DefenderWin is
            // described as a tie.
            switch (notableBattle.Result)
            {
                case CombatResultType.AttackerWin:
                    pilotsText = string.Format("{0} {1} {2}", notableBattle.AttackerName, Extras.Ternary("defeated"), notableBattle.DefenderName);
                    break;

                case CombatResultType.DefenderWin:
                    pilotsText = string.Format("{0} {1} {2}", notableBattle.DefenderName, Extras.Ternary("defeated"), notableBattle.AttackerName);
                    break;

                default:
                    pilotsText = string.Format("{0} {1} {2}", notableBattle.AttackerName, Extras.Ternary("tied with"), notableBattle.DefenderName);
                    break;
            }

            // Example: if timeFrame were 120, a battle 90 minutes old would show its elapsed time,
            // and one 150 minutes old would show its date.
            if (dateCreatedDifference.TotalMinutes > timeFrame)
                stringBuilder.AppendLine(string.Format("On {0}, {1}", notableBattle.DateCreated.ToShortDateString(), pilotsText));
            else
                stringBuilder.AppendLine(string.Format("{0} ago, {1}", dateCreatedDifference.ToHoursAndMinutesString(), pilotsText));

            stringBuilder.AppendLine(string.Format("{0} ships involved, destruction value of {1}", notableBattle.TotalShips, notableBattle.TotalCost));

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Builds a three-line text block: a heading, then the date or elapsed time (depending on
        /// NumMinutesForDestroyedStations), then the owner and attacker names.
        /// </summary>
        public string GetDestroyedStationText(DestroyedStation destroyedStation)
        {
            var stringBuilder = new StringBuilder();
            var dateCreatedDifference = StarTime.Now - destroyedStation.DateCreated;

            stringBuilder.AppendLine(Extras.Primary("Recently destroyed station"));

            if (dateCreatedDifference.TotalMinutes > Prosper.GameRules.NumMinutesForDestroyedStations)
                stringBuilder.AppendLine(string.Format("On {0}", destroyedStation.DateCreated.ToShortDateString()));
            else
                stringBuilder.AppendLine(string.Format("{0} ago", dateCreatedDifference.ToHoursAndMinutesString()));

            stringBuilder.AppendLine
            (
                Extras.Ternary
                (
                    string.Format("Belonged to {0}. Destroyed by {1}.",
                        Extras.Secondary(destroyedStation.OwnerName),
                        Extras.Secondary(destroyedStation.AttackerName))
                )
            );

            return stringBuilder.ToString();
        }

        #region Private Methods

        /// <summary>
        /// Runs when initialisation completes and on every display state change. The request
        /// intervals stop frequent state changes from resending each time. Recent destroyed
        /// stations also arrive here, because the recent-activity response carries them.
        /// </summary>
        private void RequestEverything()
        {
            TryRequestTopBattles();
            TryRequestRecentActivity();
        }

        private void OnGetPointOfInterestResponse(OperationResponse response)
        {
            // On failure nothing is added and the map is not refreshed, but the caller has already
            // cleared that type.
            if (response.ReturnCode != (int)ReturnCode.Success)
                return;

            // The parameter is cast directly to an array of the base type, so the response must
            // carry its entries in that form.
            var pointsOfInterestToAdd = (APointOfInterest[])response.Parameters.Get(ParameterCode.PointOfInterest);
            AddPointOfInterest(pointsOfInterestToAdd);
            MapWidgetGenerator.Instance.RefreshPointsOfInterest();
        }

        private void OnGetRecentPointsOfInterest(OperationResponse response)
        {
            if (response.ReturnCode != (int) ReturnCode.Success)
                return;

            // Both arrays are read before anything is cleared, and both types are cleared before
            // either array is added. This response therefore replaces both sets rather than
            // merging with them.
            var recentDestroyedStations = (APointOfInterest[])response.Parameters.Get(ParameterCode.RecentDestroyedStations);
            var mostDevastatedBattles = (APointOfInterest[])response.Parameters.Get(ParameterCode.TopRecentBattles);

            ClearPointsOfType(PointOfInterestType.MostDevastatedBattles);
            ClearPointsOfType(PointOfInterestType.RecentDestroyedStations);

            AddPointOfInterest(recentDestroyedStations);
            AddPointOfInterest(mostDevastatedBattles);
            MapWidgetGenerator.Instance.RefreshPointsOfInterest();
        }

        /// <summary>
        /// Both arguments are ignored. Any display change triggers the same interval-limited
        /// refresh.
        /// </summary>
        private void OnDisplayStateChanged(DisplayLayerType displayLayerType, DisplayModeType displayModeType)
        {
            RequestEverything();
        }

        #endregion
    }
}
