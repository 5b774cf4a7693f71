using System.Collections.Generic;
using System.Linq;

using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Attributes;

using Prosper.Attributes;
using Prosper.Attributes.Effects;
using Prosper.Attributes.Effects.Context;
using Prosper.Entities.Empires;
using Prosper.GamePieces.Structures;
using Prosper.Serialization.CustomSerializers;

using Starborne.Commons.Attributes;
using Starborne.Commons.Events;
using Starborne.Commons.Managers.Events;

namespace Prosper
{
    /// <summary>
    /// A formation is a list of fleets with no identity of its own; stats, owner, position and
    /// movement are all derived from the member fleets each time they are read.
    /// </summary>
    [BsonSerializer(typeof (FormationSerializer))]
    public class Formation : List<Fleet>, IHazUnitStats, IEffectSupplier
    {
        [BsonIgnore]
        FormationStats _stats;

        double _speedModifier = 1.0;
        public Formation()
        {
        }
        public Formation(IEnumerable<Fleet> fleets)
            : base(fleets)
        {
        }
        public Formation(params Fleet[] fleets)
            : base(fleets)
        {
        }
        /// <summary>
        /// Ids with no fleet behind them are dropped, so the result can hold fewer fleets than ids
        /// given, and may be empty.
        /// </summary>
        public Formation(IEnumerable<int> formationIds)
        {
            var fleets = formationIds.Select(FleetManager.WithId);
            AddRange(fleets.Where(f => f != null));
        }

        [BsonIgnore]
        public FormationStats Stats
        {
            get
            {
                // Stats are built lazily on first read rather than in the constructors, so fleets
                // added by the base constructors or AddRange are included.
                if (_stats == null)
                {
                    _stats = new FormationStats(this);
                }
                // Rebuild when the fleet count no longer matches the cached stats, since adding or
                // removing fleets through the list does not touch the cache. A swap that keeps the
                // count equal is not detected; use ClearCache or rebuild by hand in that case.
                if (_stats.AllStats.Count != Count)
                {
                    // Keep the movement context across the rebuild, otherwise context-free
                    // attribute reads would lose it whenever the formation changes size.
                    var movementContext = _stats.Context;
                    _stats = new FormationStats(this);
                    _stats.SetMovementContext(movementContext);
                }
                return _stats;
            }
        }

        public void SetMovementTypeContext(IMovementTypeContext context)
        {
            Stats.SetMovementContext(context);
        }

        public double GetAttribute(Attrib attribute)
        {
            return Stats.GetAttribute(attribute, false);
        }

        public double GetAttribute(IMovementTypeContext context, Attrib attribute)
        {
            return Stats.GetAttribute(context, attribute, false);
        }

        public double GetAttributeWithMaxValue(Attrib attribute)
        {
            return Stats.GetAttributeWithMaxValue(attribute, false);
        }

        public double GetAttributeWithMaxValue(IMovementTypeContext context, Attrib attribute)
        {
            return Stats.GetAttributeWithMaxValue(context, attribute, false);
        }

        public double GetAttributeWithMinValue(Attrib attribute)
        {
            return Stats.GetAttributeWithMinValue(attribute, false);
        }

        public double GetAttributeWithMinValue(IMovementTypeContext context, Attrib attribute)
        {
            return Stats.GetAttributeWithMinValue(context, attribute, false);
        }

        /// <summary>
        /// Returns the modifier alone, without multiplying by unit counts.
        /// </summary>
        public double GetModifier(Attrib attribute)
        {
            return Stats.GetModifierWithoutCount(attribute, false);
        }

        [BsonIgnore]
        public int TotalUnits
        {
            get { return this.Sum(u => u.Count); }
        }

        /// <summary>
        /// A fleet counts as destroyed when it has no units left or no known position; both cases
        /// are removed in one pass.
        /// </summary>
        public void RemoveDestroyed()
        {
            RemoveAll(x => x.Count <= 0 || x.Position == HexIndex.Unknown);
        }

        /// <summary>
        /// The combined firepower of all the Fleets' Units multiplicied by their counts.
        /// </summary>
        [BsonIgnore]
        public double OffenseFirepower { get { return Count == 0 ? 0 : GetAttribute(Attrib.UNIT_OFFENSE_FIREPOWER); } }

        /// <summary>
        /// The combined defensive firepower of all the Fleets' Units multiplicied by their counts.
        /// </summary>
        [BsonIgnore]
        public double DefenseFirepower { get { return Count == 0 ? 0 : GetAttribute(Attrib.UNIT_DEFENSIVE_FIREPOWER); } }

        /// <summary>
        /// The combined offensive firepower (bombardment) of all the Fleets' Units multiplicied by their counts.
        /// </summary>
        [BsonIgnore]
        public double BombardmentFirepower { get { return Count == 0 ? 0 : GetAttribute(Attrib.UNIT_BOMBARDMENT_FIREPOWER); } }

