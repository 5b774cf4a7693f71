/*
 * Computes a fleet's effective stats. Base values come from the fleet's BaseStats. The effect list
 * is built from the fleet's cards plus the local-range effects of the station whose Id matches the
 * fleet's StationId, and it stays cached until ClearEffects. GetAttribute, from the
 * AStatCollection base, gives the per-unit value, and GetAttributeWithCount scales it by unit
 * count and the out-of-supply modifier. Upkeep adds a penalty that grows with hex distance from
 * the supplier beyond its logistic efficiency, plus a structure stacking penalty when the fleet is
 * stationary on a structure.
 */
using Prosper.Attributes.Effects;
using Prosper.Attributes.Effects.Context;
using Prosper.Entities.Stations;
using System.Collections.Generic;
using System.Linq;
using Prosper;
using Prosper.GamePieces.Structures;
using Prosper.Board;

namespace Prosper.Attributes
{
    public class FleetStats : AStatCollection, IStats
    {
        /// <summary>
        /// Cached effect list, where null means not yet built. Card or station changes are not
        /// picked up until ClearEffects resets it to null.
        /// </summary>
        private List<Effect> _effects = null;

        public FleetContext Context { get; set; }

        /// <summary>
        /// Declared new to hide an inherited indexer of the same signature, so calls through a
        /// FleetStats-typed reference go straight to GetAttribute.
        /// </summary>
        public new double this[Attrib attribute]
        {
            get { return GetAttribute(attribute); }
        }

        /// <summary>
        /// Builds a fresh FleetContext around the fleet. The other constructor takes an existing
        /// context as is.
        /// </summary>
        public FleetStats(Fleet fleet)
        {
            Context = new FleetContext(fleet);
        }

        public FleetStats(FleetContext context)
        {
            Context = context;
        }

        public override IStats GetBaseValues()
        {
            return Context.Fleet.BaseStats;
        }

        public override IContext GetContext()
        {
            return Context;
        }

        /// <summary>
        /// Built lazily on the first call: the cards' AllEffects come first, then the station's
        /// Local-range effects filtered by the context's TargetType. Later calls return the same
        /// list instance.
        /// </summary>
        public override IEnumerable<Effect> GetEffects()
        {
            if (_effects == null)
            {
                _effects = new List<Effect>();
                _effects.AddRange(Context.Fleet.Cards.AllEffects);

                // Searches every station each time the cache is rebuilt. A fleet whose StationId
                // matches no station gets only its card effects.
                Station s = StationManager.AllStations.FirstOrDefault(ss => ss.Id == Context.Fleet.StationId);
                if (s != null)
                    _effects.AddRange(s.GetEffectsAtRange(Attributes.Effects.EffectRange.Local, Context.TargetType));
            }
            return _effects;
        }

        /// <summary>
        /// Makes the next GetEffects call rebuild the list from the fleet's current cards and
        /// station.
        /// </summary>
        public void ClearEffects()
        {
            _effects = null;
        }

        /// <summary>
        /// Returns per-unit value × count × supply modifier. Example: a per-unit value of 10 with 5
        /// units in supply gives 50. If the supplier is out of supply, that 50 is multiplied by
        /// GameRules.OutOfSupplyPenaltyModifier. Passing overrideSupplyMod as true skips that
        /// factor.
        /// </summary>
        public double GetAttributeWithCount(Attrib attribute, int? countHypothetical = null, bool overrideSupplyMod = false)
        {
            if (!countHypothetical.HasValue)
                countHypothetical = Context.Fleet.Count;
            // Attributes not affected by count ignore both the fleet count and any hypothetical
            // count, so the result is the single-unit value.
            if (!attribute.IsAffectedByCount())
                countHypothetical = 1;

            double mod = 1;
            // Supply-dependent attributes use OutOfSupplyModifier. That modifier is 1 while the
            // supplier is in supply, so only out-of-supply fleets see a change.
            if (attribute.IsSupplyDependent() && !overrideSupplyMod)
                mod = this.OutOfSupplyModifier;

            return GetAttribute(attribute) * countHypothetical.Value * mod;
        }
        
