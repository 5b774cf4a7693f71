/*
 * Plain record of a freight: the player, the departure and destination station ids, and the
 * resources carried.
 */
using Prosper.Commons.ClientObjects.Cards;

namespace Prosper.Commons.ClientObjects.Freight
{
    public class FreightInfo
    {
        public short PlayerId { get; set; }
        public int StationIdDeparted { get; set; }
        public int StationIdDestination { get; set; }
        public DynamicResource Resources { get; set; }
    }
}
