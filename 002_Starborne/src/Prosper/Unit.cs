/*
 * Represents a stack of one unit type supplied by a station. It stores only the type, the
 * supplying station's id and the count, and works out everything else on demand. Per-unit values
 * come from the type's rule definition through Stats, and totals multiply them by Count. Owner,
 * Empire and the supply penalty are read through the station, which is looked up by id on each
 * access, so that station must resolve for them to work. Count changes only through the
 * constructor, MoveTo, Add, Remove and SetCount.
 */
using System;

using MongoDB.Bson.Serialization.Attributes;

using Prosper.Attributes;
using Prosper.Entities.Empires;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;

using DravaRix;

using Starborne.Commons;
using Starborne.Commons.Entities;
using Starborne.GameRules.Units;

namespace Prosper
{
	/// <summary>
	/// Stored documents may hold fields that are not mapped here, and those fields are dropped on
	/// read instead of failing deserialization.
	/// </summary>
	[BsonIgnoreExtraElements]
    public class Unit : AEntity<int>, IHazAttributes, IHazUnitStats
	{
        /// <summary>
        /// The Bson names "type", "_sId" and "count" are the stored field names, so renaming them
        /// stops existing documents from mapping onto these properties.
        /// </summary>
        [BsonElement("type")]
		public virtual UnitType Type { get; protected set; }

        [BsonElement("_sId")]
        public int StationId { get; protected set; }

        [BsonElement("count")]
        public int Count { get; protected set; }
		
		public Unit () { }
        /// <summary>
        /// Only the station's Id is kept, so a station must be passed in. Count defaults to zero,
        /// which gives an empty stack.
        /// </summary>
        public Unit(UnitType type, Station station, int count = 0)
		{
			Type = type;
            StationId = station.Id;
			Count = count;
		}
        /// <summary>
        /// Points the stack at another station by id. Owner, Empire and OutOfSupplyModifier then
        /// follow the new station.
        /// </summary>
        public void SetSupplier(Station station)
        {
            StationId = station.Id;
        }

        /// <summary>
        /// Attempts to move a number of units from this stack to another. Units must
        /// of the same AssetType to be eligible.
        /// </summary>
        public void MoveTo(Unit other, int count)
        {
            // Note we are not checking if units are of the same type
            // the ability to do so may be needed later.
            if (this.Type != other.Type)
            {
                // A type or owner mismatch is only logged, and the transfer below still runs.
                DebugLogger.LogWarning("Units must be of the same type to transfer between them: "+this+" -> "+other);
            }
            if (this.Owner != other.Owner)
            {
                DebugLogger.LogWarning("Units must have the same owner to transfer between them: " + this + " -> " + other);
            }

            // The transfer is capped at what this stack holds. With 4 units here and count 10, 4
            // units move and this stack ends at 0.
            if (this.Count < count)
                count = this.Count;

            other.Count += count;
            this.Count  -= count;
        }

        /// <summary>
        /// The definition is fetched from UnitRules by Type on every access.
        /// </summary>
        [BsonIgnore]
        public UnitDefinition Definition { get { return UnitRules.GetDefinition(Type); } }

        [BsonIgnore]
        public virtual Player Owner
		{
			get { return Station.Owner; }
		}

        /// <summary>
        /// Looked up by StationId on every access. Owner, Empire and OutOfSupplyModifier all go
        /// through this lookup.
        /// </summary>
        [BsonIgnore]
        public Station Station { get { return StationManager.WithId(StationId); } }

        [BsonIgnore]
        public virtual Empire Empire
        {
            get { return Station.Empire; }
        }

        /// <summary>
        /// Returns the per-type definition, so every stack of one type reads the same per-unit
        /// values unless a subclass overrides this.
        /// </summary>
        [BsonIgnore]
        public virtual IStats Stats { get { return Definition; } }
        
        /// <summary>
        /// Firepower against a tightly packed fleet (CIC Bonus)
        /// </summary>
        [BsonIgnore]
        public virtual double BaseOffenseFirepower
        {
            get { return Stats[Attrib.UNIT_OFFENSE_FIREPOWER]; }
        }
        [BsonIgnore]
        public virtual double OffenseFirepower
        {
            get { return (BaseOffenseFirepower) * Count; }
        }