        #region Attribute properties
        /// <summary>
        /// The Base* properties pass a count of 1 to get the single-unit value, but the supply
        /// modifier still applies to them.
        /// </summary>
        public double BaseOffenseFirepower
        {
            get { return GetAttributeWithCount(Attrib.UNIT_OFFENSE_FIREPOWER, 1); }
        }
        public double OffenseFirepower
        {
            get { return GetAttributeWithCount(Attrib.UNIT_OFFENSE_FIREPOWER); }
        }
        public double BaseDefensiveFirepower
        {
            get { return GetAttributeWithCount(Attrib.UNIT_DEFENSIVE_FIREPOWER, 1); }
        }
        public double DefensiveFirepower
        {
            get { return GetAttributeWithCount(Attrib.UNIT_DEFENSIVE_FIREPOWER); }
        }
        public double BaseSuppressionFirepower
        {
            get { return GetAttributeWithCount(Attrib.UNIT_SUPPRESSION_FIREPOWER, 1); }
        }
        public double SuppressionFirepower
        {
            get { return GetAttributeWithCount(Attrib.UNIT_SUPPRESSION_FIREPOWER); }
        }
        public double BaseBombardmentFirepower
        {
            get { return GetAttributeWithCount(Attrib.UNIT_BOMBARDMENT_FIREPOWER, 1); }
        }
        public double BombardmentFirepower
        {
            get { return GetAttributeWithCount(Attrib.UNIT_BOMBARDMENT_FIREPOWER); }
        }
        public double BaseCapitalFirepower
        {
            get { return GetAttributeWithCount(Attrib.UNIT_CAPITAL_FIREPOWER, 1); }
        }
        public double CapitalFirepower
        {
            get { return GetAttributeWithCount(Attrib.UNIT_CAPITAL_FIREPOWER); }
        }
        public double BaseBombDamage
        {
            get { return GetAttributeWithCount(Attrib.UNIT_BOMB, 1); }
        }
        public double BombDamage
        {
            get { return GetAttributeWithCount(Attrib.UNIT_BOMB); }
        }
        public double BaseHitPoints
        {
            get { return GetAttributeWithCount(Attrib.UNIT_HP, 1); }
        }
        public double HitPoints
        {
            get { return GetAttributeWithCount(Attrib.UNIT_HP, Context.Fleet.Count); }
        }
        public double BaseInvasionStrength
        {
            get { return GetAttributeWithCount(Attrib.UNIT_INVADE, 1); }
        }
        public double InvasionStrength
        {
            get { return GetAttributeWithCount(Attrib.UNIT_INVADE); }
        }
        public int Shields
        {
            // The int cast truncates toward zero, so 2.9 becomes 2. No count or supply scaling is
            // applied.
            get { return (int)GetAttribute(Attrib.UNIT_SHIELDS); }
        }
        public double BaseCargo
        {
            get { return GetAttributeWithCount(Attrib.UNIT_CARGO, 1); }
        }
        public double Cargo
        {
            get { return GetAttributeWithCount(Attrib.UNIT_CARGO, Context.Fleet.Count); }
        }
        public double MaxCount
        {
            get { return GetAttribute(Attrib.UNIT_FSIZE); }
        }
        public double MaxFuel
        {
            get { return GetAttribute(Attrib.UNIT_FUEL); }
        }
        public double ProbeLifeTime
        {
            get { return GetAttribute(Attrib.UNIT_PROBE_LIFETIME); }
        }
        public double BaseReconStrength
        {
            get { return (double)GetAttribute(Attrib.UNIT_RECSTR); }
        }
        public double ReconStrengthIncrement
        {
            get { return (double)GetAttributeWithCount(Attrib.UNIT_RECSTR_INCREMENT); }
        }
        public double ReconStrength
        {
            // The base recon value is used once and unscaled, while only the increment grows with
            // unit count and supply. Example: base 5, increment 2 per unit, 4 units in supply
            // gives 13.
            get { return (double)(BaseReconStrength + ReconStrengthIncrement); }
        }
        public double BaseScanStrength
        {
            get { return (double)GetAttribute(Attrib.UNIT_SCANSTR); }
        }
        public double ScanStrengthIncrement
        {
            get { return (double)GetAttributeWithCount(Attrib.UNIT_SCANSTR_INCREMENT); }
        }
        public double ScanStrength
        {
            get { return (double)(BaseScanStrength + ScanStrengthIncrement); }
        }
        public double SignalInterference
        {
            get { return GetAttribute(Attrib.UNIT_SIGINT); }
        }
        public double Speed
        {
            get { return GetAttribute(Attrib.UNIT_SPD); }
        }
        public double UnmodifiedSpeed
        {
            get
            {
                return GetAttribute(Attrib.UNIT_SPD);
            }
        }

