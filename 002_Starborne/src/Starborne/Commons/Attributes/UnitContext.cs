/*
 * Exposes a unit's effect context: its unit type, that type as an effect target, and the effects
 * its station offers at local range, filtered to that target type.
 */
using System.Collections.Generic;
using Prosper;
using Prosper.Attributes.Effects;
using Prosper.Attributes.Effects.Context;

namespace Starborne.Commons.Attributes {

    public class UnitContext : IUnitTypeContext {

        public Unit Unit { get; private set; }

        public UnitContext(Unit unit) {
            Unit = unit;
        }


        public UnitType UnitType
        {
            get { return Unit.Type; }
        }

        public EffectTarget TargetType
        {
            get { return Unit.Type.AsTargetType(); }
        }

        public IEnumerable<Effect> GetEffects()
        {
            return Unit.Station.GetEffectsAtRange(EffectRange.Local, TargetType);
        }
    }
}
