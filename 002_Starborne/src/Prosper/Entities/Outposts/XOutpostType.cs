/*
 * Extension helpers for OutpostType. They provide a cached array of its values, placement and
 * station checks made by casting to StructureType by number, and fixed lists of disabled and
 * one-per-player types.
 */
using MongoDB.Bson.Serialization.Attributes;
using Prosper.Attributes;
using Prosper.Attributes.Effects;
using Prosper.Board;
using Prosper.GamePieces.Structures;

namespace Prosper.Entities.Outposts
{
    public static class XOutpostType
    {
        /// <summary>
        /// Computed once when the class is initialized and shared by all callers.
        /// </summary>
        public static readonly OutpostType[] TYPES = DravaRix.EnumHelper.GetValuesArray<OutpostType>();

        public static bool CanBePlacedOn(this OutpostType type, Cell cell)
        {
            // Placement rules live on StructureType; the cast relies on both enums giving the same
            // number to the same structure.
            return ((Prosper.GamePieces.Structures.StructureType) type).CanBePlacedOn(cell);
        }

        public static bool IsDisabled(this OutpostType type)
        {
            // Returns true only for InterdictionSphere, SupplyDepot and Unknown; every other value
            // falls through to false.
            switch (type)
            {
                case OutpostType.InterdictionSphere:
                case OutpostType.SupplyDepot:
                case OutpostType.Unknown:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Station versions share StructureType's numbering (StationVersion0 to StationVersion3), so a
        /// structure type cast to OutpostType can be asked whether it is a station.
        /// </summary>
        public static bool IsStation(this OutpostType type)
        {
            var structureType = (StructureType)type;
            return structureType >= StructureType.StationVersion0 && structureType <= StructureType.StationVersion3;
        }

        public static bool IsUniquePerPlayer(this OutpostType type)
        {
            if (type == OutpostType.HeavyShipAssembly || type == OutpostType.CapitalShipAssembly)
                return true;
            return false;
        }
    }
}
