using Prosper.Entities.Stations;

namespace Prosper.Attributes.RestrictionsConditions
{
    /// <summary>
    /// Takes resources from a card breakdown into a station's stock.
    /// </summary>
    public class ResourceReceiver : IProfitReceiver
    {
        private Station _station;

        public ResourceReceiver(Station station)
        {
            _station = station;
        }

        public void Apply(DynamicResource resources)
        {
            _station.Deposit(resources);
        }
    }
}
