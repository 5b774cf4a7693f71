using MongoDB.Bson.Serialization.Attributes;
using Prosper.Entities.Outposts;
using Prosper.GamePieces.Structures;

namespace Starborne.Commons.Combat.Structures
{
    /// <summary>
    /// An outpost in battle. Its hit points stand with the defenders and soak their share of the
    /// attackers' fire; once they are gone the outpost is disabled. A fortress gives its own
    /// defense and hit point bonuses to the defenders.
    /// </summary>
    public class OutpostCombatStructure : ACombatStructure
    {
        [BsonElement("_op")] private bool _wasOperational;

        /// <summary>
        /// The live outpost, while the battle runs; copies and loaded battles have none.
        /// </summary>
        [BsonIgnore] private Outpost _outpost;

        [BsonElement("_type")] public StructureType Type { get; private set; }
        [BsonElement("_ol")] public int OriginalLevel { get; private set; }
        [BsonElement("_cl")] public int CurrentLevel { get; private set; }
        [BsonElement("_ohp")] public double OriginalHitPoints { get; private set; }
        [BsonElement("_dmg")] public double DamageReceived { get; private set; }

        private OutpostCombatStructure()
        { }

        public OutpostCombatStructure(Outpost outpost)
            : base(outpost.Owner.Id, outpost.Name)
        {
            _outpost = outpost;
            _wasOperational = outpost.IsOperational;
            Type = outpost.Type;
            OriginalLevel = outpost.Level;
            CurrentLevel = outpost.Level;
            OriginalHitPoints = outpost.HitPoints;

            var fortress = outpost as Fortress;
            if (fortress != null)
            {
                DefenseBonus = fortress.DefenseBonus;
                DefenderHitPointBonus = fortress.DefenderHitPointBonus;
            }
        }

        public OutpostCombatStructure(OutpostCombatStructure other)
            : base(other)
        {
            _wasOperational = other._wasOperational;
            Type = other.Type;
            OriginalLevel = other.OriginalLevel;
            CurrentLevel = other.CurrentLevel;
            OriginalHitPoints = other.OriginalHitPoints;
            DamageReceived = other.DamageReceived;
        }

        public override CombatLocationType LocationType => CombatLocationType.Outpost;

        public override double SoakingHitPoints => OriginalHitPoints;

        public double RemainingHitPoints => DamageReceived >= OriginalHitPoints ? 0 : OriginalHitPoints - DamageReceived;

        /// <summary>
        /// All of its hit points are gone.
        /// </summary>
        public override bool IsDestroyed => DamageReceived >= OriginalHitPoints;

        /// <summary>
        /// Not operational after the battle, whether the battle did it or not.
        /// </summary>
        public bool IsDisabled => IsDestroyed || !_wasOperational;

        /// <summary>
        /// The battle disabled an outpost that was operational before it.
        /// </summary>
        public bool WasDisabled => IsDestroyed && _wasOperational;

        public void DealDamage(double damage)
        {
            if (damage <= 0 || IsDestroyed) { return; }

            DamageReceived += damage;
            if (_outpost != null)
            {
                CurrentLevel = _outpost.GetLevelByHitPoints(RemainingHitPoints);
            }
        }
    }
}
