/*
 * Missile battery outpost whose suppression damage comes from its level's stats. Its lethal damage
 * is that value multiplied by a lethal ratio stat.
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
    public class MissileBattery : Outpost
    {
        public MissileBattery(Station station, HexIndex position, int level = 1) : base(station, position, level) { }

        [BsonIgnore]
        public override OutpostType OPType => OutpostType.MissileBattery;


        [BsonIgnore]
        public double SuppressionDamage { get { return IsOperational ? Stats.GetAttribute(Attrib.OP_MBAT_SDEF) : 0; } }
        /// <summary>
        /// Follows SuppressionDamage, so it is 0 when the battery is not operational; with
        /// suppression 40 and ratio 0.25 it is 10.
        /// </summary>
        [BsonIgnore]
        public double LethalDamage { get { return SuppressionDamage * LethalRatio; } }
        [BsonIgnore]
        public double LethalRatio { get { return Stats.GetAttribute(Attrib.OP_MBAT_LETHAL_RATIO); } }


        public override string PropertiesToString()
        {
            // "0.##" prints at most two decimals and no trailing zeros, so 12.5 shows as "12.5"
            // and 10 as "10".
            return string.Format("Suppression Damage: {0}\nLethal Damage: {1}", SuppressionDamage.ToString("0.##"), LethalDamage.ToString("0.##"));
        }
    }
}
