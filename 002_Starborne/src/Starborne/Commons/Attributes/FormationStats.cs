/*
 * Combines attribute values across the fleets of a formation: it sums each fleet's count-weighted
 * value or takes the largest or smallest, then scales speed attributes by the game-wide unit speed
 * modifier. The fleet stats list is captured once at construction, so fleets added to the
 * formation later are not included. Overloads that take a movement context write it into each
 * fleet's context before reading, and it stays there after the call. SetMovementContext does the
 * same and also keeps the context in Context.
 */
using System.Collections.Generic;
using System.Linq;
using Prosper;
using Prosper.Attributes;
using Prosper.Attributes.Effects.Context;

namespace Starborne.Commons.Attributes {
    public class FormationStats {

        private readonly List<FleetStats> _allStats;
        private IMovementTypeContext _context;

        public List<FleetStats> AllStats {
            get { return _allStats; }
        }

        public IMovementTypeContext Context
        {
            get { return _context; }
        }

        public FormationStats(Formation formation) {
            _allStats = formation.Select(fleet => fleet.Stats).ToList();
        }

        public void SetMovementContext(IMovementTypeContext context) {
            _context = context;
            foreach (FleetStats stats in _allStats) {
                stats.Context.MovementContext = context;
            }
        }

        public double GetAttribute(Attrib attribute, bool overrideSupplyMod = false)
        {
            double value = 0d;
            if (_allStats.Count > 0) {

                // The speed modifier is applied once to the sum here but per fleet in the context
                // overload, with the same result: fleets at 10 and 20 with modifier 2 give 60
                // either way.
                value = _allStats.Sum(stats => stats.GetAttributeWithCount(attribute, overrideSupplyMod: overrideSupplyMod));

                value = GetModifiedValueIfApplicable(attribute, value);

                return value;
            }

            return 0d;
        }

        public double GetAttribute(IMovementTypeContext context, Attrib attribute, bool overrideSupplyMod = false)
        {
            double value = 0d;
            foreach (FleetStats stats in _allStats) {
                stats.Context.MovementContext = context;
                value += GetModifiedValueIfApplicable(attribute, stats.GetAttributeWithCount(attribute, overrideSupplyMod: overrideSupplyMod));
            }
            return value;
        }

        /// <summary>
        /// Adds up each fleet's total modifier as it is, without weighting by unit count and
        /// without speed scaling.
        /// </summary>
        public double GetModifierWithoutCount(Attrib attribute, bool overrideSupplyMod = false) {
            double res = 0;
            foreach (FleetStats stat in _allStats) {
                double val = stat.GetTotalModifier(attribute);
                res += val;
            }
            return res;
        }

        /// <summary>
        /// With no fleets this returns 0, unlike the context overload, which returns the
        /// attribute's MinValue.
        /// </summary>
        public double GetAttributeWithMaxValue(Attrib attribute, bool overrideSupplyMod = false)
        {
            if (_allStats.Count > 0) {

                double value = _allStats.Max(stats => stats.GetAttributeWithCount(attribute, overrideSupplyMod: overrideSupplyMod));

                value = GetModifiedValueIfApplicable(attribute, value);

                return value;
            }

            return 0d;
        }

        public double GetAttributeWithMaxValue(IMovementTypeContext context, Attrib attribute, bool overrideSupplyMod = false)
        {
            // Starting from the definition's MinValue means an empty formation, or one where no
            // fleet exceeds it, yields MinValue. For example, with MinValue 0 and fleet values 5
            // and 3, the result is 5.
            double value = GameAttributes.GetDefinition(attribute).MinValue;
            foreach (FleetStats stats in _allStats) {
                stats.Context.MovementContext = context;

                double val = stats.GetAttributeWithCount(attribute, overrideSupplyMod: overrideSupplyMod);

                val = GetModifiedValueIfApplicable(attribute, val);

                if (val > value) {
                    value = val;
                }
            }
            return value;
        }

        /// <summary>
        /// With no fleets this returns 0, while the context overload below returns double.MaxValue.
        /// </summary>
        public double GetAttributeWithMinValue(Attrib attribute, bool overrideSupplyMod = false)
        {
            if (_allStats.Count > 0) {

                double value = _allStats.Min(stats => stats.GetAttributeWithCount(attribute, overrideSupplyMod: overrideSupplyMod));

                value = GetModifiedValueIfApplicable(attribute, value);

                return value;
            }

            return 0d;
        }

        public double GetAttributeWithMinValue(IMovementTypeContext context, Attrib attribute, bool overrideSupplyMod = false)
        {
            // Starting from double.MaxValue, an empty formation returns double.MaxValue rather
            // than 0.
            double value = double.MaxValue;
            foreach (FleetStats stats in _allStats) {
                stats.Context.MovementContext = context;

                double val = stats.GetAttributeWithCount(attribute, overrideSupplyMod: overrideSupplyMod);

                val = GetModifiedValueIfApplicable(attribute, val);

                if (val < value) {
                    value = val;
                }
            }
            return value;
        }

        /// <summary>
        /// Only UNIT_SPD and UNIT_SPD_RETURN are scaled. For example, 10 with a modifier of 1.5
        /// gives 15, and every other attribute passes through unchanged.
        /// </summary>
        public double GetModifiedValueIfApplicable(Attrib attribute, double attributeValue) {
            if (attribute == Attrib.UNIT_SPD || attribute == Attrib.UNIT_SPD_RETURN) {
                attributeValue *= Prosper.GameRules.UnitSpeedModifier;
            }
            return attributeValue;
        }
        
        /// <summary>
        /// Asks each fleet's stats to drop their effects through ClearEffects.
        /// </summary>
        public void ClearCache() {
            _allStats.ForEach(s => s.ClearEffects());
        }
    }
}
