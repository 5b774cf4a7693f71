/*
 * Computes empire-wide attribute values for AStatCollection from the effects that every station of
 * the empire exposes at empire range. The same EmpireContext built around the empire serves as the
 * effect context and as the base values.
 */
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Prosper.Attributes;
using Prosper.Attributes.Effects;
using Prosper.Attributes.Effects.Context;
using Prosper.Entities.Empires;

namespace Starborne.Commons.Attributes {

    public class EmpireStats : AStatCollection, IStats
    {
        public EmpireContext Context {get;private set;}
        
        
        public EmpireStats(Prosper.Entities.Empires.Empire empire) {
            Context = new EmpireContext(empire);
        }

        public override IEnumerable<Effect> GetEffects()
        {
            return Context.Empire.Stations.SelectMany(s => s.GetEffectsAtRange(EffectRange.Empire));
        }

        public override IContext GetContext()
        {
            return Context;
        }

        public override IStats GetBaseValues()
        {
            return Context;
        }


        /// <summary>
        /// Read-only indexer that hands the attribute to the inherited GetAttribute.
        /// </summary>
        public double this[Attrib attribute] {
            get { return GetAttribute(attribute); }
        }
    }
}
