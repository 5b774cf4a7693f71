/*
 * Runs the fleet-operation flow from picking an operation to sending it. Toggling an operation
 * stores its movement type and shows a pointer-following ghost arrow, except for Stargate, which
 * gets none. Each hover call to FleetOpCellInfo runs the info method for that type, which returns
 * the tooltip text and also stores a fresh mover in _currentMover; that mover drives the
 * travel-time estimate. ConfirmSend checks whatever mover was stored last, or treats the move as
 * valid if none was stored. It then boxes the matching request or panel action, resets the
 * operation UI for the send types only, and runs the action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Starborne.Client.Handlers;
using Assets.Code;
using Starborne.Commons.Events;
using Starborne.Commons.Events.Movers;
using Starborne.Commons.Attributes;
using Starborne.Commons.Attributes.Calculators;
using Starborne.GameRules.Structures;
using Prosper;
using Prosper.Board;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Prosper.GameEvents;
using Prosper.GamePieces.Structures;
using DravaRix;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Handlers
{
    public class FleetOperationHandler : SingletonMonoBehaviour<FleetOperationHandler>
    {

        /// <summary>
        /// Raised at the end of ResetOperations, after the arrow is removed and every operation
        /// toggle is switched off.
        /// </summary>
        public static event Action SelectionCleared;

        private GhostMovementHandler _ghostMovementHandler;
        /// <summary>
        /// Set only when an operation is toggled, and read by both the tooltip dispatch and
        /// ConfirmSend, so both follow the same operation.
        /// </summary>
        private MovementType _currentMovementType;

        public GhostMovementHandler GhostMovementHandler
        {
            // Lazily fetches the GhostMovementHandler on this same GameObject and caches it.
            get { return _ghostMovementHandler ?? (_ghostMovementHandler = GetComponent<GhostMovementHandler>()); }
        }

        public bool HasActiveOperation { get { return GhostMovementHandler.IsGhosting; } }
        /// <summary>
        /// Reads the arrow's target, so it is only usable while HasActiveOperation is true.
        /// </summary>
        public HexIndex Destination { get { return GhostMovementHandler.Destination; } }

        /// <summary>
        /// Replaced by each Get*InfoString call during FleetOpCellInfo. It holds the mover for the
        /// last hovered destination, which ConfirmSend validates and the travel-time estimate uses.
        /// </summary>
        private IMover _currentMover;

        protected void Start()
        {
            UnitSelectionHandler.SelectionChanged += OnUnitSelectionChanged;
            Panels.FleetOperations.FleetOperationItem.FleetOperationToggled += OnFleetOperationToggled;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            // Both events are static, so the handlers are detached here; otherwise the events
            // would keep calling into a destroyed instance.
            UnitSelectionHandler.SelectionChanged -= OnUnitSelectionChanged;
            Panels.FleetOperations.FleetOperationItem.FleetOperationToggled -= OnFleetOperationToggled;
        }

        private void OnUnitSelectionChanged()
        {
            // The arrow was anchored at the previous formation's position, so it is dropped on any
            // selection change.
            GhostMovementHandler.RemoveGhostArrow();
        }

        private void OnFleetOperationToggled(MovementType operationType)
        {
            _currentMovementType = operationType;

            if (operationType == MovementType.Stargate)
            {
                GhostMovementHandler.RemoveGhostArrow();
            }
            else
            {
                // ShowGhostArrow replaces any existing arrow, so toggling between operations never
                // leaves two arrows. The arrow starts at the selected formation's position.
                GhostMovementHandler.ShowGhostArrow(operationType, UnitSelectionHandler.Formation.Position);
            }
        }

        public void ConfirmSend()
        {
            // With no mover stored yet, the move counts as Valid. Only the five send types below
            // use this result; the panel-opening types do their own checks.
            MovementValidity validity = _currentMover == null ? MovementValidity.Valid : _currentMover.IsValid();
            bool valid = _currentMover == null || validity == MovementValidity.Valid;


            // The destination cell is read now, while the arrow still exists. ResetOperations
            // below removes the arrow, and Destination cannot be read after that.
            Cell c = Cell.At(GhostMovementHandler.Destination);

            // Stays true for the send types and for unhandled types, so the arrow and toggles are
            // cleared before the request goes out. The panel-opening types set it to false, which
            // leaves the arrow and toggle in place while the panel is open.
            bool didResetOperationsAlready = true;

            IBoxedAction moveAction = null;

            switch (_currentMovementType) {

                case MovementType.Deployment:
                    // Deployment also proceeds when validity is NoMovementRequired; Assault, Raid,
                    // Scan and Recon need exactly Valid.
                    if (valid || validity == MovementValidity.NoMovementRequired) {
                        
                        moveAction = UnitMoveHelper.GetMoveAction<Cell>(UnitSelectionHandler.SendMoveRequest, c);
                    }
                    break;

                case MovementType.Assault:
                    if (valid) {
                        
                        moveAction = UnitMoveHelper.GetMoveAction(UnitSelectionHandler.SendAttackRequest, c);
                    }
                    break;

                case MovementType.Raid:
                    if (valid) {

                        moveAction = UnitMoveHelper.GetMoveAction(UnitSelectionHandler.SendRaidRequest, c);
                    }
                    break;
                
                case MovementType.Scan:
                    if (valid) {

                        moveAction = UnitMoveHelper.GetMoveAction(UnitSelectionHandler.SendScan, c);
                    }
                    break;

                case MovementType.Recon:
                    if (valid) {

                        moveAction = UnitMoveHelper.GetMoveAction(UnitSelectionHandler.SendRecon, c);
                    }
                    break;


                case MovementType.CompleteEvent:
                    // Mover validity is ignored here; the only condition is that the destination
                    // cell has a game event.
                    if (c.HasGameEvent) {
                        moveAction = UnitMoveHelper.GetMoveAction(UI_PanelManager.Instance.ToggleEventWindow, c);
                    }
                    didResetOperationsAlready = false;
                    break;

                case MovementType.BuildStation:
                    if (XStructureType.CanBePlacedOn(StructureType.Station, c)) {
                        moveAction = ActionBoxer.Box<Cell, StructureType>(UI_PanelManager.Instance.ToggleBuildStructurePanel, c, StructureType.Station);
                    }
                    didResetOperationsAlready = false;
                    break;


                case MovementType.BuildOutpost:
                    Formation formation = UnitSelectionHandler.Formation;
                    // The supplying station is the one at the formation's position. At least one
                    // outpost type offered by the destination must be buildable by that station,
                    // otherwise no panel opens.
                    Station station = Cell.At(formation.Position).Station;
                    if (station != null && c.BuildableOutposts.Any(bo => station.CanBuild(bo))) {
                        moveAction = ActionBoxer.Box<Cell>(UI_PanelManager.Instance.ToggleBuildStructurePanel, c);
                    }
                    didResetOperationsAlready = false;
                    break;

                case MovementType.UpgradeOutpost:
                    Cell destinationInfo = Cell.At(Destination);

                    if (destinationInfo.HasOutpost) {

                        // Only the local player's own outpost opens the structure panel; foreign
                        // or missing outposts do nothing.
                        if (Cell.At(Destination).Outpost.Owner == Prosper.Player.Me) {

                            moveAction = ActionBoxer.Box<Cell>(UI_PanelManager.Instance.ToggleBuildStructurePanel, c);
                        }
                    }
                    didResetOperationsAlready = false;

                    break;
                default:
                    Debug.Log(_currentMovementType + " is not being handled.");
                    break;
            }


            if (didResetOperationsAlready) {

                // Resetting runs before the action executes, and the action already holds the cell
                // captured above.
                ResetOperations();
            }
            // This is null when a condition above failed or the type is unhandled, and in that
            // case nothing is sent or opened.
            moveAction?.Execute();
        }


        /// <summary>
        /// Clears the whole operation state: the arrow, every FleetOperationItem toggle under this
        /// object, and then listeners through SelectionCleared.
        /// </summary>
        public void ResetOperations()
        {
            GhostMovementHandler.RemoveGhostArrow();

            Panels.FleetOperations.FleetOperationItem[] fOItems = GetComponentsInChildren<Panels.FleetOperations.FleetOperationItem>();
            foreach (var fOItem in fOItems) {

                fOItem.Toggle.isOn = false;
            }

            SelectionCleared?.Invoke();
        }

        /// <summary>
        /// Validates a deployment and, when it is valid, lists the home stations whose deuterium
        /// would not cover the fleets' upkeep at the destination. When it is invalid, it returns
        /// the validity name as words.
        /// </summary>
        private string GetDeploymentInfoString()
        {
           
            Formation formation = UnitSelectionHandler.Formation;
            HexIndex destination = GhostMovementHandler.Destination;

            StringBuilder sb = new StringBuilder();

            _currentMover = Deployment.Create(formation, GhostMovementHandler.Destination);
            MovementValidity validity = _currentMover.IsValid();


            if (validity == MovementValidity.Valid)
            {
                List<Station> outOfSupplyStations = new List<Station>();
                // Fleets are grouped by the station they belong to, so each station's supply is
                // judged against only its own fleets.
                var fleetByStationId = formation.GroupBy(f => f.StationId)
                    .ToDictionary(g => g.Key, g => g.ToList());

                foreach (var stationIdPair in fleetByStationId) {

                    Station station = StationHandler.Instance.GetStation(stationIdPair.Key);
                    List<Fleet> fleets = stationIdPair.Value;

                    // The fleets' current upkeep is added back to the station's deuterium, and
                    // then their penalised upkeep at the destination is subtracted. For example,
                    // deuterium 10 with upkeep 3 and 4 gives 17. Penalised upkeep of 5 and 8
                    // leaves 4, so the station is not flagged; penalised upkeep of 9 and 10 leaves
                    // -2, so it is flagged.
                    double maxUpkeep = station.CurrentDeuterium + fleets.Sum(f => f.Upkeep);
                    double upkeepWithPenalties(Fleet f) => f.GetUpkeepWithPenaltyAtPosition(destination);
                    double currentUpkeep = maxUpkeep - fleets.Sum(upkeepWithPenalties);

                    if (currentUpkeep < 0) {
                        outOfSupplyStations.Add(station);
                    }
                }

                if (outOfSupplyStations.Count() > 0) {
                    sb.AppendLine();
                    sb.AppendLine("The follow stations will become Out-of-Supply:");

                    foreach (var os in outOfSupplyStations) {
                        sb.AppendLine($"- {os.Name}");
                    }
                }
                
            }
            else {

                // The enum name is split at capitals to form the message.
                sb.AppendLine(validity.ToString().SplitCamelCase());
            }

            return sb.ToString();
        }

        /// <summary>
        /// Stores a Scan mover; the text is a fixed probe description when valid, or the validity
        /// name otherwise.
        /// </summary>
        private string GetScanInfoString() {

            Formation formation = UnitSelectionHandler.Formation;

            _currentMover = Scan.Create(formation, Destination);

            string info = String.Empty;

            MovementValidity validity = _currentMover.IsValid();
            if (validity == MovementValidity.Valid) {

                info += "A probe will be placed at this location to detect hidden activity and anomalies.";
            }
            else {
                info = validity.ToString().SplitCamelCase();
            }

            return info;
        }

        /// <summary>
        /// Stores a Recon mover. When the move is valid, text appears only if the target holds a
        /// structure not owned by the local player; otherwise the text is empty.
        /// </summary>
        private string GetReconInfoString() {
            Formation formation = UnitSelectionHandler.Formation;

            _currentMover = Starborne.Commons.Events.Movers.Recon.Create(formation, Destination);

            string info = String.Empty;

            MovementValidity validity = _currentMover.IsValid();
            if (validity == MovementValidity.Valid) {

                Cell targetCell = Cell.At(Destination);

                if (targetCell.Structure != null && targetCell.Structure.Owner != Prosper.Player.Me) {
                    info += "\nGather information on this structure.";
                }
            
            }
            else {
                info = validity.ToString().SplitCamelCase();
            }

            return info;
        }


        /// <summary>
        /// Stores a BuildStation mover for the travel estimate. The text depends only on whether a
        /// station can be placed on the destination cell, which is the same check ConfirmSend uses.
        /// </summary>
        private string GetBuildStationInfoString()
        {
            HexIndex destination = GhostMovementHandler.Destination;
            Formation formation = UnitSelectionHandler.Formation;
            _currentMover = BuildStation.Create(formation, Destination, true);
            
            Cell destinationInfo = Cell.At(destination);
            

            string sb = String.Empty;

            if (XStructureType.CanBePlacedOn(StructureType.Station, destinationInfo))
            {
                sb += "A new station will be constructed at the target location.";
            }
            else
            {
                sb += "You can only build stations on planets and moons.";
            }

            return sb;
        }

        private string GetBuildOutpostInfoString()
        {
            HexIndex destination = GhostMovementHandler.Destination;
            Formation formation = UnitSelectionHandler.Formation;
            Cell destinationInfo = Cell.At(destination);

            string sb = "The built outpost will belong to the station the fleets are sent from.";

            Cell fromCellInfo = Cell.At(formation.Position);
            var station  = fromCellInfo.Station;
            // The station is read at the formation's position. If no station is there, no
            // outpost type counts as buildable.
            List<OutpostType> buildableOutpostsForStation = destinationInfo.BuildableOutposts.Where(o => station != null && station.CanBuild(o)).ToList();

            // The outpost type in the mover is fixed. The actual type is picked later in the build
            // panel, so this mover serves only for travel time. With no station a plain mover
            // stands in, as BuildOutpost.Create reads the supplier's stats.
            _currentMover = station != null
                ? (IMover)BuildOutpost.Create(formation, OutpostType.Purification, destination, station)
                : new SimpleMover() {
                    Position = formation.Position,
                    Destination = destination,
                    Fleets = formation,
                    Speed = formation.Speed,
                    Type = MovementType.BuildOutpost
                };

            // A count of zero also covers the case with no station at the formation's position,
            // because the filter above then rejects every type.
            if (buildableOutpostsForStation.Count == 0) {

                sb += "\n\nNo outposts can be built at this location from this station.";
            }
            else {

                int totalOutpostsAvailble = buildableOutpostsForStation.Count;
                    sb += $"\n{totalOutpostsAvailble} types of unlocked outposts can be built on this location.";
            }
            return sb;
        }

        /// <summary>
        /// Always stores a plain mover, so the travel estimate does not depend on what is at the
        /// destination. The text then branches on the outpost's presence, its owner, its damaged
        /// state and its level.
        /// </summary>
        private string GetUpgradeOrRepairInfoString() {

            HexIndex destination = GhostMovementHandler.Destination;
            Formation formation = UnitSelectionHandler.Formation;


            string sb = String.Empty;

            Cell destinationInfo = Cell.At(destination);
            Outpost outpost = destinationInfo.Outpost;



            _currentMover = new SimpleMover() {
                Position = formation.Position,
                Destination = destination,
                Fleets = formation,
                Speed = formation.Speed,
                Type = MovementType.UpgradeOutpost
            };

            if (outpost != null)
            {
                if (outpost.Owner == Prosper.Player.Me)
                {
                    if (outpost.IsDamaged) {

                        sb += "This outpost has been disabled and can be repaired by your industrial fleets.";
                    }
                    else
                    {
                        // At or above the maximum level only a downgrade is offered; below it,
                        // both upgrade and downgrade are.
                        if (outpost.Level >= OutpostRules.GetMaxOutpostLevel())
                        {
                            sb += "Downgrade this outpost (Maximum Level Reached).";
                        }
                        else
                        {
                            sb += "Upgrade or Downgrade this outpost";
                        }
                    }
                }
                else {

                    sb += "This outpost does not belong to you.";
                }
            }
            else
            {
                sb += "There is no outpost at this location.";
            }

            return sb;
        }

        /// <summary>
        /// Stores a CompleteEvent mover with a null third argument. The text reports whether the
        /// formation meets the requirements of the local player's event on the cell, or is empty if
        /// there is no such event.
        /// </summary>
        private string GetCompleteEventInfoString()
        {

            Formation formation = UnitSelectionHandler.Formation;
            HexIndex destination = GhostMovementHandler.Destination;
            string sb = String.Empty;

            Cell destinationInfo = Cell.At(destination);

            _currentMover = CompleteEvent.Create(formation, destination, null);

            GameEvent gameEvent = destinationInfo.EventFor(Prosper.Player.Me);
            if (gameEvent != null)
            {
                CompleteEvent completeEvent = (CompleteEvent)_currentMover;

                if (completeEvent != null && gameEvent.FulfillsRequirements(completeEvent)) {

                    sb += "The selected fleets fulfill all requirements.";
                }
                else {
                    sb += "The selected fleets do NOT fulfill the requirements.";
                }
            }

            
            return sb;
        }

        /// <summary>
        /// Builds the Attack mover directly from the formation's own position. The text is empty
        /// when the move is valid and the validity name otherwise.
        /// </summary>
        private string GetAttackInfoString() {

            Formation formation = UnitSelectionHandler.Formation;
            StringBuilder sb = new StringBuilder();


            _currentMover = new Attack(formation, formation.Position, Destination);
            MovementValidity validity = _currentMover.IsValid();

            if (validity == MovementValidity.Valid) {
                ;
            }
            else {

                sb.AppendLine(validity.ToString().SplitCamelCase());
            }

            return sb.ToString();

        }

        /// <summary>
        /// Same pattern as the attack text, using a Raid mover; a valid raid gives an empty string.
        /// </summary>
        private string GetRaidInfoString()
        {

            Formation formation = UnitSelectionHandler.Formation;
            StringBuilder sb = new StringBuilder();


            _currentMover = Raid.Create(formation, Destination);
            MovementValidity validity = _currentMover.IsValid();

            if (validity == MovementValidity.Valid) {
                ;
            }
            else {

                sb.AppendLine(validity.ToString().SplitCamelCase());
            }

            return sb.ToString();

        }

        /// <summary>
        /// Builds the hover tooltip. FleetOpTypeInfo runs first because it refreshes _currentMover,
        /// which the travel-time estimate below relies on.
        /// </summary>
        public string FleetOpCellInfo()
        {
            if (!HasActiveOperation)
                return String.Empty;

            string opInfo = FleetOpTypeInfo();
            HexIndex destination = GhostMovementHandler.Destination;

            // With no known target hex there is nothing to measure, so no tooltip is shown.
            if (destination == HexIndex.Unknown)
                return String.Empty;


            TravelTimeResult estResults = TravelTimeCalculator.GetEstimatedTravelTime(Prosper.Player.Me, _currentMover, _currentMover.Position,
                destination);

            int distance = estResults.Distance;
            TimeSpan travelTimeSpan = estResults.GetTravelTime();

            // The landing time is the local clock plus the estimated travel time.
            DateTime landingTimeSpan = DateTime.Now + travelTimeSpan;



            const string locationFormat = "[{0},{1}]";
            // Axial coordinates; for example, Q 3 and R -2 give "[3,-2]".
            string hexStr = String.Format(locationFormat, GhostMovementHandler.Destination.Q, GhostMovementHandler.Destination.R);
            string distanceStr = $"\nDistance: {distance} hexes at {estResults.GetSpeed()} hexes/hour";

            
            // The bonus line appears only for a positive bonus, and it is indented under the
            // distance line.
            string stargateBonus = estResults.StargateBonus <= 0 ? 
                string.Empty : 
                $"\n  +{estResults.StargateBonus} speed {Extras.Ternary("from nearby")} {Extras.Primary("stargate")}";

            string travelTimeStr = $"\nTravel Time: \n<size=12><b>{XTimeSpan.ToStringAsTime(travelTimeSpan)}</b></size>";
            string landingTimeStr = $"\nLanding Time: \n<size=12><b>{landingTimeSpan.ToString("dd MMM HH:mm:ss")}</b></size>";

            // For example: "Deployment on [3,-2]", then the type text on its own line if it is
            // non-empty, then the distance, the bonus, the travel time and the landing time,
            // separated by blank lines.
            string result = $"{_currentMovementType.ToString().SplitCamelCase()} on {hexStr}{((opInfo.Length > 0) ? "\n" : String.Empty)}{opInfo}\n{distanceStr}{stargateBonus}\n{travelTimeStr}\n{landingTimeStr}";
            return result;
        }

        /// <summary>
        /// Dispatches on the current operation. Every named branch also replaces _currentMover as a
        /// side effect; the default branch only returns a message.
        /// </summary>
        private string FleetOpTypeInfo()
        {
            switch (_currentMovementType)
            {
                case MovementType.Deployment:

                    return GetDeploymentInfoString();

                case MovementType.Assault:

                    return GetAttackInfoString();

                case MovementType.Raid:

                    return GetRaidInfoString();

                case MovementType.Scan:

                    return GetScanInfoString();

                case MovementType.Recon:

                    return GetReconInfoString();

                case MovementType.BuildStation:

                    return GetBuildStationInfoString();

                case MovementType.BuildOutpost:

                    return GetBuildOutpostInfoString();

                case MovementType.UpgradeOutpost:

                    return GetUpgradeOrRepairInfoString();

                case MovementType.CompleteEvent:

                    return GetCompleteEventInfoString();

                default:
                    return _currentMovementType + " is not being handled.";
            }
        }
    }
}
