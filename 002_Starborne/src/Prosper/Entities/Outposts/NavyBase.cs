/*
 * Navy base outpost reporting two interceptor damage values, a general one and one for the
 * bombardment phase. Both are read from its level's stats and both are 0 when it is not
 * operational.
 */
using MongoDB.Bson.Serialization.Attributes;
using Prosper.Attributes;
using Prosper.Board;
using Prosper.Commons;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;


namespace Prosper.Entities.Outposts
{
    [BsonIgnoreExtraElements]
    public class NavyBase : Outpost
    {
        public NavyBase(Station station, HexIndex position, int level = 1) : base(station, position, level) { }

        [BsonIgnore]
        public double InterceptorDamage { get { return IsOperational ? GetAttribute(Attrib.OP_NAVY_DEF) : 0; } }
        [BsonIgnore]
        public double InterceptorDamageBombardmentPhase { get { return IsOperational ? GetAttribute(Attrib.OP_NAVY_DEFMOD) : 0; } }
        public override OutpostType OPType => OutpostType.NavyBase;

        public override string PropertiesToString()
        {
            return string.Format("Defensive Strength: {0}\nDefensive Strength (Bombardment Phase): {1}", InterceptorDamage.ToString("0.##"), InterceptorDamageBombardmentPhase.ToString("0.##"));
        }
    }
}
