/*
 * Base class for every outpost type. It persists the station id, position, level and state, and
 * resolves everything else on each read: station, empire and owner through StationManager, the
 * definition through OutpostRules, and attributes through an OutpostStats built from the outpost.
 * Subclasses supply the type and a status text. Values for other levels, costs and hit-point
 * levels come from OutpostStats built for an explicit level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson.Serialization.Attributes;
using Prosper.Attributes;
using Prosper.Attributes.Effects;
using Prosper.Board;
using Prosper.Commons.Entities;
using Prosper.Entities.Empires;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;
using Prosper.Managers;
using Starborne.Commons.Entities;
using Starborne.GameRules.Structures;
using Starborne.Players;

namespace Prosper.Entities.Outposts
{
    [BsonIgnoreExtraElements]
    public abstract class Outpost : AEntity<int>, IStructure, IClaimProvider
    {
        /// <summary>
        /// Levels run from MinLevel to MaxLevel inclusive. SetLevel enforces this range, while the
        /// constructors store the level as given.
        /// </summary>
        public const int MinLevel = 1;
        public const int MaxLevel = 5;

        [BsonIgnore]
        public abstract OutpostType OPType { get; }
        public abstract string PropertiesToString();

        [BsonElement("sIdx")]
        public int SubIndex { get; set; }
        [BsonElement("sId")]
        public int StationId { get; protected set; }
        [BsonElement("position")]
        public HexIndex Position { get; protected set; }
        [BsonElement("level")]
        public virtual int Level { get; protected set; }
        [Obsolete("No longer used, use State property instead")]
        [BsonElement("enabled")]
        [BsonIgnoreIfNull]
        public bool Enabled { get; protected set; }
        [BsonElement("st")]
        public OutpostState State { get; protected set; }

        
        /// <summary>
        /// Looked up from the concrete OPType on every read, so an ObservedOutpost resolves the
        /// definition of the type it recorded.
        /// </summary>
        [BsonIgnore]
        public OutpostDefinition Definition => OutpostRules.GetDefinition(OPType);
        /// <summary>
        /// Resolved by id on each read. Empire, EmpireId, Owner, StackingLimit and
        /// DockingRestriction all go through this lookup.
        /// </summary>
        [BsonIgnore]
        public Station Station => StationManager.WithId(StationId);
        [BsonIgnore]
        public Empire Empire => Station.Empire;
        [BsonIgnore]
        public int EmpireId => Empire.Id;
        [BsonIgnore]
        public Player Owner => Station.Owner;

        public virtual int ClaimRadius { get { return 0; } }
        public virtual double ClaimStrength { get { return 0; } }


        [BsonIgnore]
        public Cell Cell { get { return Cell.At(Position); } }
        [BsonIgnore]
        public string Name { get { return Definition.Name; } }
        [BsonIgnore]
        public string NamedLink { get { return Position.ToMapLink(Definition.Name, "primary"); } }

        /// <summary>
        /// The cast keeps the underlying number, so this is the StructureType with the same value
        /// as OPType.
        /// </summary>
        [BsonIgnore]
        public StructureType Type { get { return (StructureType) OPType; } }

        [BsonIgnore]
        public RestrictionType DockingRestriction { get { return Station.DockingRestriction; } }


        protected Outpost() { }

        /// <summary>
        /// Constructor for live outposts, which start Operational unless told otherwise; the
        /// stationId overload below starts Unknown.
        /// </summary>
        protected Outpost(Station station, HexIndex position, int level = MinLevel, OutpostState state = OutpostState.Operational)
        {
            StationId = station.Id;
            Position = position;
            Level = level;
            State = state;
        }

        protected Outpost(int stationId, HexIndex position, int level = MinLevel, OutpostState state = OutpostState.Unknown)
        {
            StationId = stationId; 
            Position = position;
            Level = level;
            State = state;
        }


        public int GetTier()
        {
            return Definition.Tier;
        }


        public void SetLevel(int level)
        {
            if (level < MinLevel || level > MaxLevel)
                throw new ArgumentException(string.Format("Can't set Outpost leve; level {0} is outside the allowed level boundary of {1}-{2} for Outposts", level, MinLevel, MaxLevel));
            Level = level;
        }


        /// <summary>
        /// Each read builds a new OutpostStats from this outpost.
        /// </summary>
        [BsonIgnore]
        public OutpostStats Stats { get { return new OutpostStats(this); } }

        /// <summary>
        /// HitPoints, Radius, SignalInterference and Upkeep go through the virtual GetAttribute, so
        /// ObservedOutpost's override applies to them; Radius truncates its stat to an int.
        /// </summary>
        [BsonIgnore]
        public double HitPoints { get { return GetAttribute(Attrib.OP_HITPOINTS); } }

        [BsonIgnore]
        public int Radius { get { return (int)GetAttribute(Attrib.OP_RADIUS); } }

        [BsonIgnore]
        public double SignalInterference { get { return GetAttribute(Attrib.OP_SIGINT); } }

        [BsonIgnore]
        public int StackingLimit { get { return Station.StackingLimit; } }

        /// <summary>5% damage for every fleet over the stacking limit</summary>
        [BsonIgnore]
        public double StackingPenalty
        {
            get
            {
                // Counts fleets stationary at this position. With 7 fleets and a stacking limit of
                // 5, the penalty is 0.05 × 2 = 0.10; at or under the limit it is 0.
                var k = FleetManager.StationaryAt(Position).Count() * 1.0;
                k -= StackingLimit;
                if (k > 0)
                    return 0.05 * k;
                return 0;
            }
        }


        /// <summary>
        /// Builds stats for an explicit level instead of the current one. A level of 0 or below is
        /// read as 1, and GetLevelByHitPoints relies on this when it looks one level down from
        /// level 1.
        /// </summary>
        public double AttributeAtLevel(Attrib attribute, int level)
        {
            if (level <= 0)
                level = 1;
            return new OutpostStats(Station, Position, OPType, level).GetAttribute(attribute);
        }


        public virtual double GetAttribute(Attrib attrib)
        {
            return this.Stats[attrib];
        }


        /// <summary>
        /// Clamps the level the same way as AttributeAtLevel, then takes the cost from OutpostStats
        /// for that level at this outpost's station and position.
        /// </summary>
        public DynamicResource CostFor(int level = 1)
        {
            if (level <= 0) level = 1;
            return new OutpostStats(Station, Position, OPType, level).GetCost();
        }


        [BsonIgnore]
        public virtual bool IsOperational { get { return State == OutpostState.Operational; } }

        public virtual bool IsDamaged { get { return State == OutpostState.Damaged; } }

        public virtual bool IsInoperational { get { return State == OutpostState.Inoperational; } }

        [BsonIgnore]
        public double Upkeep { get { return GetAttribute(Attrib.COST_UPKEEP); } }

        [BsonIgnore]
        public virtual IEnumerable<Effect> Effects { get { return Definition.GetEffects(Level); } }



        internal bool VisibleBy(Player owner)
        {
            return true; // Every structure is visible to all players
        }

        /// <summary>
        /// Returns null when this outpost is not a T.
        /// </summary>
        public T As<T>() where T : Outpost
        {
            return this as T;
        }

        public static Outpost At(HexIndex position)
        {
            return OutpostManager.At(position);
        }

        public static T At<T>(HexIndex position) where T : Outpost
        {
            return OutpostManager.At(position) as T;
        }


        /// <summary>
        /// Walks down from the current Level and returns the first level whose hit-point band holds
        /// the value. With hit points of 100, 200 and 300 for levels 1 to 3 and Level 3, a value of
        /// 150 fails level 3 (it is not above 200) and matches level 2 (above 100, at most 200). A
        /// positive value below 100 reaches level 1, where a == b, so 1 is returned.
        /// </summary>
        public int GetLevelByHitPoints(double hitPointsAfterDamage)
        {
            if (hitPointsAfterDamage <= 0)
                return 0;

            var level = Level;
            while (level > 0)
            {
                var a = AttributeAtLevel(Attrib.OP_HITPOINTS, level);
                var b = AttributeAtLevel(Attrib.OP_HITPOINTS, level - 1);

                // The `a == b` case ends the search when two levels have the same hit points and
                // the value is not below them (at level 1 always, as level 0 reads level 1).
                if (hitPointsAfterDamage <= a && hitPointsAfterDamage > b || a == b && (hitPointsAfterDamage >= a || level == 1))
                    return level;

                level--;
            }

            return level; // Structure is destroyed, 0 levels left
        }


        /// <summary>
        /// Sets the state with no checks, so any transition is allowed. IsOperational, IsDamaged
        /// and IsInoperational follow the new state.
        /// </summary>
        public void SetState(OutpostState state)
        {
            State = state;
        }

    }
}
