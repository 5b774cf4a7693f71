/*
 * A probe that sees only the NeighborhoodWatch layer and only while active, using its stored
 * Radius and a strength of 1.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Starborne.Commons.Detection;

namespace Starborne.Commons.Entities.Detection
{
    public class ReconProbe : AProbe
    {
        public ReconProbe(short ownerId, HexIndex position, int radius, DateTime date, double duration) : base(ownerId, position, radius, date, duration)
        {
        }

        public override bool CanSee(VisionLayer layer)
        {
            // Because every other method here goes through CanSee, the IsActive check makes them
            // all return 0 after expiry.
            return layer == VisionLayer.NeighborhoodWatch && IsActive();
        }

        public override int GetRadius(VisionLayer layer)
        {
            if (!CanSee(layer)) return 0;
            return Radius;
        }

        public override int GetMaxRadius(VisionLayer layer)
        {
            if (!CanSee(layer)) return 0;
            // Fixed at 2, independent of the Radius that GetRadius returns.
            return 2;
        }

        public override double GetScanStrength(VisionLayer layer)
        {
            return CanSee(layer) ? 1 : 0;
        }

        public override double GetScanStrengthAt(VisionLayer layer, HexIndex position)
        {
            if (CanSee(layer))
            {
                // For an active probe with Radius 3, a hex at distance 3 gets 1 and one at
                // distance 4 gets 0.
                if (Position.DistanceTo(position) <= GetRadius(layer))
                {
                    return GetScanStrength(layer);
                }
            }

            return 0;
        }

        public override string GetTypeName()
        {
            return "Recon probe";
        }
    }
}
