using System.Collections.Generic;
using System.Linq;
using Prosper;

namespace Starborne.Commons.Detection {
    /// <summary>
    /// Extension helpers that combine vision providers; layer and hex position decide coverage,
    /// strength and visibility.
    /// </summary>
    public static class XIVisionProvider {

        #region ProviderLists

        ///<summary>Get total scan strength at a given position</summary>
        public static double CalculateVisionAt(this IEnumerable<IVisionProvider> providers, VisionLayer layer, HexIndex pos) {
            // Strengths add up, so overlapping providers stack. An empty set gives 0, which reads
            // as Visibility.None.
            return providers.Sum(p => p.GetScanStrengthAt(layer, pos));
        }

        ///<summary>Get visibility of a position based on interference</summary>
        public static Visibility GetVisibility(this IEnumerable<IVisionProvider> providers, VisionLayer layer, HexIndex pos, double interference) {
            double visionPower = CalculateVisionAt(providers, layer, pos);

            // Full needs total strength at or above the interference. With interference 0 any
            // position, even one with no strength, is Full.
            if (visionPower >= interference) { return Visibility.Full;    }
            // Any strength below the interference gives Partial; only a total of zero or less
            // gives None.
            if (visionPower  > 0) { return Visibility.Partial; }

            return Visibility.None;

        }

        ///<summary>Get area covered by visible providers</summary>
        public static IEnumerable<HexIndex> GetAffectedArea(this IEnumerable<IVisionProvider> providers, VisionLayer layer) {
            // Providers that cannot see the layer add no hexes. Distinct drops hexes shared by
            // overlapping areas.
            return providers.Where(p => p.CanSee(layer))
                            .SelectMany(p => p.GetAffectedArea(layer))
                            .Distinct();
        }

        #endregion

        ///<summary>Get area covered by provider</summary>
        public static IEnumerable<HexIndex> GetAffectedArea(this IVisionProvider provider, VisionLayer layer) {
            return provider.Position.GetArea(provider.GetRadius(layer));
        }

        ///<summary>IsCovered as aggregate</summary>
        public static bool Covers(this IEnumerable<IVisionProvider> providers, VisionLayer layer, HexIndex position) {
            return providers.Any(p => p.Covers(layer, position));
        }

        ///<summary>If provider can see layer, and given position is within provider area</summary>
        public static bool Covers(this IVisionProvider provider, VisionLayer layer, HexIndex position) {
            // The radius check is inclusive, so a hex exactly at the radius distance is covered.
            return provider.CanSee(layer) && provider.GetRadius(layer) >= position.DistanceTo(provider.Position);
        }
    }
}
