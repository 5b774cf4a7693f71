using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson.Serialization.Options;

namespace Prosper.Commons.Entities.Messages
{
    /// <summary>
    /// What spies learned of a station or outpost. ReportType says how far they got: the
    /// resources, buildings, outposts, fleets and hangar are filled in only as far as it allows.
    /// </summary>
    [BsonKnownTypes(typeof(ReconReportMessage))]
    public class SpyReport : AbstractMessage
    {
        [BsonElement("_tn")]
        public string TargetName { get; set; }

        [BsonElement("_tt")]
        public SimpleStructureType TargetType { get; set; }

        [BsonElement("_rt")]
        public ReconReportType ReportType { get; set; }

        /// <summary>
        /// The spies' scan strength, against the target's signal interference.
        /// </summary>
        [BsonElement("_str")]
        public double Strength { get; set; }

        [BsonElement("_tsi")]
        public double TargetSignalInterference { get; set; }

        [BsonElement("_tnot")]
        public bool TargetWasNotified { get; set; }

        [BsonElement("_res")]
        public DynamicResource Resources { get; set; }

        [BsonElement("_br")]
        public List<BuildingReconReport> BuildingReports { get; set; } = new List<BuildingReconReport>();

        [BsonElement("_or")]
        public List<OutpostReconReport> OutpostReports { get; set; } = new List<OutpostReconReport>();

        [BsonElement("_fr")]
        public List<FleetReconReport> FleetReports { get; set; } = new List<FleetReconReport>();

        /// <summary>
        /// Ships in the target's hangar by type.
        /// </summary>
        [BsonElement("_gar"), BsonDictionaryOptions(DictionaryRepresentation.ArrayOfArrays)]
        public Dictionary<UnitType, int> Garrison { get; set; } = new Dictionary<UnitType, int>();

        public override MessageType Type => MessageType.Intel;
    }
}
