using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson.Serialization.Attributes;
using Prosper.Entities.Outposts;

namespace Prosper.Commons.Entities.Messages
{
    /// <summary>
    /// The report of a sabotage on an outpost, for the saboteur and the defender: the outpost's
    /// state before and after, and the fleets on either side.
    /// </summary>
    public class SabotageReport : AbstractMessage
    {
        [BsonElement("_an")]
        public string AttackerName { get; set; }

        [BsonElement("_dn")]
        public string DefenderName { get; set; }

        [BsonElement("_rep")]
        public OutpostSabotageReport Report { get; set; }

        [BsonElement("_afr")]
        public List<SabotageFleetReport> AttackerFleetReports { get; set; } = new List<SabotageFleetReport>();

        [BsonElement("_dfr")]
        public List<SabotageFleetReport> DefenderFleetReports { get; set; } = new List<SabotageFleetReport>();

        public override MessageType Type => MessageType.Intel;

        /// <summary>
        /// The saboteurs are only seen when defending fleets were there to see them.
        /// </summary>
        public bool DisplayAttackersFleetReports()
        {
            return DefenderFleetReports.Any();
        }

        /// <summary>
        /// The defenders are only reported when a saboteur survived to report on them.
        /// </summary>
        public bool DisplayDefendersFleetReports()
        {
            return AttackerFleetReports.Any(fleet => fleet.Count > fleet.Losses);
        }

        public override string GetStringHeader()
        {
            return Report == null ? Title : $"Sabotage of {Report.Name}";
        }
    }

    /// <summary>
    /// The sabotaged outpost, before and after.
    /// </summary>
    public class OutpostSabotageReport
    {
        [BsonElement("_n")]
        public string Name { get; set; }

        [BsonElement("_type")]
        public OutpostType Type { get; set; }

        [BsonElement("_l")]
        public int Level { get; set; }

        [BsonElement("_pos")]
        public HexIndex Position { get; set; }

        [BsonElement("_hp")]
        public double Hitpoints { get; set; }

        [BsonElement("_sb")]
        public OutpostState StateBefore { get; set; }

        [BsonElement("_sa")]
        public OutpostState StateAfter { get; set; }
    }

    /// <summary>
    /// One fleet in a sabotage: its ships and losses, the sabotage firepower it had before and
    /// after, and the damage it dealt.
    /// </summary>
    public class SabotageFleetReport
    {
        [BsonElement("_n")]
        public string Name { get; set; }

        [BsonElement("_rank")]
        public FleetLevelTermType Rank { get; set; }

        [BsonElement("_type")]
        public UnitType Type { get; set; }

        [BsonElement("_c")]
        public int Count { get; set; }

        [BsonElement("_lost")]
        public int Losses { get; set; }

        [BsonElement("_sfb")]
        public double SabotageFirepowerBefore { get; set; }

        [BsonElement("_sfa")]
        public double SabotageFirepowerAfter { get; set; }

        [BsonElement("_dd")]
        public double DamageDealt { get; set; }
    }
}
