using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson.Serialization.Attributes;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;
using Starborne;
using Starborne.Commons;
using Starborne.Commons.Attributes;
using Starborne.Commons.ClientObjects.Requests;
using Starborne.GameRules.Units;

namespace Prosper.Board {

    public class UnitProducer {

        /// <summary>
        /// This field and the Units property map the same dictionary under different element names.
        /// Units lazily recreates it if it is null.
        /// </summary>
        [BsonElement("uDc")]
        private Dictionary<UnitType, Unit> _units;

        [BsonElement("_sId")]
        public int StationId { get; private set; }
        
        [BsonElement("_ups")]
        private List<UnitProductionRequest> _productionRequests;

        /// <summary>
        /// Creates a new <see cref="UnitProducer"/> but with empty dictionaries.
        /// This implies a new game.
        /// </summary>
        public UnitProducer() {
            _units = new Dictionary<UnitType, Unit>();
            _productionRequests = new List<UnitProductionRequest>();
        }

        /// <summary>
        /// Creates a new <see cref="UnitProducer"/> with the specified home station (for a new game).
        /// </summary>
        /// <param name="station">The home station.</param>
        public UnitProducer(Station station)
            : this() {
            StationId = station.Id;
        }

        /// <summary>
        /// The station that produces these units
        /// </summary>
        [BsonIgnore]
        private Station Station {
            get { return StationManager.WithId(StationId); }
        }
        
        /// <summary>
        /// Exposes the production request at the head of the queue, if there is one. If no unit is
        /// being produced currently, this will return null (testing for the expression !(null)).
        /// </summary>
        [BsonIgnore]
        public UnitProductionRequest CurrentUnitProduction {
            // The head of the list is the request in production; FirstOrDefault gives null when
            // the queue is empty.
            get { return _productionRequests.FirstOrDefault(); }
        }
        /// <summary>
        /// Exposes the queue of units to the appropriate classes to allow the Station class to
        /// take care of the addUnits call to pump them out.
        /// </summary>
        [BsonIgnore]
        public List<UnitProductionRequest> ProductionQueue {
            // The queue is returned as a copy, so callers cannot change the internal queue through
            // it.
            get { return _productionRequests.ToList(); }
        }

        /// <summary>
        /// Withdraws the specified amount of units from the garrison. 
        /// DOES NOT CHECK UPKEEP, ONLY THAT THE GARRISON HAS THAT MANY UNITS.
        /// </summary>
        /// <param name="type">UnitType</param>
        /// <param name="amount">Must be between 0 and the current amount in the garrison</param>
        /// <exception cref="ArgumentException">Trying to withdraw units that are not in this colony.</exception>
        public void WithdrawUnits(UnitType type, int amount) {
            // The indexer throws KeyNotFoundException for a type never added, before this check
            // runs. A negative amount passes the check.
            if (amount > _units[type].Count) {
                throw new ArgumentException("Can't withdraw units from garrison; amount exceeds available units");
            }
            _units[type].Remove(amount);
        }

        /// <summary>
        /// Gets the units in this garrison
        /// </summary>
        [BsonIgnore]
        public IEnumerable<Unit> AllUnits {
            // The null guard covers the BSON constructor, which may set _units to null. Types with
            // a zero count are hidden.
            get { return this._units != null ? this._units.Values.Where(u => u.Count > 0) : DravaRix.EmptySequence.Of<Unit>(); }
        }

        /// <summary>
        /// Gets the amount of time it will take to produce a Ship (Assuming that is how
        /// you spell Ship based off the capitalization.)
        /// </summary>
        /// <param name="type">The unit type</param>
        /// <returns>GameTime required to produce the type of ship requested.</returns>
        public double GetProductionTime(UnitType type) {
            // The UnitRules.GetBaseStats result is discarded. The time comes from a one-unit Unit
            // at this station.
            UnitRules.GetBaseStats(type, 0);           var attribTemp = new UnitStats(new Unit(type, Station, 1));           return attribTemp.GetProductionTime();
        }

        /// <summary>
        /// Adds a new ship-building order to this colony.
        /// </summary>
        /// <param name="request">the new order to add.</param>
        public void AddUnitProduction(UnitProductionRequest request) {
            _productionRequests.Add(request);
        }

        /// <summary>
        /// If the queue has a request, returns the request at the specified index in the queue.
        /// If not, or the index is out of bounds, this will throw.
        /// </summary>
        /// <param name="queueSlot">0-based index of the request.</param>
        /// <returns>the production request at the specified index</returns>
        public UnitProductionRequest GetUnitProduction(int queueSlot) {
            // The test admits queueSlot == Count, and negative slots also pass it. Out-of-range
            // slots are rejected by the list indexer instead, with ArgumentOutOfRangeException.
            if (_productionRequests.Count < queueSlot) {
                throw new IndexOutOfRangeException();
            }
            return _productionRequests[queueSlot];
        }

