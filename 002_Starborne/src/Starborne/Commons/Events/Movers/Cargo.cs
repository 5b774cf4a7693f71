/*
 * Bundles what a mover carries: reward caches, a resource amount, a card load and the cargo space
 * it may fill. The private fields are what BSON stores, and the public properties are read-only
 * views that BSON ignores. Every constructor chains to the parameterless one, which sets empty
 * defaults that the others then fill.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Starborne.Commons.Entities.Caches;
using Starborne.Commons.Events.Movers;

namespace Starborne.Commons.Events.Movers
{
    [BsonIgnoreExtraElements]
    public class Cargo
    {
        [BsonElement]
        private List<ACache> _caches;
        [BsonElement]
        private DynamicResource _resources;
        [BsonElement]
        private CardLoad _cards;
        [BsonElement]
        private double _cargoSpace;

        [BsonIgnore]
        public List<ACache> Caches
        {
            get { return _caches; }
        }
        [BsonIgnore]
        public DynamicResource Resources
        {
            get { return _resources; }
        }
        [BsonIgnore]
        public CardLoad Cards
        {
            get { return _cards; }
        }

        [BsonIgnore]
        public double CargoSpace
        {
            get { return _cargoSpace; }
        }

        [BsonIgnore]
        public bool IsInsufficient { get { return _cargoSpace < Resources.Total; } }
        [BsonIgnore]
        public bool HasResources { get { return _resources.Total > 0; } }
        [BsonIgnore]
        public bool HasCaches { get { return _caches.Count > 0; } }

        public Cargo()
        {
            _resources = DynamicResource.None;
            _caches = new List<ACache>();
            _cards = new CardLoad();
        }

        public Cargo(double cargoSpace) : this()
        {
            _cargoSpace = cargoSpace;
        }

        /// <summary>
        /// Adds each given resource to the empty starting amount with the + operator; an empty
        /// params array leaves None.
        /// </summary>
        public Cargo(double cargoSpace, params DynamicResource[] resources) : this(cargoSpace)
        {
            foreach (var r in resources)
            {
                _resources += r;
            }
        }

        public Cargo(double cargoSpace, params RandomCache[] caches) : this(cargoSpace)
        {
            _caches.AddRange(caches);
        }

        public void AddResources(DynamicResource resources)
        {
            _resources += resources;
        }

        public void AddCache(ACache randomCache)
        {
            _caches.Add(randomCache);
        }

        public void AddCaches(IEnumerable<ACache> caches)
        {
            _caches.AddRange(caches);
        }

        /// <summary>
        /// Empties the caches and resources but keeps the card load and the cargo space.
        /// </summary>
        public void ClearAll()
        {
            _caches.Clear();
            _resources = DynamicResource.None;
        }
    }
}
