/*
 * Draws the local player's supply lines, from a fleet's station cell to the cell the fleet sits
 * on, and its production lines, from resource-producing outposts to their supplier's cell, as
 * prefab instances under this object. Events subscribed in OnEnable drive partial redraws through
 * UpdateSupply, sometimes after CleanUp prunes entries that no longer hold. Both kinds of line
 * share _lines, while _resourceOutposts holds ResourceFlow objects that listen to their producer
 * and call back into UpdateProduction. ForceUpdateAll throws everything away and rebuilds from the
 * current fleets and stations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.GameStateManagement;
using Starborne.Client.Handlers;
using Starborne.ClientModel.Handlers;
using Starborne.Commons.Events;
using Starborne.Unity.View.Utilities;
using UnityEngine;
using Prosper;
using Prosper.Board;
using Prosper.Entities.Outposts;
using Prosper.GamePieces.Structures;
using DravaRix;

public class SupplyRenderer : MonoBehaviour
{
    /// <summary>
    /// Top-level lines only; a line created as a child of another is not listed here and goes away
    /// when its parent GameObject is destroyed.
    /// </summary>
    private readonly List<Line> _lines = new List<Line>();
    private readonly List<ResourceFlow> _resourceOutposts = new List<ResourceFlow>();
    public GameObject SupplyLinePrefab;
    public GameObject ProductionLinePrefab;
    /// <summary>
    /// Indexed by the resource key from SelectNonZeroComponents, so it needs an entry for every
    /// resource that can be produced.
    /// </summary>
    public Color[] Colors;
    public float LineSpacing;
    /// <summary>
    /// Multiplies a produced amount into a flow speed; MinSpeed is added on top only when a
    /// production line is first instantiated.
    /// </summary>
    public float SpeedScale;
    public float MinSpeed;

    /// <summary>
    /// Rebuilds right after subscribing, so the lines match the current state on every enable;
    /// InitComplete triggers the same rebuild once loading finishes.
    /// </summary>
    private void OnEnable()
    {
        MovementEventHandler.MovementsAdded += OnDepartures;
        MovementEventHandler.MovementsRemoved += OnArrivals;
        FleetManager.FleetUpdated += OnUnitChange;
        FleetHandler.FleetSupplierSet += OnFleetSupplierChanged;
        FleetHandler.FleetPositionChanged += OnUnitChange;

        OutpostHandler.Instance.OutpostsAdded += OnStructureAddedOrRemoved;
        OutpostHandler.Instance.OutpostsRemoved += OnStructureAddedOrRemoved;
        StationHandler.StationsAdded += OnStructureAddedOrRemoved;
        StationHandler.StationsRemoved += OnStructureAddedOrRemoved;
        GameStateManager.InitComplete += ForceUpdateAll;

        ForceUpdateAll();
    }

    private void OnDisable()
    {
        MovementEventHandler.MovementsAdded -= OnDepartures;
        MovementEventHandler.MovementsRemoved -= OnArrivals;
        FleetManager.FleetUpdated -= OnUnitChange;
        FleetHandler.FleetSupplierSet -= OnFleetSupplierChanged;
        FleetHandler.FleetPositionChanged -= OnUnitChange;

        OutpostHandler.Instance.OutpostsAdded -= OnStructureAddedOrRemoved;
        OutpostHandler.Instance.OutpostsRemoved -= OnStructureAddedOrRemoved;
        StationHandler.StationsAdded -= OnStructureAddedOrRemoved;
        StationHandler.StationsRemoved -= OnStructureAddedOrRemoved;
        GameStateManager.InitComplete -= ForceUpdateAll;

        _resourceOutposts.Clear(ResourceFlow.Dispose);
        _lines.Clear(DisposeOfLine);
    }

    /// <summary>
    /// Both ends of every move are redrawn, since a fleet leaving or arriving changes which supply
    /// lines each cell should show.
    /// </summary>
    private void OnDepartures(params MovementEvent[] moves)
    {
        foreach (var move in moves)
        {
            UpdateSupply(move.From);
            UpdateSupply(move.To);
        }
    }

    private void OnArrivals(params MovementEvent[] moves)
    {
        foreach (var move in moves)
        {
            UpdateSupply(move.From);
            UpdateSupply(move.To);
        }
    }

    private void OnUnitChange(Fleet changed)
    {
        CleanUp();
        UpdateSupply(changed.Position);
    }

    private void OnFleetSupplierChanged(Fleet fleet, Prosper.Entities.Stations.Station oldSupplier)
    {
        CleanUp();
        UpdateSupply(fleet.Position);
        UpdateSupply(oldSupplier.Position);
    }

    private void OnStructureAddedOrRemoved(params IStructure[] structure)
    {
    }

    private static void DisposeOfLine(Line line)
    {
        if (line != null && line.Instance)
        {
            UnityEngine.Object.Destroy(line.Instance);
        }
    }

    private static bool IsLineInvalid(Line line)
    {
        if (line == null) return true;
        if (line.From.Owner == Player.Me && line.From.HasOutpost && line.To.Owner == Player.Me && line.To.HasStation)
        {
            return false;
        }
        var units = PlayerManager.Me.FleetsStationedAt(line.To.Position).OrderBy(f => (byte) f.Type).ToList();
        return !units.Any();
    }


    private void ForceUpdateAll()
    {
        _resourceOutposts.Clear(ResourceFlow.Dispose);
        _lines.Clear(DisposeOfLine);
        Refresh();
    }

    private void CleanUp()
    {
        _resourceOutposts.RemoveAll(ResourceFlow.IsInvalid, ResourceFlow.Dispose);
        _lines.RemoveAll(IsLineInvalid, DisposeOfLine);
    }

    private void Refresh()
    {
        foreach (var fleet in FleetManager.OwnedBy(Player.Me))
        {
            UpdateSupply(fleet.Position);
        }

        var stations = StationManager.GetStationsFor(EmpireManager.Me);
        var structures = stations.SelectMany(x => x.Outposts);
        var producers = structures.ToList().OfType<IResourceProducer>();
        foreach (var producer in producers)
            UpdateProduction(producer);
    }

    private void UpdateProduction(IResourceProducer producer)
    {
        // The flow subscribes to the producer in its constructor, so it is recorded here to be
        // disposed later, then drawn at once.
        var res = new ResourceFlow(producer, this);
        _resourceOutposts.Add(res);

        res.UpdateFlow();
    }

    /// <summary>
    /// Ignores positions without a cell; otherwise clears the supply lines ending at the cell and
    /// redraws one per station that supplies fleets there.
    /// </summary>
    private void UpdateSupply(HexIndex at)
    {
        Cell cell;
        if (!Cell.ExistsAt(at, out cell)) return;

        var invalidated = _lines.ToList();
        foreach (var line in invalidated)
        {
            // Lines from a cell with an outpost are left in place, which keeps production lines
            // drawn.
            if (line.To == cell && !line.From.HasOutpost)
            {
                Destroy(line.Instance);
                _lines.Remove(line);
            }
        }

        // Only my fleets resting on this cell count; grouping by station position gives one line
        // per supplying station, marked out of supply if any fleet's station reports it.
        var units = PlayerManager.Me.Empire.Fleets.Where(x => x.Position == cell.Position && !x.IsMoving).OrderBy(f => (byte) f.Type).ToList();
        var fleetsByStation = units.GroupBy(f => f.Station.Position);
        foreach (var stationGroup in fleetsByStation)
        {
            var isOutOfSupply = stationGroup.Any(u => u.Station.IsOutOfSupply);
            // Passing true makes DrawSupplyLine keep any live line already joining these cells;
            // lines cleared above are redrawn with the current flag.
            DrawSupplyLine(Cell.At(stationGroup.First().Station.Position), cell, isOutOfSupply, true);
        }
    }

    /// <summary>
    /// Draws at most two resources: the first non-zero component sets the top-level line between
    /// the cells and the second sets a child line beneath it. With no non-zero component nothing is
    /// called and an existing line stays.
    /// </summary>
    private void UpdateProduction(Cell from, Cell to, DynamicResource amount)
    {
        if (from == to) return;
        var order = amount.SelectNonZeroComponents((r, d) => Tuple.From(Colors[r], (float) d)).ToArray();

        if (order.Length == 1) DrawProductionLine(from, to, order[0], order[0], true);

        if (order.Length > 1)
        {
            DrawProductionLine(from, to, order[0], order[0], true);
            DrawProductionLine(from, to, order[1], order[1], false);
        }
    }

    /// <summary>
    /// Creates a supply line only when no live line joins the two cells, or when one does, override
    /// is off and it has no children.
    /// </summary>
    private void DrawSupplyLine(Cell from, Cell to, bool outOfSupply, bool overrideExisting)
    {
        if (from == to) return;
        GameObject line = null;
        Line existing = _lines.Find(l => l.From == from && l.To == to);
        if (existing != null)
        {
            if (!existing.Instance)
            {
                // Was destroyed, just remove from list and draw new.
                _lines.Remove(existing);
                existing = null;
            }
            else
            {
                line = existing.Instance;
            }
        }
        if (existing != null && (overrideExisting || line.transform.childCount > 0)) return;

        InstantiateLine(from, to, outOfSupply, transform);
    }

    /// <summary>
    /// With a live line and override set, a speed of 0 or less destroys it along with any child,
    /// otherwise its own flow gets the new speed and color. With override off, the first child is
    /// updated or one is created under the line. With no line, a top-level line is made only for a
    /// positive speed.
    /// </summary>
    private void DrawProductionLine(Cell from, Cell to, Color color, float speed, bool overrideExisting)
    {
        if (from == to) return;
        speed *= SpeedScale;
        GameObject line = null;
        Line existing = _lines.Find(l => l.From == from && l.To == to);
        if (existing != null)
        {
            if (!existing.Instance)
            {
                // Was destroyed, just remove from list and draw new.
                _lines.Remove(existing);
                existing = null;
            }
            else
            {
                line = existing.Instance;
            }
        }
        if (existing != null)
        {
            if (overrideExisting)
            {
                if (speed <= 0f)
                {
                    // If 0 or less, destroy, because its not flowing anymore.
                    Destroy(line);
                    _lines.Remove(existing);
                    return;
                }
                var renderer = line.GetComponent<FlowRenderer>();
                renderer.SetFlow(null, null, speed, color);
            }
            else if (line.transform.childCount > 0)
            {
                var renderer = line.transform.GetChild(0).GetComponent<FlowRenderer>();
                renderer.SetFlow(null, null, speed, color);
            }
            else
            {
                // Parented to the existing line rather than to this object, so InstantiateLine
                // leaves it out of _lines.
                InstantiateLine(from, to, color, speed, line.transform);
            }
        }
        else
        {
            if (speed <= 0f) return;
            InstantiateLine(from, to, color, speed, transform);
        }
    }

    private void InstantiateLine(Cell from, Cell to, Color color, float speed, Transform parent)
    {
        GameObject line = Instantiate(ProductionLinePrefab);

        line.transform.SetParent(parent);
        var renderer = line.GetComponent<FlowRenderer>();
        // The renderer gets the scaled speed plus MinSpeed: amount 4, SpeedScale 0.5 and MinSpeed
        // 1 give 3.
        renderer.SetFlow(from.Position, to.Position, speed + MinSpeed, color);
        if (parent == transform) _lines.Add(new Line(from, to, line));
    }

    private void InstantiateLine(Cell from, Cell to, bool outOfSupply, Transform parent)
    {
        GameObject line = Instantiate(SupplyLinePrefab);
        line.transform.SetParent(parent);
        var supply = line.GetComponent<SupplyLine>();
        supply.SetLine(from.Position, to.Position, outOfSupply);
        if (parent == transform) _lines.Add(new Line(from, to, line));
    }

    private class Line
    {
        public Cell From;
        public GameObject Instance;
        public Cell To;

        public Line(Cell from, Cell to, GameObject instance)
        {
            From = from;
            To = to;
            Instance = instance;
        }
    }

    /// <summary>
    /// Binds one resource producer to the renderer: From is the producer's cell and To is its
    /// supplier's cell, both fixed when the flow is made, and every ValueChanged redraws the line.
    /// </summary>
    private class ResourceFlow
    {
        public readonly Cell From;
        public readonly Cell To;
        private IResourceProducer _producer;
        private SupplyRenderer _renderer;

        public ResourceFlow(IResourceProducer resourceProducer,
            SupplyRenderer renderer)
        {
            _renderer = renderer;
            From = Cell.At(resourceProducer.Position);
            To = Cell.At(resourceProducer.Supplier.Position);
            _producer = resourceProducer;
            _producer.ValueChanged += UpdateFlow;
        }

        public void UpdateFlow()
        {
            _renderer.UpdateProduction(From, To, _producer.Production);
        }

        /// <summary>
        /// Unsubscribing matters because the producer's event keeps the flow reachable and would go
        /// on calling into the renderer.
        /// </summary>
        public static void Dispose(ResourceFlow target)
        {
            if (target == null)
                return;

            target._producer.ValueChanged -= target.UpdateFlow;
            target._producer = null;
            target._renderer = null;
        }

        public static bool IsInvalid(ResourceFlow target)
        {
            if (target == null) return true;
            // Invalid once either cell leaves my ownership, the source loses its outpost, or the
            // target loses its station.
            return target.From.Owner != Player.Me || !target.From.Has(StructureType.Outpost) ||
                   target.To.Owner != Player.Me || !target.To.HasStation;
        }
    }
}
