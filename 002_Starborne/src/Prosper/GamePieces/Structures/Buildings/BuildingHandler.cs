/*
 * Tracks one station's building levels and its queue of pending construction, both stored on the
 * Station and reached through Buildings and ConstructionRequests. Levels map a building type id to
 * a level; most methods treat a missing key as an unknown type and return 0, false, null or an
 * empty value, while level 0 means known but unbuilt. Each queued Build moves a level up by one
 * and each Downgrade down by one, and GetLevelAfterConstruction folds them onto the current level.
 * Legality checks, slot reservation, costs and times all work from that projected level, with
 * definitions read from BuildingRules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prosper.Attributes.Cards;
using Prosper.Attributes.Effects;
using Prosper.ClientObjects.Requests;
using Prosper.Entities.Stations;

using Starborne.Commons;
using Starborne.Commons.Events;
using Starborne.GameRules.Structures;
using Starborne.Shared.Commons.Entities.Events;


namespace Prosper.GamePieces.Structures.Buildings
{
    public class BuildingHandler : IBuildingHandler
    {
        /// <summary>
        /// Owning station; every level and queue entry handled here lives on it.
        /// </summary>
        public Station Station { get; }
        public BuildingEvent Event { get; set; }

        public BuildingHandler(Station station)
        {
            Station = station;
        }

        /// <summary>
        /// This is the station's own dictionary, so SetLevel writes straight into station state.
        /// </summary>
        public IDictionary<int, int> Buildings
        {
            get { return Station.Buildings; }
        }

        List<ConstructionRequest> ConstructionRequests
        {
            get { return Station.ConstructionRequests; }
        }

        /// <summary>
        /// An unknown type id gives 0, the same answer as an unbuilt building.
        /// </summary>
        public int GetLevel(int typeId)
        {
            if (Buildings.ContainsKey(typeId) == false)
                return 0;

            return Buildings[typeId];
        }

        /// <summary>
        /// Only types above level 0 are returned, each as a new Building made on every call.
        /// </summary>
        public IEnumerable<Building> GetBuildings()
        {
            return Buildings.Where(x => x.Value > 0).Select(x => new Building(Station, x.Key, x.Value));
        }

        public int GetReservedSlotTotal()
        {
            // Reserved slots are the reservations of all built buildings plus those of types
            // queued while still at level 0.
            var reserved = GetBuildings().Sum(b => b.SlotReservation);

            // Add in all constructions that aren't deployed yet.
            var constructionReserved = ConstructionQueue
                .Where(c => GetBuilding(c.BuildingTypeId).Level == 0)
                .Select(c => c.BuildingTypeId).Distinct().Select(id => BuildingRules.GetDefinition(id))
                .ToArray();

            // Distinct counts each unbuilt type once, so two queued Builds of the same new type
            // reserve its slots a single time.
            for (var i = 0; i < constructionReserved.Length; i++)
            {
                reserved += constructionReserved[i].SlotReservation;
            }

            return reserved;
        }

        public Building GetBuilding(BuildingType buildingType)
        {
            return GetBuilding((int)buildingType);
        }

        public Building GetBuilding(int typeId)
        {
            // Unlike GetLevel, an unknown id is logged and gives null; a known type at level 0
            // still yields a Building at level 0.
            if (Buildings.ContainsKey(typeId) == false)
            {
                DebugLogger.Log(string.Format("Can't acquire Building; building type ID {0} is invalid",typeId));
                return null;
            }

            return new Building(Station, typeId, GetLevel(typeId));
        }

        /// <summary>
        /// Returns the value of the station or building.
        /// </summary>
        /// <returns>The value.</returns>
        public virtual double GetValue()
        {
            // Sums the STAT_PROD_SPG attribute over built buildings only.
            return GetBuildings().Sum(b => b.GetAttribute(Attrib.STAT_PROD_SPG));
        }

       

        public int GetLevelAfterConstruction(int typeId)
        {
            // Example: level 2 with two Builds and one Downgrade queued gives 2 + 1 + 1 - 1 = 3;
            // any other construction type adds 0.
            return GetLevel(typeId) + ConstructionRequests
                .Where(x => x.BuildingTypeId == typeId)
                .Sum(x => x.ConstructionType == ConstructionType.Build 
                    ? 1 
                    : x.ConstructionType == ConstructionType.Downgrade 
                        ? -1 
                        : 0);
        }

        // Could check if a Station meets requirements for building by given typeId
        public bool CanBuild(int typeId)
        {
            if (!Buildings.ContainsKey(typeId))
                return false;

            // Every parent requirement, every required card, enough free slots and a tier within
            // the station's tier must all hold.
            BuildingDefinition def = BuildingRules.GetDefinition(typeId);
            if (def.Required.Any(req => !MeetsRequirements(req))) return false;

            if (def.RequiredCards.Any(cardId => !Station.Cards.AllCards.Select(c => c.ID).Contains(cardId)))
                return false;

            // The slot check runs for upgrades too, so a full station fails here even when no new
            // slots would be taken.
            if (Station.BuildingSlots - GetReservedSlotTotal() < def.SlotReservation)
                return false;

            return def.Tier <= Station.BuildingTier;
        }

        /// <summary>
        /// Checks if a building is operational
        /// </summary>
        /// <returns><c>true</c>, if operational, <c>false</c> otherwise.</returns>
        /// <param name="typeId">Type.</param>
        public bool IsOperational(int typeId)
        {
            BuildingDefinition type = BuildingRules.GetDefinition(typeId);

            // Operational means at least level 1, the whole chain of parent requirements met and
            // every required card held.
            return IsAtLevel(typeId, 1)
                && ParentMeetRequirements(type)
                && type.RequiredCards.All(c => Station.Cards.AllCards.Any(ac => ac.ID == c));
        }

        /// <summary>
        /// Walks Required depth first: each parent must be at its required level and its own
        /// parents must pass too.
        /// </summary>
        bool ParentMeetRequirements(BuildingDefinition type)
        {
            foreach (var parent in type.Required)
            {
                var parentType = BuildingRules.GetDefinition(parent.Id);
                if (!MeetsRequirements(parent) || !ParentMeetRequirements(parentType))
                    return false;
            }
            return true;
        }

        public void AddConstruction(ConstructionRequest request)
        {
            // Appends to the end; order matters, since CurrentConstruction is the head and
            // BuildingFromConstructing counts earlier entries.
            ConstructionRequests.Add(request);
        }

        public ConstructionRequest GetConstruction(int queueSlot)
        {
            // An out-of-range slot gives null instead of throwing.
            if (queueSlot < 0 || queueSlot >= ConstructionRequests.Count)
                return null;

            return ConstructionRequests[queueSlot];
        }

        public ConstructionRequest RemoveConstruction(int slotIndex)
        {
            // A bad slot index passes null on, and null comes back.
            return RemoveConstruction(GetConstruction(slotIndex));
        }

        public ConstructionRequest RemoveConstruction(ConstructionRequest request)
        {
            // The request is returned whether or not it was found in the queue.
            ConstructionRequests.Remove(request);
            return request;
        }

        public bool IsConstructing(int typeId)
        {
            // A queued Build and Downgrade of the same type cancel out, so this reports false.
            return GetLevel(typeId) != GetLevelAfterConstruction(typeId);
        }

        bool IsOrWillBeMaxLevel(int typeId)
        {
            // Unknown types count as already maxed, so construction on them is refused.
            if (!Buildings.ContainsKey(typeId))
                return true;

            return GetLevelAfterConstruction(typeId) >= MaxLevel(typeId);
        }

        int MaxLevel(int typeId)
        {
            // If this station doesn't have the building, it's definitely capped. Return 0.
            if (!Buildings.ContainsKey(typeId))
                return 0;

            var def = BuildingRules.GetDefinition(typeId);
            
            // Capital stations use a separate cap from the definition.
            return Station.IsCapital ? def.CapitalCap : def.NormalCap;
        }

        public void SetLevel(int typeId, int level)
        {
            // Rejected values are logged and leave the level unchanged; level 0 is allowed.
            if (level < 0)
            {
                DebugLogger.LogWarning("Can't set building level; the provided level MUST be a positive integer.");
                return;
            }

            if (!Buildings.ContainsKey(typeId))
            {
                DebugLogger.Log(string.Format("Can't set building level; building of type {0} was not found in building dictionary", typeId));
                return;
            }

            var maxLevel = MaxLevel(typeId);
            if (level > maxLevel)
            {
                DebugLogger.Log(string.Format("Can't set building level; building of type {0} for {1} at {2} exceeds the maximum level of {3}",
                    typeId, Station.Name, Station.Position, maxLevel));
                return;
            }

            Buildings[typeId] = level;
        }

        public void SetLevel(IDictionary<int, int> buildingLevelById)
        {
            // Each entry is applied on its own, so invalid ones are logged and skipped while the
            // rest still take effect.
            foreach (var keyValuePair in buildingLevelById)
            {
                var buildingTypeId = keyValuePair.Key;
                var level = keyValuePair.Value;
                SetLevel(buildingTypeId, level);
            }
        }

        public bool IsConstructionQueueFull()
        {
            // The queue is full once its length reaches the station's STAT_CONSTRQ stat.
            return ConstructionQueue.Count() >= Station.Stats[Attrib.STAT_CONSTRQ];
        }
        
        public bool AffordsAdmins(int typeId)
        {
            BuildingDefinition def = BuildingRules.GetDefinition(typeId);

            // If we don't have enough construction slots, return false.
            if (Station.BuildingSlots - GetReservedSlotTotal() < def.SlotReservation)
                return false;

            return true;
        }

        public ConstructionRequest GetConstructionRequest(int typeId)
        {
            // The first queued request for this type, in queue order, or null.
            return ConstructionQueue.FirstOrDefault(x => x.BuildingTypeId == typeId);
        }

        public ConstructionValidity IsConstructionLegal(int typeId, ConstructionType constructionType)
        {
            // Checks run in order and the first failure is returned, so callers see a single
            // reason.
            if (!Buildings.ContainsKey(typeId))
                return ConstructionValidity.InvalidTypeId;
            if (IsConstructionQueueFull())
                return ConstructionValidity.ConstructionQueueIsFull;

            var buildingDefinition = BuildingRules.GetDefinition(typeId);
            if (constructionType == ConstructionType.Build)
            {
                foreach (var cardId in buildingDefinition.RequiredCards)
                {
                    if (!Station.Cards.AllCards.Select(c => c.ID).Contains(cardId))
                        return ConstructionValidity.CardRequirementsNotMet;
                }

                // Unique buildings may exist on only one station of the empire, counting built
                // levels and levels projected from queues.
                if (buildingDefinition.Unique)
                {
                    foreach (var station in StationManager.GetStationsFor(Station.EmpireId))
                    {
                        if (station == Station)
                            continue;

                        var level = station.BuildingHandler.GetLevel(typeId);
                        if (level > 0)
                            return ConstructionValidity.BuildingAlreadyExistsOnAnotherStation;

                        var levelAfterConstruction = station.BuildingHandler.GetLevelAfterConstruction(typeId);
                        if (levelAfterConstruction > 0)
                            return ConstructionValidity.BuildingIsAlreadyBeingConstructedOnAnotherStation;
                    }
                }

                var levelAfterStart = GetLevelAfterConstruction(typeId);
                // Example: level 3 with one Downgrade queued projects 2, so a new Build is refused
                // while that Downgrade is pending.
                if (Buildings[typeId] > levelAfterStart)
                    return ConstructionValidity.BuildingIsBeingDowngraded;
                
                // Slots are needed only for the first level, which matches GetReservedSlotTotal
                // counting level-0 types from the queue.
                if (levelAfterStart == 0)
                {
                    if (Station.BuildingSlots - GetReservedSlotTotal() < buildingDefinition.SlotReservation)
                        return ConstructionValidity.NotEnoughAdministrators;
                }
                if (IsOrWillBeMaxLevel(typeId))
                    return ConstructionValidity.BuildingIsOrWillBeMaxLevel;
            }
            else
            {
                // The following two checks should have already been checked (no more buildings to downgrade / building not installed).
                if (Buildings[typeId] <= 0)
                    return ConstructionValidity.BuildingCannotBeDowngradedFurther;

                var levelAfterStart = GetLevelAfterConstruction(typeId);
                if (levelAfterStart <= 0)
                    return ConstructionValidity.BuildingCannotBeDowngradedFurther;

                if (Buildings[typeId] < levelAfterStart)
                    return ConstructionValidity.BuildingIsBeingUpgraded;

                // A Command building can't be brought below level 1; for example, level 2 with one
                // Downgrade queued is refused.
                if (buildingDefinition.Role == BuildingRole.Command && levelAfterStart <= 1)
                    return ConstructionValidity.BuildingCannotBeDowngradedFurther;
            }

            return ConstructionValidity.Valid;
        }

        public bool IsAtLevel(int typeId, int level)
        {
            if (!Buildings.ContainsKey(typeId))
                return false;

            if (Buildings[typeId] < level)
                return false;

            return true;
        }

        public bool MeetsRequirements(BuildingRequirement req)
        {
            // A requirement is met when the required type is at least the required level; unknown
            // types fail.
            return IsAtLevel(req.Id, req.Level);
        }

        public DynamicResource GetConstructionCost(int typeId, ConstructionType construction)
        {
            if (!Buildings.ContainsKey(typeId))
                return DynamicResource.None;

            // For upgrading, don't double count the current level cost.
            var level = GetLevelAfterConstruction(typeId);
            if (construction == ConstructionType.Build)
                level += 1;

            var building = new Building(Station, typeId, level);
            var cost = building.GetCost();

            // If the construction is a downgrade only take half as much resource.
            if (construction != ConstructionType.Build)
                cost *= 0.5;

            return cost;
        }

        public TimeSpan GetConstructionTime(int typeId, ConstructionType construction)
        {
            if (!Buildings.ContainsKey(typeId))
                return TimeSpan.Zero;

            // For upgrading, don't double count the current level cost.
            var level = GetLevelAfterConstruction(typeId);
            if (construction == ConstructionType.Build)
                level += 1;

            var building = new Building(Station, typeId, level);
            var time = building.GetConstructionTime();

            return time;
        }

        Building BuildingFromConstructing(ConstructionRequest construction)
        {
            // The result is the level this request reaches: current level, plus the net change of
            // same-type requests queued before it, plus its own step. Example: level 1 and queue
            // [Build A, Build B, Build A] give 3 for the second A. The type must be present in
            // Buildings, because the indexer throws otherwise.
            var indexOfRequest = ConstructionRequests.IndexOf(construction);

            // If the request isn't a part of this.ConstructionRequests, the request is likely from a plan and we should just get the whole queue.
            var queueUpToRequest = (ConstructionRequests.Contains(construction) ? ConstructionQueue.TakeWhile((x, index) => index < indexOfRequest) : ConstructionQueue).Where(x => x.BuildingType == construction.BuildingType).ToList();
            var newLevel = Buildings[construction.BuildingTypeId] + queueUpToRequest.Sum(x => x.ConstructionType == ConstructionType.Build ? 1 : -1) + (construction.ConstructionType == ConstructionType.Build ? 1 : -1);

            var building = new Building(Station, construction.BuildingType, newLevel);
            return building;
        }

        public TimeSpan GetConstructionTimeOf(ConstructionRequest construction)
        {
            return BuildingFromConstructing(construction).GetConstructionTime();
        }

        public DynamicResource GetConstructionCostOf(ConstructionRequest construction)
        {
            return BuildingFromConstructing(construction).GetCost();
        }

        public virtual IEnumerable<Effect> GetEffects()
        {
            // IsOperational already checks cards, so the later card filter leaves the same set;
            // effects come from each definition at its current level.
            var buildings = Buildings.Where(levelById => IsOperational(levelById.Key))
                .ToDictionary(x => x.Key, x => BuildingRules.GetDefinition(x.Key))
                .Where(buildingDefinition => buildingDefinition.Value.RequiredCards.All(cardId => Station.Cards.AllCards.Any(card => card.ID == cardId)));

            return buildings.SelectMany(buildingDefinition => buildingDefinition.Value.GetEffects(GetLevel(buildingDefinition.Key)));
        }

        // Non-assigning (read-only) versions of the ConstructionRequests property.
        [MongoDB.Bson.Serialization.Attributes.BsonIgnore]
        public List<ConstructionRequest> ConstructionQueue
        {
            // Returns a new list, so callers can enumerate or filter it while the station's list
            // changes.
            get { return ConstructionRequests.ToList(); }
        }

        [MongoDB.Bson.Serialization.Attributes.BsonIgnore]
        public ConstructionRequest CurrentConstruction
        {
            // The head of the queue, or null when the queue is empty.
            get { return ConstructionRequests.FirstOrDefault(); }
        }

       
    }
}
