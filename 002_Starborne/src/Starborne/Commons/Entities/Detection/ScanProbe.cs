/*
 * A probe whose per-layer strength map decides which vision layers it sees. Within its stored
 * Radius it reports the mapped strength, and on its own hex a fixed 100. It never consults
 * IsActive.
 */
using System;
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson.Serialization.Options;
using Prosper;
using Starborne.Commons.Detection;

namespace Starborne.Commons.Entities.Detection
{
    public class ScanProbe : AProbe
    {
        public ScanProbe(short ownerId, HexIndex position, int radius, DateTime date, double duration, Dictionary<VisionLayer, double> scanStrength ) : base(ownerId, position, radius, date, duration)
        {
            ScanStrength = scanStrength;
        }

        /// <summary>
        /// Persisted as an array of [layer, strength] pairs rather than as a document with field
        /// names.
        /// </summary>
        [BsonElement("str")]
        [BsonDictionaryOptions(DictionaryRepresentation.ArrayOfArrays)]
        public Dictionary<VisionLayer, double> ScanStrength { get; set; }

        public override bool CanSee(VisionLayer layer)
        {
            // A null map makes this method, and every method that calls it, throw
            // NullReferenceException.
            return ScanStrength.ContainsKey(layer);
        }

        public override int GetRadius(VisionLayer layer)
        {
            if (!CanSee(layer)) return 0;
            return Radius;
        }

        public override int GetMaxRadius(VisionLayer layer)
        {
            if (!CanSee(layer)) return 0;
            return Radius;
        }

        public override double GetScanStrength(VisionLayer layer)
        {
            if (!CanSee(layer)) return 0;
            return ScanStrength[layer];
        }

        public override double GetScanStrengthAt(VisionLayer layer, HexIndex position)
        {
            if (!CanSee(layer)) return 0;
            // With strength 0.4 and Radius 3, the probe's own hex gives 100, distance 2 gives 0.4,
            // and distance 4 gives 0.
            if (Position == position) return 100;
            if (Position.DistanceTo(position) <= Radius) return ScanStrength[layer];
            return 0;
        }

        public override string GetTypeName()
        {
            return "Scan probe";
        }
    }
}
