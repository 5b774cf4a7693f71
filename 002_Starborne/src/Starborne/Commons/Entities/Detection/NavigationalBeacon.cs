/*
 * A probe that sees only the Missions layer, with a fixed radius of 1 and strength 1. It ignores
 * its stored Radius and does not check whether it has expired.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Starborne.Commons.Detection;

namespace Starborne.Commons.Entities.Detection
{
    public class NavigationalBeacon : AProbe
    {
        /// <summary>
        /// missionId overrides the -1 the base constructor sets, and leaving it out keeps -1.
        /// </summary>
        public NavigationalBeacon(short ownerId, HexIndex position, int radius, DateTime date, double duration, int missionId = -1) : base(ownerId, position, radius, date, duration)
        {
            MissionId = missionId;
        }

        public override bool CanSee(VisionLayer layer)
        {
            return layer == VisionLayer.Missions;
        }

        public override int GetRadius(VisionLayer layer)
        {
            if (!CanSee(layer)) return 0;
            return 1;
        }

        public override int GetMaxRadius(VisionLayer layer)
        {
            if (!CanSee(layer)) return 0;
            return 1;
        }

        public override double GetScanStrength(VisionLayer layer)
        {
            return CanSee(layer) ? 1 : 0;
        }

        public override double GetScanStrengthAt(VisionLayer layer, HexIndex position)
        {
            // On a layer it cannot see, radius 0 still admits its own hex, but GetScanStrength
            // then returns 0. On Missions, a hex at distance 1 gets 1 and one at distance 2 gets
            // 0.
            if (Position.DistanceTo(position) <= GetRadius(layer))
            {
                return GetScanStrength(layer);
            }

            return 0;
        }

        public override string GetTypeName()
        {
            return "Navigation beacon";
        }
    }
}
