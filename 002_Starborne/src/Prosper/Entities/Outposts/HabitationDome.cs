/*
 * Habitation dome that turns its level's labor stat into an extra labor modifier on the home
 * station, yielded after the definition's own effects. The labor value is 0 while the dome is not
 * operational.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;
using Prosper.Attributes;
using Prosper.Attributes.Effects;
using Prosper.Entities.Stations;

namespace Prosper.Entities.Outposts
{
    [BsonIgnoreExtraElements]
    public class HabitationDome : Outpost
    {
        public HabitationDome(Station station, HexIndex position, int level = 1) : base(station, position, level) { }

        [BsonIgnore]
        public double LaborForHomeStation { get { return IsOperational ? Stats[Attrib.OP_STATION_LABOR] : 0; } }

        [BsonIgnore]
        public override OutpostType OPType => OutpostType.HabitationDome;


        public override string PropertiesToString()
        {
            // The stat is already a percentage, so 12.5 prints as "+12.5%" and 0 prints as "+0%".
            return string.Format("Labor for home station +{0:0.##}%", LaborForHomeStation);
        }

        public override IEnumerable<Effect> Effects
        {
            get
            {
                foreach (var e in base.Effects)
                {
                    yield return e;
                }

                // Yielded even when the dome is not operational, then with a modifier of 0.
                yield return LaborEffect;
            }
        }

        private Effect LaborEffect
        {
            get
            {
                // Converts percent to fraction: a stat of 15 gives a Modifier of 0.15 on the
                // station's labor multiplier.
                var percentLabor = LaborForHomeStation;
                return new Effect
                {
                    TargetAttribute = Attrib.STAT_LABOR_MULTIPLIER,
                    Target = EffectTarget.Station,
                    Type = EffectType.Modifier,
                    Range = EffectRange.Local,
                    Modifier = percentLabor / 100.0
                };
            }
        }

    }
}