        /// <summary>
        /// The combined offensive firepower (capital weapons) of all the Fleets' Units multiplicied by their counts.
        /// </summary>
        [BsonIgnore]
        public double CapitalFirepower { get { return Count == 0 ? 0 : GetAttribute(Attrib.UNIT_CAPITAL_FIREPOWER); } }

        /// <summary>
        /// The combined offensive firepower (suppression) of all the Fleets' Units multiplicied by their counts.
        /// </summary>
        [BsonIgnore]
        public double SuppressionFirepower { get { return Count == 0 ? 0 : GetAttribute(Attrib.UNIT_SUPPRESSION_FIREPOWER); } }

        /// <summary>
        /// The combined unmodified (base) bomb damage of all the Fleets' Units multiplicied by their counts.
        /// </summary>
        [BsonIgnore]
        public double BombDamage { get { return Count == 0 ? 0 : GetAttribute(Attrib.UNIT_BOMB); } }

        /// <summary>
        /// The combined effective invasion strength of all of the Fleets' Units multiplicied by their counts.
        /// </summary>
        [BsonIgnore]
        public double InvasionStrength { get { return Count == 0 ? 0 : GetAttribute(Attrib.UNIT_INVADE); } }

        /// <summary>
        /// The combined maximum hitpoints of all the Fleets' Units multiplicied by their counts.
        /// </summary>
        [BsonIgnore]
        public double HitPoints { get { return Count == 0 ? 0 : GetAttribute(Attrib.UNIT_HP); } }

        /// <summary>
        /// The lowest movement speed of all the Fleets' Units, scaled by the speed modifier.
        /// </summary>
        [BsonIgnore]
        public double Speed { get { return Count == 0 ? 0 : GetAttributeWithMinValue(Attrib.UNIT_SPD) * SpeedModifier; } }

        /// <summary>
        /// The combined return-speed of all the Fleets' Units multiplicied by their counts; returns the lowest return-speed maximum value because units return as a single stack and move at the speed of the slowest unit.
        /// </summary>
        [BsonIgnore]
        public double ReturnSpeed
        {
            // Uses each fleet's own ReturnSpeed rather than the stats cache, so the out-of-supply
            // penalty that Unit.Speed applies does not apply here.
            get
            {
                // Guarded because Min throws on an empty sequence.
                if (Count == 0)
                    return 0;
                else
                    return this.Min(fleet => fleet.ReturnSpeed) * SpeedModifier;
            }
        }

        /// <summary>
        /// The combined maximum count of all the Fleets' Units multiplicied by their counts.
        /// </summary>
        [BsonIgnore]
        public double MaxCount { get { return Count == 0 ? 0 : GetAttribute(Attrib.UNIT_FSIZE); } }

        /// <summary>
        /// The combined effective cargo space of all the Fleets' Units multiplicied by their counts.
        /// </summary>
        [BsonIgnore]
        public double CargoCapacity { get { return Count == 0 ? 0 : GetAttribute(Attrib.UNIT_CARGO); } }

        /// <summary>
        /// The combined range at which all the Fleets' Units can scan.
        /// </summary>
        [BsonIgnore]
        public double ScanStrength { get { return Count == 0 ? 0 : GetAttributeWithMaxValue(Attrib.UNIT_SCANSTR) + GetAttribute(Attrib.UNIT_SCANSTR_INCREMENT); } }

        /// <summary>
        /// The combined range at which all the Fleets' Units can detect nearby movements.
        /// </summary>
        [BsonIgnore]
        public double ReconStrength { get { return Count == 0 ? 0 : GetAttributeWithMaxValue(Attrib.UNIT_RECSTR) + GetAttribute(Attrib.UNIT_RECSTR_INCREMENT); } }

        /// <summary>
        /// The combined ability of all the Fleets' Units to conceal nearby friendly formations.
        /// </summary>
        [BsonIgnore]
        public double SignalInterference { get { return Count == 0 ? 0 : GetAttributeWithMinValue(Attrib.UNIT_SIGINT); } }

        /// <summary>
        /// The combined maximum fuel the Formation can contain
        /// </summary>
        [BsonIgnore]
        public double MaxFuel { get { return Count == 0 ? 0 : GetAttributeWithMinValue(Attrib.UNIT_FUEL); } }

        /// <summary>
        /// The combined xp value of all the Fleet's Units multiplicied by their counts.
        /// </summary>
        [BsonIgnore]
        public int TotalXpValue { get { return Count == 0 ? 0 : (int)GetAttribute(Attrib.UNIT_XPVAL); } }

