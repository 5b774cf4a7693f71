using MongoDB.Bson.Serialization.Attributes;
using Prosper;

namespace Starborne.Commons.Combat.Structures
{
    /// <summary>
    /// The defended structure of a battle, copied from the station or outpost when the battle is
    /// set up: its owner, name and the bonuses it gives the defending side.
    /// </summary>
    [BsonKnownTypes(typeof(StationCombatStructure), typeof(OutpostCombatStructure))]
    public abstract class ACombatStructure
    {
        [BsonElement("_oId")] protected short _ownerId;

        [BsonElement("_n")] public string Name { get; protected set; }

        /// <summary>
        /// Added to the defenders' firepower modifier, which starts at 1.
        /// </summary>
        [BsonElement("_db")] public double DefenseBonus { get; protected set; }

        /// <summary>
        /// Added to the defenders' hit point modifier, which starts at 1.
        /// </summary>
        [BsonElement("_dhpb")] public double DefenderHitPointBonus { get; protected set; }

        protected ACombatStructure()
        { }

        protected ACombatStructure(short ownerId, string name)
        {
            _ownerId = ownerId;
            Name = name;
        }

        protected ACombatStructure(ACombatStructure other)
        {
            _ownerId = other._ownerId;
            Name = other.Name;
            DefenseBonus = other.DefenseBonus;
            DefenderHitPointBonus = other.DefenderHitPointBonus;
        }

        public short OwnerId => _ownerId;

        public Player Owner => PlayerManager.Number(_ownerId);

        [BsonIgnore]
        public abstract CombatLocationType LocationType { get; }

        public abstract bool IsDestroyed { get; }

        /// <summary>
        /// Hit points the structure adds to the defenders' total, taking its share of the
        /// attackers' fire. None unless a subclass gives some.
        /// </summary>
        public virtual double SoakingHitPoints => 0;

        /// <summary>
        /// Indexes of the structure's buildings that the bombers aim at; a structure without
        /// buildings gives none.
        /// </summary>
        public virtual int[] GetRandomBomberTargets()
        {
            return new int[0];
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