        /// <summary>
        /// Firepower against a spread out fleet (Wingman Bonus)
        /// </summary>
        [BsonIgnore]
        public virtual double BaseDefenseFirepower
        {
            // For a player-owned stack, a defensive firepower of 50 becomes 50 × 0.10 = 5 per
            // unit, and with Count 20 DefenseFirepower is 100. Offense firepower, bomb damage and
            // invasion strength do not take this factor.
            get { return Stats[Attrib.UNIT_DEFENSIVE_FIREPOWER] * GarrisonDefensePenalty; }
        }
        [BsonIgnore]
        public virtual double DefenseFirepower
        {
            get { return (BaseDefenseFirepower) * Count; }
        }

        [BsonIgnore]
        public virtual double BaseBombardmentFirepower
        {
            get { return Stats[Attrib.UNIT_BOMBARDMENT_FIREPOWER] * GarrisonDefensePenalty; }
        }
        [BsonIgnore]
        public virtual double BombardmentFirepower
        {
            get { return (BaseBombardmentFirepower) * Count; }
        }

        [BsonIgnore]
        public virtual double BaseCapitalFirepower
        {
            get { return Stats[Attrib.UNIT_CAPITAL_FIREPOWER] * GarrisonDefensePenalty; }
        }
        [BsonIgnore]
        public virtual double CapitalFirepower
        {
            get { return (BaseCapitalFirepower) * Count; }
        }

        [BsonIgnore]
        public virtual double BaseSuppressionFirepower
        {
            get { return Stats[Attrib.UNIT_SUPPRESSION_FIREPOWER] * GarrisonDefensePenalty; }
        }
        [BsonIgnore]
        public virtual double SuppressionFirepower
        {
            get { return (BaseSuppressionFirepower) * Count; }
        }
        
        [BsonIgnore]
        public virtual double BaseBombDamage
        {
            get { return Stats[Attrib.UNIT_BOMB]; }
        }
        [BsonIgnore]
        public virtual double BombDamage
        {
            get { return (BaseBombDamage) * Count; }
        }

        [BsonIgnore]
        public virtual double BaseInvasionStrength
        {
            get { return Stats[Attrib.UNIT_INVADE]; }
        }
        [BsonIgnore]
        public virtual double InvasionStrength
        {
            get { return (BaseInvasionStrength) * Count; }
        }

        [BsonIgnore]
        public virtual double BaseHitPoints { get { return Stats[Attrib.UNIT_HP]; } }
        /// <summary>
        /// HitPoints reads the stat directly instead of going through BaseHitPoints, so overriding
        /// BaseHitPoints alone does not change it.
        /// </summary>
        [BsonIgnore]
        public virtual double HitPoints { get { return Stats[Attrib.UNIT_HP] * Count; } }

        /// <summary>
        /// Speed applies the out-of-supply factor but ReturnSpeed does not. With a speed stat of
        /// 10, a global modifier of 1 and a supply penalty of 0.5, the unit moves at 5 outbound and
        /// 10 on return.
        /// </summary>
        [BsonIgnore]
        public virtual double Speed { get { return Stats[Attrib.UNIT_SPD] * GameRules.UnitSpeedModifier * OutOfSupplyModifier; } }
        [BsonIgnore]
        public virtual double ReturnSpeed { get { return Stats[Attrib.UNIT_SPD] * GameRules.UnitSpeedModifier; } }

        /// <summary>
        /// This is a per-unit cap from the definition and is not multiplied by Count, unlike the
        /// totals around it.
        /// </summary>
        [BsonIgnore]
        public virtual double MaxCount { get { return Stats[Attrib.UNIT_FSIZE]; } }

        [BsonIgnore]
        public virtual double BaseCargo
        {
            get { return Stats[Attrib.UNIT_CARGO]; }
        }

        [BsonIgnore]
        public virtual int Shields { get { return (int)Stats[Attrib.UNIT_SHIELDS]; } }

        [BsonIgnore]
        public double CargoCapacity
        {
            get { return (BaseCargo) * Count; }
        }

        /// <summary>
        /// Scan and recon strength are per-unit values, while their increments below grow with
        /// Count.
        /// </summary>
        [BsonIgnore]
        public virtual double ScanStrength
        {
            get { return Stats[Attrib.UNIT_SCANSTR]; }
        }
        [BsonIgnore]
        public virtual double ScanStrengthIncrement
        {
            get { return Stats[Attrib.UNIT_SCANSTR_INCREMENT] * Count; }
        }

        [BsonIgnore]
        public virtual double ReconStrength
        {
            get { return Stats[Attrib.UNIT_RECSTR]; }
        }
        [BsonIgnore]
        public virtual double ReconStrengthIncrement
        {
            get { return Stats[Attrib.UNIT_RECSTR_INCREMENT] * Count; }
        }

