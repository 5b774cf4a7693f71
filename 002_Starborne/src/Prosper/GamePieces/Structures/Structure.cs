/*
 * Three static helpers back structure placement and lookup. XStructureType adds extension methods
 * on StructureType that give display names and say whether a type may go on a cell, using the
 * cell's state and the claims at its position. StationManager sends every station query through
 * one static IStationHandler, so AssignHandler must be called before any lookup, or Handler
 * throws. StructureManager resolves a position by trying stations first, then outposts, and turns
 * any failure into null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson.Serialization.Attributes;

using Prosper.Attributes;
using Prosper.Attributes.Effects;
using Prosper.Attributes.Effects.Context;
using Prosper.Board;
using Prosper.Commons.Entities.Claims;
using Prosper.Commons.Managers;
using Prosper.Entities.Empires;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures.Buildings;
using Prosper.Managers;
using Starborne.Commons;
using Starborne.GameRules.Structures;
using DravaRix;

namespace Prosper.GamePieces.Structures
{
    public static class XStructureType
    {
        /// <summary>
        /// Built once when the class is first used; it keeps the enum values whose integer lies in
        /// 1..128 inclusive, so 0 is excluded, 128 is included and 129 is excluded.
        /// </summary>
        public static readonly StructureType[] BUILDABLE_TYPES = DravaRix.EnumHelper.GetValues<StructureType>().Where(
            delegate(StructureType t) { return (int)t <= 128 && (int)t > 0; }).ToArray();

        public static string DisplayName(this StructureType type)
        {
            switch (type)
            {
                case StructureType.MissileBattery:
                    return "Missile Battery";
                case StructureType.Fortress:
                    return "Fortress";
                case StructureType.Scanner:
                    return "Scanner";
                case StructureType.TradePost:
                    return "Trade Post";
                case StructureType.Stargate:
                    return "Stargate";
                case StructureType.MiningOutpost:
                    return "Mining Outpost";
                case StructureType.SupplyDepot:
                    return "Supply Depot";
                case StructureType.MiningColony:
                    return "Mining Colony";
                case StructureType.HeavyShipAssembly:
                    return "Heavy Ship Construction Array";
                case StructureType.NavyBase:
                    return "Navy Base";
                case StructureType.HabitationDome:
                    return "Habitation Dome";
                case StructureType.CapitalShipAssembly:
                    return "Observatory";
                case StructureType.StationVersion0:
                    return "Station";
                case StructureType.StationVersion1:
                    return "Station v.I";
                case StructureType.StationVersion2:
                    return "Station v.II";
                case StructureType.StationVersion3:
                    return "Station v.III";
            }
            // Any type not matched above gets this marker string instead of an exception, so
            // callers always receive a non-null name.
            return "ERROR: TYPE HAS NO NAME";
        }
        /// <summary>
        /// Returns true if a structure of this type can be placed on the given empty, void cell.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="cell"></param>
        /// <returns></returns>
        public static bool CanBePlacedOn(this StructureType type, Cell cell)
        {
            // An occupied cell rejects every type before the type itself is checked.
            if (cell.HasStructure)
                return false;
            if (type == StructureType.Unknown || type == StructureType.None)
                return false;
            // With no structure present and a real type given, the result depends only on whether
            // the cell is void.
            return cell.IsVoid;
        }
        /// <summary>
        /// Returns true if the given builder may place a structure of this type on the given cell, taking claims into account.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="cell"></param>
        /// <returns></returns>
        public static bool CanBePlacedOn(this StructureType type, Cell cell, Player builder)
        {
            if (cell.HasStructure)
                return false;
            // The claim state at the cell is read once and reduced to four flags; isCaptial is
            // true when the builder is the claim's owner.
            ClaimInfo claimInfo = ClaimManager.At(cell.Position);
            bool isCaptial = claimInfo.OwnerId() == builder.Id;
            bool hasClaimed = claimInfo.HasClaimant(builder);
            bool isConflict = claimInfo.HasConflict();
            bool hasNoClaims = !claimInfo.HasClaimants();
            // Every case also requires the two-argument check to pass. On an unclaimed void cell,
            // a Scanner is allowed through hasNoClaims, while a Fortress is rejected because it
            // needs ownership, or a conflict in which the builder is one of the claimants.
            switch (type)
            {
                case StructureType.Fortress:
                    return CanBePlacedOn(type, cell) && (isCaptial || isConflict && hasClaimed);
                case StructureType.Stargate:
                case StructureType.Scanner:
                case StructureType.TradePost:
                case StructureType.MissileBattery:
                    //You can build these if you claimed, or if you are building but nobody else claimed 
                    return CanBePlacedOn(type, cell) && (isCaptial || hasNoClaims || isConflict && hasClaimed);
                default:
                    return CanBePlacedOn(type, cell) && isCaptial;
            }
        }
    }

    /// <summary>
    /// Used for storing, fetching, and initializing important structural info.
    /// </summary>
    public static class StationManager
    {
        /// <summary>
        /// One handler is shared by all callers in the process; it is null until AssignHandler runs
        /// and again after a matching ReleaseHandler.
        /// </summary>
        private static IStationHandler _handler;
        public static IStationHandler Handler
        {
            get
            {
                if (_handler == null)
                {
                    throw new NullReferenceException("StationManager: No IStationHandler has been set");
                }
                return _handler;
            }
        }

        public static void AssignHandler(IStationHandler handler)
        {
            _handler = handler;
        }

        /// <summary>
        /// The handler is cleared only if the caller passes the one currently held, so releasing an
        /// older handler leaves a newer assignment in place.
        /// </summary>
        public static void ReleaseHandler(IStationHandler handler)
        {
            if (_handler == handler)
            {
                AssignHandler(null);
            }
        }

        public static Station WithId(int id)
        {
            return Handler.GetStation(id);
        }

        public static Station At(HexIndex position)
        {
            return Handler.At(position);
        }

        public static bool HasAt(HexIndex position)
        {
            return At(position) != null;
        }

        public static bool HasCapitalAt(HexIndex position)
        {
            var at = At(position);
            return at != null && at.IsCapital;
        }

        /// <summary>
        /// Returns an IEnumerable of all stations.
        /// </summary>
        public static IEnumerable<Station> AllStations
        {
            get { return Handler.GetStations(); }
        }

        /// <summary>
        /// Returns an IEnumerable of all stations owned by the given Empire.
        /// </summary>
        public static IEnumerable<Station> GetStationsFor(Empire empire)
        {
            // A null empire yields an empty array and never reaches the handler.
            return empire == null ? new Station[0] : GetStationsFor(empire.Id);
        }
        /// <summary>
        /// Returns an IEnumerable of all stations with the given empire Id.
        /// </summary>
        /// <param name="empireId"></param>
        public static IEnumerable<Station> GetStationsFor(int empireId)
        {
            return Handler.GetRuledBy(empireId);
        }
    }

    public static class StructureManager
    {

        public static IStructure At(HexIndex pos)
        {
            IStructure str;
            // The catch also covers the exception Handler throws when no handler is assigned, so
            // lookups return null rather than fail. When both a station and an outpost exist at a
            // position, the station is returned.
            try
            {
                str = StationManager.At(pos);
                str = str??OutpostManager.At(pos);
            }
            catch (Exception)
            {
                str = null;
            }
            return str;
        }

        /// <summary>
        /// Returns null when no structure, station or outpost, is found at the position.
        /// </summary>
        public static Player OwnerAt(HexIndex pos)
        {
            var structure = At(pos);
            if (structure == null) return null;
            return structure.Owner;
        }
    }
}
