/*
 * Marks a hinted area for a mission: a position plus a range, with the affected hexes and the
 * tooltip text both derived from that range.
 */
using System.Collections.Generic;
using System.Text;
using MongoDB.Bson.Serialization.Attributes;
using Starborne.Commons.Entities;
using Starborne.Commons.Entities.Detection;

namespace Prosper.Board {
    /// <summary>
    /// A hint provided by a mission (whether running or done), that leads to the next step.
    /// </summary>
    public class MissionHint : AEntity<string>, IDetectable, IHazPosition {

        [BsonIgnore]
        public const int MAX_RANGE = 3;

        [BsonElement("pos")]
        public HexIndex Position { get; private set; }

        [BsonElement("rng")]
        public int Range { get; private set; }

        /// <summary>
        /// Each hint gets a new GUID string as its Id, so two hints with the same position and
        /// range are still separate entities.
        /// </summary>
        public MissionHint(HexIndex position, int range) {
            Id = System.Guid.NewGuid().ToString();
            Position = position;
            Range = range;
        }

        /// <summary>
        /// Worked out on each read from Position and Range, so it is not stored.
        /// </summary>
        [BsonIgnore]
        public IEnumerable<HexIndex> HexesAffected { get { return Position.GetArea(Range); } }

        public void ToTooltip(StringBuilder sb) {
            // Range 1 gives the strongest wording and 3 the weakest; any other range appends
            // nothing.
            switch (Range) {
                case 1:
                    sb.AppendLine("Picking up strong readings")
                    .Append("from somewhere in the area...");
                    break;
                case 2:
                    sb.AppendLine("Picking up a faint signal")
                    .Append("from somewhere in the area...");
                    break;
                case 3:
                    sb.AppendLine("Reading a very faint signal...")
                    .Append("Could be a sensor malfunction...");
                    break;
            }
        }
    }

}
