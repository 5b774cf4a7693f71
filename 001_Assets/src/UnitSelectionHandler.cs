/*
 * Keeps the player's fleet selection in one static Formation and turns it into context-menu orders
 * for a target cell. Select, Deselect, RemoveFromSelection, DeselectAll and ClearSelection change
 * that formation and raise SelectionChanged. Select drops the earlier selection when a fleet at
 * another position is picked, so the formation holds fleets from one position. RelevantActions
 * builds a "Fleet Operations" menu from scout, station, build and outpost-management sections, and
 * each entry carries a Send* or Construct callback. Most callbacks rebuild the matching mover when
 * clicked, check IsValid again, and only then send the operation through NetworkRelay with the
 * target position and the selected fleets.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Assets.Code;
using Assets.UI_Resources.UI_Scripts;
using Prosper;
using Prosper.Board;
using Prosper.Entities.Outposts;
using Prosper.GamePieces.Structures;
using DravaRix;
using Starborne.Client.Handlers;
using Starborne.Commons.Entities;
using Starborne.Commons.Events;
using Starborne.Commons.Events.Movers;
using Starborne.Commons.Networking;
using Starborne.GameRules.Structures;
using UnityEngine;

public partial class UnitSelectionHandler
{
    public delegate void SelectionChangeDelegate();

    /// <summary>
    /// The component that awoke most recently; OnDestroy clears it only if it still points to the
    /// component being destroyed.
    /// </summary>
    private static UnitSelectionHandler _instance;
    /// <summary>
    /// Raised through InvokeSelectionChanged by the public selection methods; clearSelectionQuiet
    /// alone never raises it.
    /// </summary>
    public static event SelectionChangeDelegate SelectionChanged;
    /// <summary>
    /// Created lazily if the field is null. Clearing swaps in a new object instead of emptying the
    /// old one, so a reference kept from an earlier read does not see later clears.
    /// </summary>
    public static Formation Formation
    {
        get { return _formation ?? (_formation = new Formation()); }
    }

    private static Formation _formation = new Formation();

    /// <summary>
    /// The field is static and outlives this component, so each new instance starts with an empty
    /// selection.
    /// </summary>
    protected void Awake()
    {
        _instance = this;
        _formation = new Formation();
    }

    /// <summary>
    /// The guard keeps a newer instance registered, but ClearSelection runs in every case, so
    /// listeners are notified even when another instance is still alive.
    /// </summary>
    protected void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
        ClearSelection();
    }

    /// <summary>
    /// Fleets are matched by Id, not by reference, so fleet objects obtained elsewhere still match.
    /// Example: selection {A, B} and list [B, C] removes B, skips C, and raises the event once. A
    /// null list or no match changes nothing and raises nothing.
    /// </summary>
    public static void RemoveFromSelection(List<Fleet> fleets)
    {
        if (fleets == null)
            return;

        var hasRemoval = false;
        foreach (var fleet in fleets)
        {
            // Once the selection is empty, the remaining fleets cannot match, so the loop stops.
            if (Formation.Count == 0)
                break;

            var found = Formation.FirstOrDefault(selected => selected.Id == fleet.Id);
            if (found == null) continue;
            Formation.Remove(found);
            hasRemoval = true;
        }
        if (hasRemoval)
            InvokeSelectionChanged();
    }

    public static bool HasSelection
    {
        get { return Formation.Count > 0; }
    }

    /// <summary>
    /// Toggles the fleet: a selected fleet is removed, and an unselected one is added. The event is
    /// raised in both cases.
    /// </summary>
    public static void Select(Fleet fleet)
    {
        if (UnitSelectionHelper.IsSelected(fleet))
        {
            Formation.Remove(fleet);
        }
        else
        {
            // Clear out the selection if the position changes
            var posChanged = Formation.Position != fleet.Position;
            // A fleet at a different position replaces the whole selection rather than joining it.
            if (posChanged)
                clearSelectionQuiet();

            Formation.Add(fleet);
        }

        InvokeSelectionChanged();
    }
    /// <summary>
    /// Raises the event only when something was selected; ClearSelection raises it unconditionally.
    /// </summary>
    public static void DeselectAll()
    {
        if (Formation.Count > 0)
        {
            clearSelectionQuiet();
            InvokeSelectionChanged();
        }
    }
    public static void Deselect(Fleet fleet)
    {
        if (UnitSelectionHelper.IsSelected(fleet))
        {
            Formation.Remove(fleet);
            InvokeSelectionChanged();
        }
    }

    public static void ClearSelection()
    {
        clearSelectionQuiet();
        InvokeSelectionChanged();
    }

    /// <summary>
    /// Replaces the formation instead of emptying it and raises no event; the callers raise it once
    /// they are done.
    /// </summary>
    private static void clearSelectionQuiet()
    {
        _formation = new Formation();
    }

    private static void InvokeSelectionChanged()
    {
        // Copying to a local means a handler that unsubscribes between the null check and the call
        // cannot leave a null delegate to invoke.
        var onSelectionChanged = SelectionChanged;
        if (onSelectionChanged != null)
            onSelectionChanged();
    }

    /// <summary>
    /// Returns false and adds nothing when the selection is empty. Over the fleet cap, it adds only
    /// a disabled "Fleet Operations" entry with a localized explanation and returns false.
    /// Otherwise it returns true, even if no entry was added.
    /// </summary>
    public static bool RelevantActions(Cell target, ContextObject context)
    {
        if (Formation.Count <= 0)
            return false;

        // If we're over the fleet cap, tell the player
        if (Player.Me.Empire.IsOverFleetCap())
        {
            var tooltipText = string.Format("{0}\n{1}",
                Assets.UI_Resources.UI_Scripts.Extensions.Loc("navy_fleetCount_maxFleetCountExceeded"),
                Assets.UI_Resources.UI_Scripts.Extensions.Loc("navy_fleetCount_maxFleetCountExceeded_details"));
            context.AddDisabled(UI_Manager.Negative("Fleet Operations"), TooltipObjectHelper.GetTooltipObject(tooltipText));
            return false;
        }
        var operationContext = new ContextObject {Name = "Fleet Operations"};
        // Allow the player to Scan, Recon and Sabotage
        AddActionsScouts(target, operationContext);

        AddActionsStructures(target, operationContext);

        var sourceCell = Cell.At(Formation.Position);
        // A cell with no structure, no mission and no sun gets build options. A cell holding the
        // player's own outpost gets upgrade options, but only when the fleets stand on a station.
        // Any other structure gets neither.
        if (!target.HasStructure && !target.HasMission && !target.IsSun)
        {
            AddActionsNewStructures(target, sourceCell, operationContext);
        }
        // Allow the player to Upgrade, Downgrade, Repair or Recycle an existing Outpost
        else if ((target.HasOutpost && target.Outpost.Owner == Player.Me) && sourceCell.HasStation)
        {
            AddActionsExistingStructures(target, operationContext);
        }

        // An empty submenu is not attached.
        if (operationContext.Items.Any())
            context.Add(operationContext);

        return true;
    }

    /// <summary>
    /// Each of the four actions builds an OutpostUpgrade mover of its type, validates it and uses
    /// the same tooltip builder. Success gives an enabled entry that calls SendUpgradeRequest with
    /// that type. The failure reasons listed in each switch give a disabled entry, and any other
    /// result shows nothing. Example: MaxLevelReached shows a disabled "Upgrade" but no "Repair" at
    /// all.
    /// </summary>
    private static void AddActionsExistingStructures(Cell target, ContextObject operationContext)
    {
        Debug.Log("MaxOutpostLevel: " + OutpostRules.Current.MaxOutpostLevel);

        #region Outpost Definition

        var outpostDef = OutpostRules.GetDefinition(target.Outpost.OPType);

        var outpostContext = new ContextObject {Name = outpostDef.Name};

        #endregion

        #region Upgrade Events

        var upMover = OutpostUpgrade.Create(Formation, OutpostUpgradeType.Upgrade, target.Outpost);
        var upValid = upMover.IsValid();
        var upToolTip = TooltipObjectHelper.GetTooltipObject<OutpostUpgrade>(TooltipHelper.OutpostUpgradeToTooltip, upMover);

        switch (upValid)
        {
            case MovementValidity.Success:
                outpostContext.Add("Upgrade", upToolTip, UnitMoveHelper.GetMoveAction(SendUpgradeRequest, target, OutpostUpgradeType.Upgrade));
                break;
            case MovementValidity.MaxLevelReached:
            case MovementValidity.OutpostAlreadyBeingUpgraded:
            case MovementValidity.AlreadyEmbarked:
                outpostContext.AddDisabled(UI_Manager.Negative("Upgrade"), upToolTip);
                break;
        }

        #endregion

        #region Repair Events

        var repMover = OutpostUpgrade.Create(Formation, OutpostUpgradeType.Repair, target.Outpost);
        var repValid = repMover.IsValid();
        var repToolTip = TooltipObjectHelper.GetTooltipObject<OutpostUpgrade>(TooltipHelper.OutpostUpgradeToTooltip, repMover);
        switch (repValid)
        {
            case MovementValidity.Success:
                outpostContext.Add("Repair", repToolTip, UnitMoveHelper.GetMoveAction(SendUpgradeRequest, target, OutpostUpgradeType.Repair));
                break;
            case MovementValidity.OutpostAlreadyBeingUpgraded:
            case MovementValidity.AlreadyEmbarked:
                outpostContext.AddDisabled(UI_Manager.Negative("Repair"), repToolTip);
                break;
        }

        #endregion

        #region Downgrade Events

        var downMover = OutpostUpgrade.Create(Formation, OutpostUpgradeType.Downgrade, target.Outpost);
        var downValid = downMover.IsValid();
        var downToolTip = TooltipObjectHelper.GetTooltipObject<OutpostUpgrade>(TooltipHelper.OutpostUpgradeToTooltip, downMover);
        switch (downValid)
        {
            case MovementValidity.Success:
                outpostContext.Add("Downgrade", downToolTip, UnitMoveHelper.GetMoveAction(SendUpgradeRequest, target, OutpostUpgradeType.Downgrade));
                break;
            case MovementValidity.AlreadyEmbarked:
                outpostContext.AddDisabled(UI_Manager.Negative("Downgrade"), downToolTip);
                break;
        }

        #endregion

        #region Recycle Events

        var recMover = OutpostUpgrade.Create(Formation, OutpostUpgradeType.Recycle, target.Outpost);
        var recValid = recMover.IsValid();
        var recToolTip = TooltipObjectHelper.GetTooltipObject<OutpostUpgrade>(TooltipHelper.OutpostUpgradeToTooltip, recMover);
        switch (recValid)
        {
            case MovementValidity.Success:
                outpostContext.Add("Recycle", recToolTip, UnitMoveHelper.GetMoveAction(SendUpgradeRequest, target, OutpostUpgradeType.Recycle));
                break;
            case MovementValidity.AlreadyEmbarked:
            case MovementValidity.OutpostGrowthNotStopped:
                outpostContext.AddDisabled(UI_Manager.Negative("Recycle"), recToolTip);
                break;
        }

        #endregion

        // The outpost submenu joins the menu only when at least one entry was added.
        if (outpostContext.Actions.Any())
            operationContext.Add(outpostContext);
    }

    /// <summary>
    /// Offers a station and, when the fleets leave from a station that supplies them, every
    /// outpost type on an empty cell; an order that is not valid now is shown disabled with the
    /// tooltip that tells what is missing.
    /// </summary>
    private static void AddActionsNewStructures(Cell target, Cell sourceCell, ContextObject operationContext)
    {
        var buildContext = new ContextObject {Name = "Build"};

        // A station is offered on every empty cell, whether or not the fleets stand on a station.
        AddBuildAction(buildContext, "Station", BuildStation.Create(Formation, target.Position), target, StructureType.Station);

        if (sourceCell.HasStation)
        {
            // The station at the fleets' position is passed to every outpost mover.
            var station = StationHandler.Instance.At(Formation.Position);
            // Every definition that is not a station type becomes one entry. Its type is cast to
            // StructureType, and Construct later casts it back to OutpostType.
            foreach (var definition in OutpostRules.Current.Definitions.Values.Where(d => !d.Type.IsStation()))
            {
                var mover = BuildOutpost.Create(Formation, definition.Type, target.Position, station);
                AddBuildAction(buildContext, definition.Name, mover, target, (StructureType)definition.Type);
            }
        }

        if (buildContext.Actions.Any())
            operationContext.Add(buildContext);
    }

    /// <summary>
    /// A null mover adds no entry. The tooltip is built for both enabled and disabled entries, so a
    /// blocked order can still show what it needs.
    /// </summary>
    private static void AddBuildAction(ContextObject buildContext, string name, ACargoMover mover, Cell target, StructureType type)
    {
        if (mover == null)
            return;

        var toolTip = TooltipObjectHelper.GetTooltipObject<ACargoMover>(TooltipHelper.BuildStructureTooltip, mover);
        if (mover.IsValid() == MovementValidity.Success)
            buildContext.Add(name, toolTip, UnitMoveHelper.GetMoveAction(Construct, target, type));
        else
            buildContext.AddDisabled(UI_Manager.Negative(name), toolTip);
    }

    private static void AddActionsStructures(Cell target, ContextObject operationContext)
    {
        if (!target.HasStructure)
            return;

        // Deploy is offered on any station, owned or not. Assault and Raid are offered only on
        // stations owned by someone else. None of these are validated here; their Send* callbacks
        // validate when clicked.
        if (target.HasStation)
        {
            operationContext.Add("Deploy", TooltipObjectHelper.GetTooltipObject(TooltipHelper.MoveToTooltip, Formation.Position, target.Position, Formation),
                UnitMoveHelper.GetMoveAction(SendMoveRequest, target));
        }
        if (target.Structure.Owner != Player.Me && target.HasStation)
        {
            // Add the assault option
            operationContext.Add("Assault", TooltipObjectHelper.GetTooltipObject(TooltipHelper.AttackMoveTooltip, Formation.Position, target.Position, Formation),
                UnitMoveHelper.GetMoveAction(SendAttackRequest, target));

            // Add the raid option
            operationContext.Add("Raid", TooltipObjectHelper.GetTooltipObject(TooltipHelper.RaidMoveTooltip, Formation.Position, target.Position, Formation), UnitMoveHelper.GetMoveAction(SendRaidRequest, target));
        }
    }

    private static void AddActionsScouts(Cell target, ContextObject operationContext)
    {
        var formation = Formation;
        // Returns unless at least one selected unit is a scout; on an empty formation All is true,
        // so it returns too.
        if (formation.All(u => u.Type != UnitType.Scout))
            return;

        // Scan is offered on any cell. Recon is added for foreign stations, and Sabotage for
        // foreign outposts other than a Headquarters.
        operationContext.Add("Scan", TooltipObjectHelper.GetTooltipObject(TooltipHelper.ScanToTooltip, Formation, target.Position), UnitMoveHelper.GetMoveAction(SendScan, target));
        if (target.HasStructure && target.Structure.Owner != Player.Me)
        {
            if (target.HasStation)
            {
                // Enemy Station
                operationContext.Add("Recon", TooltipObjectHelper.GetTooltipObject(TooltipHelper.ReconToTooltip, Formation.Position, target.Position, Formation), UnitMoveHelper.GetMoveAction(SendRecon, target));
            }
            else if (target.HasOutpost && target.Outpost.Type != StructureType.Headquarters)
            {
                // Enemy Outpost
                operationContext.Add("Sabotage", TooltipObjectHelper.GetTooltipObject(TooltipHelper.SabotageTooltip, Formation.Position, target.Position, Formation), UnitMoveHelper.GetMoveAction(SendSabotage, target));
            }
        }
    }

    /// <summary>
    /// Validity is checked again at click time because the game state may have changed since the
    /// menu was built. A failure is only logged.
    /// </summary>
    public static void SendScan(Cell target)
    {
        var mover = Scan.Create(Formation, target.Position);
        var result = mover.IsValid();
        if (result == MovementValidity.Success)
        {
            NetworkRelay.SendOperation(OperationCode.Scan, new ParameterPair(ParameterCode.Position, target.Position), new ParameterPair(ParameterCode.Fleets, Formation));
        }
        else
        {
            Debug.Log("Scan order failed: " + result);
        }
    }

    /// <summary>
    /// A failed check sends nothing and logs nothing.
    /// </summary>
    public static void SendRecon(Cell target)
    {
        var mover = Recon.Create(Formation, target.Position);
        var result = mover.IsValid();
        if (result == MovementValidity.Success)
        {
            NetworkRelay.SendOperation(OperationCode.Recon, new ParameterPair(ParameterCode.Position, target.Position), new ParameterPair(ParameterCode.Fleets, Formation));

        }
    }

    public static void SendSabotage(Cell target)
    {
        var mover = Sabotage.Create(Formation, target.Position);
        var result = mover.IsValid();
        if (result == MovementValidity.Success)
        {
            NetworkRelay.SendOperation(OperationCode.Omega, new ParameterPair(ParameterCode.Position, target.Position), new ParameterPair(ParameterCode.Fleets, Formation));

        }
    }

    /// <summary>
    /// The upgrade type is validated here and also sent as its own parameter, so one method serves
    /// all four outpost actions.
    /// </summary>
    public static void SendUpgradeRequest(Cell target, OutpostUpgradeType type)
    {
        var mover = OutpostUpgrade.Create(Formation, type, target.Outpost);
        var result = mover.IsValid();
        if (result == MovementValidity.Success)
        {
            NetworkRelay.SendOperation(OperationCode.OutpostUpgrade, new ParameterPair(ParameterCode.Position, target.Position), new ParameterPair(ParameterCode.Fleets, Formation), new ParameterPair(ParameterCode.UpgradeType, type));
        }
        else
        {
            Debug.Log("Failed to create UpgradeEvent: " + result);
        }
    }

    public static void SendMoveRequest(Cell target)
    {
        var mover = Deployment.Create(Formation, target.Position);
        var result = mover.IsValid();
        // Unlike the other senders, this one also sends when the result is NeedsVerification.
        if (result == MovementValidity.Success || result == MovementValidity.NeedsVerification)
        {
            NetworkRelay.SendOperation(OperationCode.RequestDeployment, new ParameterPair(ParameterCode.Position, target.Position), new ParameterPair(ParameterCode.Fleets, Formation));
        }
        else
        {
            Debug.Log(result.ToString().SplitCamelCase());
        }
    }

    public static void SendAttackRequest(Cell target)
    {
        // The mover is constructed directly, with the formation's position as the origin, instead
        // of through a Create method.
        var mover = new Attack(Formation, Formation.Position, target.Position);
        var result = mover.IsValid();

        if (result == MovementValidity.Success)
            NetworkRelay.SendOperation(OperationCode.RequestAssault, new ParameterPair(ParameterCode.Fleets, Formation), new ParameterPair(ParameterCode.Position, target.Position));
        else
            Debug.Log(result.ToString().SplitCamelCase());
    }

    /// <summary>
    /// A failed check is logged, as in SendAttackRequest.
    /// </summary>
    public static void SendRaidRequest(Cell target)
    {
        var mover = Raid.Create(Formation, target.Position);
        var result = mover.IsValid();
        if (result == MovementValidity.Success)
            NetworkRelay.SendOperation(OperationCode.RequestRaid, new ParameterPair(ParameterCode.Position, target.Position), new ParameterPair(ParameterCode.Fleets, Formation));
        else
            Debug.Log(result.ToString().SplitCamelCase());
    }

    /// <summary>
    /// A station does not send anything directly; it opens the build-structure panel for the
    /// target. Values below Station are treated as outpost types and built at once. Any other value
    /// is only logged. This relies on every outpost type being numbered below Station.
    /// </summary>
    public static void Construct(Cell target, StructureType type)
    {
        switch (type)
        {
            case StructureType.Station:
                SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleBuildStructurePanel(target, type);
                break;
            default:
                if (type < StructureType.Station)
                {
                    ConstructOutpost(target, (OutpostType)type);
                }
                else
                {
                    Debug.LogFormat("Invalid StructureType: {0}", type);
                }
                break;
        }
    }

    public static void ConstructOutpost(Cell target, OutpostType type)
    {
        // The station is looked up at the fleets' current position again, so a selection that
        // moved off a station since the menu was built gets a different mover.
        var s = StationHandler.Instance.At(Formation.Position);
        var mover = BuildOutpost.Create(Formation, type, target.Position, s);
        if (mover != null)
        {
            var result = mover.IsValid();
            if (result == MovementValidity.Success)
            {
            NetworkRelay.SendOperation(OperationCode.BuildOutpost,
                new ParameterPair(ParameterCode.OutpostType, type),
                new ParameterPair(ParameterCode.Position, target.Position),
                new ParameterPair(ParameterCode.Fleets, Formation));
            }
            else
            {
                UnityEngine.Debug.LogFormat("Invalid: {0}", result);
            }
        }
        else
        {
            UnityEngine.Debug.Log("Mover was null!");
        }
    }

    /// <summary>
    /// The mover is always created with true, while hasReturn only goes into the sent parameters. A
    /// null mover or a failed check is logged, and nothing is sent.
    /// </summary>
    public static void ConstructStation(Cell target, bool hasReturn = true)
    {
        var mover = BuildStation.Create(Formation, target.Position, true);
        if (mover != null)
        {
            var result = mover.IsValid();
            if (result == MovementValidity.Success)
            {
                NetworkRelay.SendOperation(OperationCode.BuildStation,
                    new ParameterPair(ParameterCode.Position, target.Position),
                    new ParameterPair(ParameterCode.Fleets, Formation),
                    new ParameterPair(ParameterCode.HasReturn, hasReturn));
            }
            else
            {
                UnityEngine.Debug.LogFormat("Invalid: {0}", result);
            }
        }
        else
        {
            UnityEngine.Debug.Log("Mover was null!");
        }
    }
}
