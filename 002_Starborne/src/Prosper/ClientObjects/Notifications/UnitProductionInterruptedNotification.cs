/*
 * A notification telling a station's owner that unit production stopped. It totals the units and
 * resources lost across the interrupted requests.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Starborne.Commons.ClientObjects.Requests;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson.Serialization.Options;
using Prosper.Entities.Stations;


namespace Prosper.ClientObjects.Notifications
{
    public class UnitProductionInterruptedNotification : PositionBoundNotification
    {
        /// <summary>
        /// Stored as an array of key-value arrays, so the UnitType keys do not need to be strings.
        /// </summary>
        [BsonDictionaryOptions(DictionaryRepresentation.ArrayOfArrays)]
        public Dictionary<UnitType, int> TotalUnitsLost { get; set; }
        public DynamicResource TotalResourcesLost { get; set; }
        /// <summary>
        /// Units lost are summed per type from AmountRemaining. For example, two requests of one
        /// type with 3 and 2 left give 5. Resources lost are each request's UnitCost times its
        /// remaining amount, added together. Aggregate has no seed, so at least one request is
        /// required.
        /// </summary>
        public static UnitProductionInterruptedNotification Generate(Station station, string reason, params UnitProductionRequest[] productionRequests)
        {
            var title = "Production interrupted!";
            var msg = new StringBuilder();
            msg.AppendLine(reason);
            return new UnitProductionInterruptedNotification()
            {
                Title = title,
                Position = station.Position,
                Message = reason,
                TotalUnitsLost = productionRequests.GroupBy(p => p.UnitType).ToDictionary(g => g.Key, g => g.Sum(p => p.AmountRemaining)),
                TotalResourcesLost = productionRequests.Select(p => p.UnitCost * (double)p.AmountRemaining).Aggregate((a, b) => a + b)
            };
        }
    }
}
