/*
 * Outpost that offers a trader once per mission interval, timed from LastMission. HasMission is
 * true when the post is operational and the interval has passed, and UseMission restarts the
 * interval. The interval comes from the post's stats, or is half a minute in UltraFastMode.
 * PropertiesToString shows either the offer or the time left.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;
using System.Linq;
using Starborne.Commons;
using System.Text;
using Starborne.GameRules.Structures;
using DravaRix;

namespace Prosper.Entities.Outposts
{
    [BsonIgnoreExtraElements]
    public class TradePost : Outpost
    {
        public TradePost()
        {
        }

        public TradePost(Stations.Station station, HexIndex position, int level = 1)
            : base(station, position, level, OutpostState.Operational)
        {

        }

        [BsonIgnore]
        public bool HasMission
        {
            get
            {
                // Until LastMission is set it holds the default DateTime, so NextMission lies in
                // the past and a trader is available.
                return IsOperational && NextMission <= StarTime.Now;
            }
        }

        [BsonElement("lastMission")]
        public DateTime LastMission { get; set; }

        [BsonIgnore]
        public double MissionInterval
        {
            get
            {
                // Half a minute, which overrides the stat value.
                if (GameRules.UltraFastMode)
                    return .5;
                return Stats.GetAttribute(Attrib.OP_TRDP_MISINTERVAL);
            }
        }

        [BsonIgnore]
        public DateTime NextMission
        {
            get
            {
                // Example: last mission at 12:00 with a 30-minute interval gives 12:30.
                return LastMission.Add(TimeSpan.FromMinutes(MissionInterval));
            }
        }

        [BsonIgnore]
        public override OutpostType OPType
        {
            get { return OutpostType.TradePost; }
        }

        public void UseMission()
        {
            // Stamping the current time makes HasMission false until a full interval has passed.
            LastMission = StarTime.Now;
        }

        public override string PropertiesToString()
        {
            StringBuilder prop = new StringBuilder();
            if (HasMission)
            {
                prop.AppendLine("Trader available!");
                prop.Append("RightClick on a TRADE POST from another empire to initiate trade.");
            }
            else
            {
                TimeSpan remaining = NextMission - StarTime.Now;
                prop.Append(remaining.ToStringAsTime()).Append(" until next available trader.");
            }
            return prop.ToString();
        }
    }
}