        [BsonIgnore]
        public virtual double SignalInterference
        {
            get { return Stats[Attrib.UNIT_SIGINT]; }
        }

        [BsonIgnore]
        public virtual double MaxFuel
        {
            get { return Stats[Attrib.UNIT_FUEL]; }
        }

        [BsonIgnore]
        public virtual int BaseXpValue { get { return (int)Stats[Attrib.UNIT_XPVAL]; } }
        [BsonIgnore]
        public virtual int TotalXpValue { get { return BaseXpValue * Count; } }

        [BsonIgnore]
        public virtual double XpGainModifier { get { return Stats[Attrib.UNIT_XP_GAIN]; } }

        [BsonIgnore]
        public virtual int RoutDuration { get { return (int)Stats[Attrib.UNIT_SUPPRESSED_DURATION]; } }
        [BsonIgnore]
        public virtual int EnemyRoutModifier { get { return (int)Stats[Attrib.UNIT_ENEMY_SUPPRESSED_DURATION]; } }
        [BsonIgnore]
        public virtual bool HasSuppressionImmunity { get { return Stats[Attrib.UNIT_SUPPRESSION_IMMUNITY] > 0; } }


        [BsonIgnore]
        public virtual double PlasmaHarvesting
        {
            get { return Stats[Attrib.UNIT_PLASMA_HARVESTING]; }
        }

        [BsonIgnore]
        public double OutOfSupplyModifier
        {
            // Falls back to 1 when the station is supplied, so Speed is unchanged.
            get { return Station.IsOutOfSupply ? GameRules.OutOfSupplyPenaltyModifier : 1; }
        }

        [BsonIgnore]
        public double GarrisonDefensePenalty
        {
            // Every owner that is not an NPC gets the 0.10 factor, and NPC owners keep the full
            // value.
            get { return !Owner.IsNpc ? 0.10 : 1; }
        }

        #region Economic

        #region Construction

        /// <summary>
        /// Total time it takes to construct de Unit.
        /// </summary>
        [BsonIgnore]
        public TimeSpan ConstructionTime
        {
            // The per-unit minutes are cast to int before multiplying, so a stat of 2.7 becomes 2
            // and 10 units take 20 minutes.
            get { return TimeSpan.FromMinutes((int)Stats[Attrib.COST_TIME] * Count); }
        }

        /// <summary>
        /// Resource cost for the units in the stack.
        /// </summary>
        [BsonIgnore]
        public DynamicResource TotalCost
        {
            get { return (Cost * Count); }
        }

        /// <summary>
        /// Original cost of construction for a single instance of the unit.
        /// </summary>
        [BsonIgnore]
        public DynamicResource Cost
        {
            // The first resource component is fixed at 0 and the three cost stats fill the rest.
            // GameRules.UnitCostModifier then scales the whole resource.
            get { return new DynamicResource(0, Stats[Attrib.COST_MTL], Stats[Attrib.COST_GAS], Stats[Attrib.COST_CRS]) * GameRules.UnitCostModifier; }
        }

        #endregion


        /// <summary>
        /// Upkeep cost for a single instance of the unit.
        /// </summary>
        [BsonIgnore]
        public double BaseUpkeep
        {
            get { return Stats[Attrib.COST_UPKEEP]; }
        }

        [BsonIgnore]
        public virtual double Upkeep
        {
            // Reads COST_UPKEEP directly rather than through BaseUpkeep.
            get { return Stats[Attrib.COST_UPKEEP] * Count; }
        }

        #endregion

        #region Units (Common)

        /// <summary>
        /// Adds to the count of units by a specific amount.
        /// </summary>
        public void Add(int amount)
        {
            // A negative amount subtracts, and the result is floored at zero. For example, Count 3
            // followed by Add(-5) leaves 0.
            Count += amount;
            if (Count < 0)
                Count = 0;
        }

        /// <summary>
        /// Removes from the count of units by a specific amount.
        /// </summary>
        public void Remove(int amount)
        {
            // The amount is first passed through XInt.OrAtMost with the current Count as its
            // bound, and the result is subtracted.
            Count -= XInt.OrAtMost(amount, Count);
        }

        /// <summary>
        /// Sets the count to a specific amount.
        /// </summary>
        public void SetCount(int amount)
        {
            // Assigns the value as given, without the zero floor that Add applies.
            Count = amount;
        }


        #endregion
	}
}
