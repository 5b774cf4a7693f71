using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;
using Prosper.Commons.Entities.Messages.Recon;

namespace Prosper.Commons.Entities.Messages
{
    /// <summary>
    /// A spy report gathered by recon fleets, which also tells what each recon fleet brought to
    /// it and lost.
    /// </summary>
    public class ReconReportMessage : SpyReport
    {
        [BsonElement("_rf")]
        public List<ReconFleetInfo> ReconFleets { get; set; } = new List<ReconFleetInfo>();
    }
}
