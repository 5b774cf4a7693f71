using MongoDB.Bson.Serialization.Attributes;
using Starborne.Commons;
using System;
using System.Runtime.CompilerServices;

namespace Prosper.GamePieces.Structures
{
    /// <summary>
    /// Stores and extrapolates the resource levels of its owner based on production
    /// </summary>
    [BsonIgnoreExtraElements]
    public class ResourceHandler
    {
        /// <summary>
        /// "r", Resources last updated (in DB and server memory), not necessarily the resources you see in game
        /// </summary>
        [BsonElement("r")]
        public DynamicResource ResourcesLastUpdated { get; set; }

        /// <summary>
        /// Serialized as "c"; this is the cap applied to each resource when extrapolating.
        /// </summary>
        [BsonElement("c")]
        // "c", The maximum amount of resources you can have
        public double Capacity { get; set; }

        [BsonElement("p")]
        // "p", How much resources it gains per hour
        public DynamicResource Production { get; set; }

        /// <summary>
        /// Extrapolation measures elapsed time from this point, so it must move forward whenever
        /// the stored resources are rewritten.
        /// </summary>
        [BsonElement("t")]
        // "t", The time that the Resource "r" was recorded (in DB and server memory), not necessarily the current game time
        public DateTime TimeLastUpdated { get; set; }

        #region Constructors

        public ResourceHandler()
        {
            Production = DynamicResource.None;
            ResourcesLastUpdated = DynamicResource.None;
            Capacity = 0;
            TimeLastUpdated = StarTime.Now;
        }

        public ResourceHandler(DynamicResource initialResources, DynamicResource initialProduction, double initialCapacity)
        {
            ResourcesLastUpdated = initialResources;
            Production = initialProduction;
            Capacity = initialCapacity;
            TimeLastUpdated = StarTime.Now;
        }

        #endregion

        #region Resource Calculations

        /// <summary>
        /// Returns the extrapolated resources (resources.r + production * time.delta/(1 hour))
        /// </summary>
        public DynamicResource GetExtrapolatedResources()
        {
            //If dynamic resources are manipulated to have a value above the structure's station capacity, it gets preserved.
            var currentResourceCount =
                (ResourcesLastUpdated + Production * (StarTime.Now - TimeLastUpdated).TotalHours).LessThanOrEqualTo(Capacity);
            // A stored value already above the cap is never lowered by extrapolation; for example
            // stored 150 with cap 100 stays 150.
            for (int i = 0; i < 4; i++)
            {
                if (ResourcesLastUpdated[i] > currentResourceCount[i]) currentResourceCount[i] = ResourcesLastUpdated[i];
            }
            // Without overdraft, indices 1 to 3 are clamped back to Capacity, undoing the step
            // above for them; index 0 is left alone.
            if (!GameRules.AllowOverdraft)
            {
                for (int i = 1; i < 4; i++)
                {
                    if (currentResourceCount[i] > Capacity) currentResourceCount[i] = Capacity;
                }
            }
            // Deuterium is not accumulated over time; it always reports the production rate
            // itself.
            currentResourceCount.Deuterium = Production.Deuterium; // Deuterium is taken from the production
            return currentResourceCount;
        }

        /// <summary>
        /// Updates the resources based on time, due to production being done
        /// </summary>
        public void UpdateResources()
        {
            // Folds the production so far into the stored value and resets the clock, so the next
            // extrapolation starts from now.
            ResourcesLastUpdated = GetExtrapolatedResources();
            TimeLastUpdated = StarTime.Now;
        }

        /// <summary>
        /// Rewrites the resources
        /// </summary>
        public void SetResources(DynamicResource resources)
        {
            ResourcesLastUpdated = resources;
            TimeLastUpdated = StarTime.Now;
        }

        /// <summary>
        /// Updates the resource production
        /// </summary>
        public void SetProduction(DynamicResource production)
        {
            // Production so far must be banked at the old rate before the new rate is set, or the
            // whole elapsed time would be charged at the new rate.
            UpdateResources();
            Production = production;
        }

        /// <summary>
        /// Updates the resource capacity.
        /// </summary>
        public void SetCapacity(double capacity)
        {
            // Production so far is banked under the old capacity before the new one is set, as
            // SetProduction banks it at the old rate.
            UpdateResources();
            Capacity = capacity;
        }

        /// <summary>
        /// Adds to or withdraws resources from the account of whoever owns this production center
        /// </summary>
        public void Modify(DynamicResource resourcesAddedOrWithdrawn, bool isOverflowAllowed = false)
        {
            DynamicResource resourcesNow = ResourcesNow;
            // A withdrawal can never push any resource below zero.
            DynamicResource capped = (resourcesNow + resourcesAddedOrWithdrawn).AboveZero();
            if (resourcesAddedOrWithdrawn.Total > 0 && !isOverflowAllowed)
            {
                // For a net addition, the result is capped at Capacity but never drops below the
                // current amount. Example: 90 now, +20, cap 100 gives 100; 120 now, +5, cap 100
                // stays 120.
                capped = capped.LessThanOrEqualTo(Capacity).ButNoLessThan(resourcesNow);
            }
            SetResources(capped);
        }

        public bool Affords(DynamicResource resources)
        {
            // Deuterium is left out of the comparison because it reports a rate, not a stock.
            return ResourcesNow.ExceptDeuterium >= resources.ExceptDeuterium;
        }

        public DynamicResource ResourcesNow
        {
            get { return GetExtrapolatedResources(); }
        }

        #endregion
    }
}
