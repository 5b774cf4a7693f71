using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Prosper.Attributes.Effects.Context;

namespace Starborne.Commons.Combat.Units
{
    /// <summary>
    /// An attacking fleet that carries bombs: besides its firepower it drops its bomb damage on
    /// the station buildings it was given as targets.
    /// </summary>
    public class BombingCombatUnit : FleetCombatUnit
    {
        [BsonElement("_bt")] public int[] BuildingTargetIndexes { get; private set; } = new int[0];

        private BombingCombatUnit()
        { }

        public BombingCombatUnit(Fleet fleet, CombatContext context)
            : base(fleet, context)
        { }

        public void SetBuildingTargetIndexes(int[] buildingIndexes)
        {
            BuildingTargetIndexes = buildingIndexes ?? new int[0];
        }
    }
}
