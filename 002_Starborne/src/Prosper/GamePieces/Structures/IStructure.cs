/*
 * Describes any placed structure by id, owner, empire, cell, name, docking restriction, kind, and
 * stacking limit and penalty. It also enumerates the byte-sized structure kinds.
 */
using Prosper.Board;
using Prosper.Entities.Empires;
using Starborne.Players;

namespace Prosper.GamePieces.Structures
{
	public interface IStructure : IHazPosition
	{
		int      Id                 { get; }
		Player   Owner              { get; }
		Empire   Empire             { get; }
		int      EmpireId           { get; }
		Cell     Cell               { get; }
		string   Name               { get; }
		RestrictionType DockingRestriction { get; }
		StructureType Type { get; }
		int StackingLimit { get; }
		double StackingPenalty { get; }
	}

	public enum StructureType : byte
	{
		None,
		MissileBattery,
		InterdictionSphere,
		Fortress,
		Scanner,
		TradePost,
		Stargate,
		MiningOutpost,
		SupplyDepot,
		MiningColony,
		HeavyShipAssembly,
		NavyBase,
		HabitationDome,
		CapitalShipAssembly,
		Unknown,
		/// <summary>
		/// Station versions start at 128, so they never overlap the ordinary kinds 0–14; Station is
		/// another name for StationVersion0.
		/// </summary>
		StationVersion0 = 128,
		StationVersion1,
		StationVersion2,
		StationVersion3,
		Station = StationVersion0,
		Dome = HabitationDome,
		ForceField = InterdictionSphere,
		Trade = TradePost,
		TradingPost = TradePost,
		MiningFacility = MiningOutpost,
		/// <summary>
		/// Headquarters (132) and Outpost (133) follow StationVersion3 (131). A member added after
		/// StationVersion3 without a number would take 132 and alias Headquarters.
		/// </summary>
		Headquarters = 132,
		Outpost = 133
	}
}
