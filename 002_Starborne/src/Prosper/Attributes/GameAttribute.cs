/*
 * Computes an attribute's value at a level. The ScalingAttribute gives the raw value,
 * EffectModifierHelper builds a modifier from the effects for this Id in the given context and
 * applies it, and the result then goes through OrAtLeast with the definition's MinValue and
 * OrAtMost with its MaxValue.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Prosper.Attributes.Effects;
using Prosper.Attributes.Effects.Context;
using DravaRix;

namespace Prosper.Attributes
{
    public class GameAttribute
    {
        public Attrib Id { get; set; }
        public AttributeDefinition Definition { get; set; }
        public ScalingAttribute Base { get; set; }
        public IEnumerable<Effect> Effects { get; set; }
        public IContext Context { get; set; }

        public double GetValueAt(int level)
        {
            return EffectModifierHelper.GetModifier(Effects, Id, Context).GetModified(Base.GetValueAt(level)).OrAtLeast(Definition.MinValue).OrAtMost(Definition.MaxValue);
        }
    }
}