        /// <summary>
        /// Removes a request from the queue, perhaps due to it being cancelled.
        /// </summary>
        /// <param name="slotIndex">the request to remove.</param>
        /// <returns>the removed request.</returns>
        public UnitProductionRequest RemoveUnitProduction(int slotIndex) {
            return RemoveUnitProduction(GetUnitProduction(slotIndex));
        }

        /// <summary>
        /// Removes a request from the queue, perhaps due to it being cancelled.
        /// </summary>
        /// <param name="request">the request to remove.</param>
        /// <returns>the removed request.</returns>
        public UnitProductionRequest RemoveUnitProduction(UnitProductionRequest request) {
            // List.Remove drops only the first equal request; if the request is missing, it is
            // still returned.
            _productionRequests.Remove(request);
            return request;
        }

        /// <summary>
        /// Determines the amount of game time it will take to produce a ship of the requested type.
        /// </summary>
        /// <param name="type">the UnitType being produced.</param>
        /// <returns>the amount of game time.</returns>
        public TimeSpan GetProductionSpeedAsGameTime(UnitType type) {
            // GetProductionTime is treated as minutes. For example, 90.0 gives a TimeSpan of 1.5
            // hours.
            return TimeSpan.FromMinutes((float)GetProductionTime(type));
        }

        /// <summary>
        /// Returns the number of requests in the Production Queue. 
        /// If there is one or more than zero items, the station is considered busy.
        /// </summary>
        /// <returns>size of the queue as an integer.</returns>
        public int QueueCount() {
            return ProductionQueue.Count;
        }

        /// <summary>
        /// Determines if this station has a free slot in its queue for production
        /// </summary>
        [BsonIgnore]
        public bool HasFreeSlot {
            get {
                // Free slots are counted against the station's STAT_PRODQ stat, so a station with
                // a queue stat of 2 and two requests has no free slot.
                return QueueCount() < Station.Stats[Attrib.STAT_PRODQ];
            }
        }

        /// <summary>
        /// Gets the total upkeep of all of the units in this producer
        /// </summary>
        [BsonIgnore]
        public double TotalDemand { get { return _units.Values.Sum(x => x.Upkeep); } }

        /// <summary>
        /// Mongo serializes this.
        /// </summary>
        [BsonElement("Units")]
        [BsonDictionaryOptions(MongoDB.Bson.Serialization.Options.DictionaryRepresentation.ArrayOfDocuments)]
        public Dictionary<UnitType, Unit> Units {
            get {
                if (_units == null) _units = new Dictionary<UnitType, Unit>();
                return _units;
            }
        }

        /// <summary>
        /// Mongo constructor also calls this.
        /// </summary>
        /// <param name="units"></param>
        [BsonConstructor]
        public UnitProducer(Dictionary<UnitType, Unit> units) {
            // The BSON constructor leaves _productionRequests unset, so it relies on the
            // deserializer filling that field.
            _units = units;
        }

        /// <summary>
        /// Gets Unit for given UnitType, adding an empty unit counter if the type does not have one yet.
        /// </summary>
        /// <param name="unitType"></param>
        public Unit GetUnit(UnitType unitType) {
            // Uses _units directly, so unlike AddUnits it throws if the dictionary is null.
            if (!_units.ContainsKey(unitType))
                _units.Add(unitType, new Unit(unitType, Station, 0));
            return _units[unitType];
        }

        /// <summary>
        /// Adds the given amount to the Unit of the given UnitType
        /// </summary>
        /// <param name="type"></param>
        /// <param name="count"></param>
        public void AddUnits(UnitType type, int count) {
            if (!Units.ContainsKey(type))
                Units.Add(type, new Unit(type, Station, 0));
            Units[type].Add(count);
        }

        /// <summary>
        /// Removes the given amount from the Unit of the given type
        /// </summary>
        /// <param name="type"></param>
        /// <param name="count"></param>
        public void RemoveUnits(UnitType type, int count) {
            // Throws KeyNotFoundException for a type that has never been added.
            Units[type].Remove(count);
        }

        /// <summary>
        /// Sets the amount of the Unit of the given UnitType, disregarding any that already exist.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="count"></param>
        public void SetUnitCount(UnitType type, int count) {
            if (!Units.ContainsKey(type))
                Units.Add(type, new Unit(type, Station, 0));
            Units[type].SetCount(count);
        }

    }

}
