/*
 * Computes one unit stack's attributes from its station's local effects, using the unit's own
 * Stats as base values. It derives cost and production time from those attributes, each scaled by
 * a game rule modifier.
 */
using System.Collections.Generic;
using Prosper;
using Prosper.Attributes;
using Prosper.Attributes.Effects;
using Prosper.Attributes.Effects.Context;
using Starborne.Commons.Attributes;

namespace Starborne.Commons.Attributes {
    public class UnitStats : AStatCollection {
    
        public UnitContext Context {get; private set;}

        public UnitStats(Unit unit) {

            Context = new UnitContext(unit);
            
        }

        public override IEnumerable<Effect> GetEffects()
        {
            return Context.GetEffects();
        }

        public override IContext GetContext()
        {
            return Context;
        }

        public override IStats GetBaseValues()
        {
            return Context.Unit.Stats;
        }

        /// <summary>
        /// Per-unit cost from GetCost multiplied by the unit's Count.
        /// </summary>
        public DynamicResource GetTotalCost() {
            return GetCost() * Context.Unit.Count;
        }

        /// <summary>
        /// The first component is fixed at 0 and the next three come from COST_MTL, COST_GAS and
        /// COST_CRS. The whole resource is then multiplied by the unit cost modifier.
        /// </summary>
        public DynamicResource GetCost() {
            return new DynamicResource(
                0,
                GetAttribute(Attrib.COST_MTL),
                GetAttribute(Attrib.COST_GAS),
                GetAttribute(Attrib.COST_CRS)
            ) * Prosper.GameRules.UnitCostModifier;
        }

        /// <summary>
        /// The COST_TIME attribute multiplied by the unit production speed modifier.
        /// </summary>
        public double GetProductionTime() {
            return GetAttribute(Attrib.COST_TIME) * Prosper.GameRules.UnitProductionSpeedModifier;
        }
    }
}