        public double BaseXPValue
        {
            get { return GetAttributeWithCount(Attrib.UNIT_XPVAL, 1); }
        }

        public double TotalXpValue
        {
            get { return GetAttributeWithCount(Attrib.UNIT_XPVAL); }
        }

        public double XpGainModifier
        {
            get { return GetAttribute(Attrib.UNIT_XP_GAIN); }
        }

        public int RoutDuration
        {
            get { return (int)GetAttribute(Attrib.UNIT_SUPPRESSED_DURATION); }
        }
        public int EnemyRoutModifier
        {
            get { return (int)GetAttribute(Attrib.UNIT_ENEMY_SUPPRESSED_DURATION); }
        }

        public bool HasSuppressionImmunity
        {
            // Any positive value grants immunity; zero or a negative value does not.
            get { return GetAttribute(Attrib.UNIT_SUPPRESSION_IMMUNITY) > 0; }
        }

        public int CardSpace
        {
            get { return (int)GetAttribute(Attrib.UNIT_CARD_SPACE); }
        }

        public double MissionEventStrengthModifier
        {
            get { return GetAttribute(Attrib.GE_MISSION_RECOMMENDED_TOTAL_MODIFIER); }
        }

        public double FleetEventStrengthModifier
        {
            get { return GetAttribute(Attrib.GE_FLEETEVENT_RECOMMENDED_TOTAL_MODIFIER); }
        }

        public int EscortModifier
        {
            get { return (int)GetAttribute(Attrib.GE_REQUIRED_ESCORT_MODIFIER); }
        }

        public int EscortNumber
        {
            get { return (int)(GetAttribute(Attrib.UNIT_ESCORT_COUNT)); }
        }

        public double PlasmaHarvesting
        {
            get { return GetAttributeWithCount(Attrib.UNIT_PLASMA_HARVESTING, Context.Fleet.Count); }
        }

        /// <summary>
        /// Example: COST_UPKEEP of 2 for 10 units gives 20, and a penalty of 0.5 adds 10 for a
        /// result of 30. With includePenalty false the result stays 20.
        /// </summary>
        public double UpkeepForUnitCount(int count, bool includePenalty = true)
        {
            double cost = GetAttribute(Attrib.COST_UPKEEP) * count;
            if (includePenalty)
                cost += cost * UpkeepPenalty;
            return cost;
        }

        public double Upkeep
        {
            get { return UpkeepForUnitCount(Context.Fleet.Count); }
        }

        public double UpkeepWithoutPenalty
        {
            get { return UpkeepForUnitCount(Context.Fleet.Count, false); }
        }

        /// <summary>
        /// Evaluated at the fleet's current position, so Upkeep changes as the fleet moves.
        /// </summary>
        private double UpkeepPenalty
        {
            get 
            {
                return UpkeepPenaltyAt(Context.Fleet.Position);
            }
        }

        /// <summary>
        /// The penalty is a fraction added on top of upkeep. It has a distance part capped at 3 and
        /// an uncapped structure stacking part.
        /// </summary>
        public double UpkeepPenaltyAt(HexIndex pos)
        {
            double penalty = 0;
            Cell c = Cell.At(pos);
            // No distance penalty applies at the supplier's own hex or at HexIndex.Unknown.
            if (pos != Context.Supplier.Position && pos != HexIndex.Unknown)
            {
                double logisticEfficiency = Context.Supplier.LogisticEfficiency;
                // Example: 30 hexes away with a logistic efficiency of 10 gives dist 20 and a
                // penalty of 0.2. The cap of 3 is reached once the fleet is more than 300 hexes
                // beyond its efficiency range.
                double dist = pos.DistanceTo(Context.Supplier.Position) - logisticEfficiency;

                if (dist > 0)
                    penalty = dist / 100.0f; // Final penalty check - if the penalty is more than 3, set it to three
                if (penalty > 3)
                    penalty = 3;
            }
            // This check uses the fleet's own IsMoving state, not anything about pos. It adds the
            // stacking penalty only when the cell at pos holds a structure.
            if (!Context.Fleet.IsMoving && c.HasStructure)
            {
                penalty += c.Structure.StackingPenalty;
            }
            return penalty;
        }

        public double OutOfSupplyModifier
        {
            get
            {
                // Read on each access rather than cached, so a supply change shows at once in
                // every supply-dependent attribute.
                if (Context.Supplier.IsOutOfSupply)
                    return GameRules.OutOfSupplyPenaltyModifier;
                else
                    return 1;
            }
        }
        #endregion
    }
}
