/*
 * Estimates how long a mover takes between two hexes as distance in hexes divided by speed in
 * hexes per hour. Unless the move is an assault or a raid, speed is raised by the best operational
 * allied stargate near the destination. The result struct keeps the inputs and derives the travel
 * and arrival times on demand.
 */
using System;
using System.Linq;
using Prosper;
using Prosper.Entities.Outposts;
using Prosper.Managers;
using Starborne.Commons.Events;
using Starborne.Commons.Events.Movers;
using Starborne.GameRules.Structures;
using Util = Starborne.Shared.Commons.Utility.Util;

namespace Starborne.Commons.Attributes.Calculators
{
    public static class TravelTimeCalculator
    {
        public static TravelTimeResult GetEstimatedTravelTime(Player owner, IMover mover, HexIndex origin, HexIndex destination)
        {
            int travelDistance = origin.DistanceTo(destination);

            double stargateBonus = 0;

            if (mover.Type != MovementType.Assault && mover.Type != MovementType.Raid)
            {   
                //Get the biggest stargate available in the destination radius
                var stargateDefinition = OutpostRules.GetDefinition(OutpostType.Stargate);
                // The search radius uses the stargate's level 1 radius value, and only allied,
                // operational stargates are kept.
                var stargates = destination.GetArea((int)stargateDefinition.GetAttribute(Attrib.OP_RADIUS,1))
                            .Select(h => OutpostManager.At(h))
                            .Where(o => o != null && o.OPType == OutpostType.Stargate && owner.GetRelationsWith(o.Owner) == PlayerType.Ally && o.IsOperational)
                            .ToList();

                if (stargates.Any())
                {
                    // Only the single largest boost counts, each read at that stargate's own
                    // level, so bonuses from several stargates do not add up.
                    stargateBonus = stargates.Max(o => stargateDefinition.GetAttribute(Attrib.OP_SG_MOVESPDBOOST, o.Level));
                }
            }

            return new TravelTimeResult(travelDistance, mover.Speed, stargateBonus);
        }
    }

    public struct TravelTimeResult
    {
        public int Distance;
        public double BaseSpeed;
        public double StargateBonus;

        public TravelTimeResult(int distance, double speed, double stargatebonus)
        {
            Distance = distance;
            BaseSpeed = speed;
            StargateBonus = stargatebonus;
        }

        public double GetSpeed()
        {
            return BaseSpeed + StargateBonus;
        }

        public TimeSpan GetTravelTime()
        {                
            // Example: distance 6, base speed 2 and bonus 1 give 6 / 3 = 2 hours.
            return TimeSpan.FromHours(Distance / GetSpeed());
        }

        public DateTime GetArrivalTime()
        {
            // Measured from the time of the call, so later calls give later arrival times.
            return StarTime.Now + GetTravelTime();
        }
    }
}
