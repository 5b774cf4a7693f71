/*
 * Interdiction sphere outpost exposing a speed penalty from its stats and a random time offset
 * whose range grows with its level. XOutpostType.IsDisabled lists this type.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;
using Prosper.Attributes;
using Prosper.Attributes.Effects;
using Prosper.Board;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;
using DravaRix;

namespace Prosper.Entities.Outposts
{
    [BsonIgnoreExtraElements]
    public class InterdictionSphere : Outpost
    {
        public InterdictionSphere(Station station, HexIndex position, int level = 1) : base(station, position, level) { }

        [BsonIgnore]
        public double InterdictionSpeedPenalty { get { return Stats[Attrib.OP_INTSPH_TIMEOFFSET]; } }
        
        [BsonIgnore]
        public override OutpostType OPType => OutpostType.InterdictionSphere;


        /// <summary>
        /// Random.Next excludes its upper bound, so at Level 3 the offset is a whole number of
        /// seconds from -3 to 2, and at Level 0 it is always 0.
        /// </summary>
        public TimeSpan GetModifiedDuration(TimeSpan duration)
        {
            var rand = new Random();
            var levelValue = Level * 1f;
            var random = rand.Next((int) -levelValue, (int) levelValue);
            return duration + TimeSpan.FromSeconds(random);
        }

        public override string PropertiesToString()
        {
            // The penalty is stored as a fraction, so 0.15 is shown as "15%".
            return string.Format("Interdiction Speed Penalty: {0}%\nPossible Time Offset: +/-{1} seconds",(InterdictionSpeedPenalty*100).ToString("0.##"),Level);
        }
    }
}
