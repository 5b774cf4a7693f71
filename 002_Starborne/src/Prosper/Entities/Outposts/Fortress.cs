/*
 * Fortress outpost whose combat and influence values all come from its level's stats. Each of them
 * drops to zero, or to radius zero, when it is not operational, and PropertiesToString turns them
 * into a status text.
 */
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson.Serialization.Attributes;
using Prosper.Attributes;
using Prosper.Attributes.Effects;
using Prosper.Board;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;

namespace Prosper.Entities.Outposts
{
    [BsonIgnoreExtraElements]
    public class Fortress : Outpost
    {
        [BsonIgnore]
        public override OutpostType OPType { get { return OutpostType.Fortress; } }

        public Fortress(Station station, HexIndex position, int level = 1) : base(station, position, level) { }

        /// <summary>
        /// Follows ClaimRadius: radius 1 around the position while operational, radius 0 otherwise;
        /// ToList fixes the cells at the time of reading.
        /// </summary>
        public IEnumerable<HexIndex> InfluenceArea { get { return Position.GetArea(ClaimRadius).ToList(); } }

        [BsonIgnore]
        public double InterceptChance { get { return IsOperational ? Stats.GetAttribute(Attrib.OP_FORT_INTCEPTCHANGE) : 0; } }
        /// <summary>
        /// Unlike the bonuses around it, this is not gated by IsOperational, so it keeps its stat
        /// value while ClaimRadius is 0.
        /// </summary>
        [BsonIgnore]
        public override double ClaimStrength { get { return Stats.GetAttribute(Attrib.OP_FORT_INFLUENCE_ADJACENT_ADD); } }
        [BsonIgnore]
        public double DefenseBonus { get { return IsOperational ? Stats[Attrib.OP_FORT_DEFBOOST] : 0f; } }
        [BsonIgnore]
        public double DefenderHitPointBonus { get { return IsOperational ? Stats[Attrib.OP_FORT_COMBAT_HPBONUS] : 0f; } }
        [BsonIgnore]
        public override int ClaimRadius { get { return IsOperational ? 1 : 0; } }

        public override string PropertiesToString()
        {
            if (!IsOperational)
                return "Needs repairs in order to intercept and assist in combat.";

            // The "P2" format multiplies by 100, so an intercept chance of 0.125 prints as 12.50
            // with a percent sign placed by the current culture.
            return string.Concat(
                "Interception chance: ", InterceptChance.ToString("P2"), "\n",
                "Defense Bonus: ", DefenseBonus.ToString("P2"), "\n",
                "Defense Hit Point Bonus: ", DefenderHitPointBonus.ToString("P2"), "\n"
                );
        }
    }
}
