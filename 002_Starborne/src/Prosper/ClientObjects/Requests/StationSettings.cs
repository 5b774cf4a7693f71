/*
 * Station settings carried in a request: a conversion rate and a docking restriction, stored under
 * short element names.
 */
using MongoDB.Bson.Serialization.Attributes;
using Starborne.Players;

namespace Prosper.ClientObjects.Requests
{
    public class StationSettings : AObject
    {
        [BsonElement("_lr")]
        public int ConversionRate { get; set; }

        [BsonElement("_dr")]
        public RestrictionType DockingRestriction { get; set; }


        /// <summary>
        /// A rate of 10 renders as "StationSettings[10, " followed by the restriction's enum name
        /// and "]".
        /// </summary>
        public override string ToString()
        {
            return string.Format("StationSettings[{0}, {1}]", ConversionRate, DockingRestriction);
        }
    }
}