        /// <summary>
        /// The combined dread modifier of all the Fleet's Units multiplicied by their counts, increasing the Mission Dread Strength
        /// </summary>
        [BsonIgnore]
        public double MissionEventStrengthModifier { get { return Count == 0 ? 0 : GetAttribute(Attrib.GE_MISSION_RECOMMENDED_TOTAL_MODIFIER); } }

        [BsonIgnore]
        public double FleetEventStrenghtModifier { get { return Count == 0 ? 0 : GetAttribute(Attrib.GE_FLEETEVENT_RECOMMENDED_TOTAL_MODIFIER); } }
        [BsonIgnore]
        public int EscortModifier { get { return Count == 0 ? 0 : (int)GetAttribute(Attrib.GE_REQUIRED_ESCORT_MODIFIER); } }

        [BsonIgnore]
        public int EscortNumber { get { return Count == 0 ? 0 : (int)GetAttribute(Attrib.UNIT_ESCORT_COUNT); } }

        /// <summary>
        /// The combined plasma harvesting amount of all tapped nebulas the Fleets' Units are in.
        /// </summary>
        [BsonIgnore]
        public double PlasmaHarvesting { get { return Count == 0 ? 0 : GetAttribute(Attrib.UNIT_PLASMA_HARVESTING); } }

        /// <summary>
        /// The total upkeep cost of all the Fleets' Units multiplicied by their counts.
        /// </summary>
        [BsonIgnore]
        public int Upkeep { get { return Count == 0 ? 0 : (int)this.Sum(u => u.Upkeep); } }

        [BsonIgnore]
        public int UpkeepWithoutPenalty { get { return Count == 0 ? 0 : (int)this.Sum(u => u.UpkeepWithoutPenalty); } }

        /// <summary>
        /// Non-positive values are ignored silently, so the speed can never be zeroed or reversed
        /// through this setter; the default 1.0 leaves speeds unchanged.
        /// </summary>
        public double SpeedModifier
        {
            get
            {
                return _speedModifier;
            }
            set
            {
                if (value > 0)
                    _speedModifier = value;
            }
        }

        [BsonIgnore]
        public virtual MovementEvent Movement
        {
            // Returns null when the formation is empty, when the first fleet has no event (id 0),
            // or when fleets belong to different events. A formation whose first fleet has id 0
            // but others have events also gives null.
            get
            {
                if (Count > 0)
                {
                    var first = this.First();
                    var eId = first.EventId;

                    if (eId != 0 && this.Any(f => f.EventId != eId))
                        return null; // mixed event id

                    return eId == 0 ? null : MovementEventManager.GetMovementEventWithId(eId);
                }

                return null;
            }
        }
        [BsonIgnore]
        public virtual Player Owner
        {
            // With no fleets the owner stays Player.None and Any finds nothing, so an empty
            // formation reports Player.None rather than failing.
            get
            {
                var owner = Player.None;
                if (Count > 0)
                {
                    owner = this.First().Owner;
                }

                if (this.Any(f => f.Owner != owner))
                    return Player.None; // mixed owners

                return owner;
            }
        }
        [BsonIgnore]
        public virtual HexIndex Position
        {
            // Same pattern as Owner: empty or split formations report HexIndex.Unknown, which also
            // makes RemoveDestroyed-style checks treat them as placeless.
            get
            {
                var pos = HexIndex.Unknown;
                if (Count > 0)
                {
                    pos = this.First().Position;
                }

                if (this.Any(f => f.Position != pos))
                    return HexIndex.Unknown; // mixed positions

                return pos;
            }
        }
        
        /// <summary>
        /// Accepts any object, but FromBytes always reads back a Formation, so the pair only
        /// round-trips for formations.
        /// </summary>
        public static byte[] ToBytes(object obj)
        {
            return obj.ToBson(typeof(Formation));
        }
        public static object FromBytes(byte[] bytes)
        {
            return BsonSerializer.Deserialize(bytes, typeof(Formation));
        }
        
        public IEnumerable<Effect> GetEffectsAtRange(EffectRange range)
        {
            return this.SelectMany(f => f.GetEffectsAtRange(range));
        }

        /// <summary>
        /// An effect applies when its target matches exactly or when the requested target is a
        /// subtype of the effect's target, so broader effects reach narrower targets but not the
        /// reverse.
        /// </summary>
        public IEnumerable<Effect> GetEffectsAtRange(EffectRange range, EffectTarget target)
        {
            var effects = GetEffectsAtRange(range);

            effects = effects.Where(e => e.Target == target || target.IsSubTypeOf(e.Target));

            return effects;
        }

        /// <summary>
        /// Goes through Stats, so calling this on a formation with no cache first builds one.
        /// </summary>
        public void ClearCache()
        {
            Stats.ClearCache();
        }
    }
}
