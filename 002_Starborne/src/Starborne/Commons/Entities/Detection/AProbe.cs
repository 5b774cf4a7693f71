/*
 * Base for a timed vision source a player places on a hex. It stores owner, position, radius,
 * start date and duration in minutes, and derives expiry, remaining time and activity from
 * StarTime.Now. Subclasses decide for each vision layer whether they see it, how far, and how
 * strongly.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Starborne.Commons.Detection;

namespace Starborne.Commons.Entities.Detection
{
    [BsonDiscriminator(RootClass = true)]
    [BsonKnownTypes(typeof(ScanProbe), typeof(NavigationalBeacon), typeof(ReconProbe))]
    public abstract class AProbe : AEntity<int>, IVisionProvider
    {
        [BsonElement("oId")]
        public short OwnerId { get; set; }

        [BsonElement("pos")]
        public HexIndex Position { get; set; }

        [BsonElement("rad")]
        public int Radius { get; set; }

        [BsonElement("date")]
        public DateTime Date { get; set; }

        [BsonElement("dur")]
        public double Duration { get; set; }

        /// <summary>
        /// A document with no missionId reads back as -1, the same no-mission value the constructor
        /// sets.
        /// </summary>
        [BsonDefaultValue(-1)]
        [BsonElement("missionId")]
        public int MissionId { get; set; }


        protected AProbe(short ownerId, HexIndex position, int radius, DateTime date, double duration)
        {
            OwnerId = ownerId;
            Position = position;
            Radius = radius;
            Date = date;
            Duration = duration;
            MissionId = -1;
        }

        public DateTime GetExpirationDate()
        {
            // Duration is in minutes, so a probe dated 12:00 with Duration 90 expires at 13:30.
            return Date.AddMinutes(Duration);
        }

        public TimeSpan GetRemainingTime()
        {
            // Negative once the probe has expired.
            return GetExpirationDate() - StarTime.Now;
        }

        public bool IsActive()
        {
            // The comparison is strict, so at the exact expiry instant the probe is already
            // inactive.
            return StarTime.Now < GetExpirationDate();
        }

        [BsonIgnore]
        public Player Owner { get { return Player.Number(OwnerId); } }

        public abstract bool CanSee(VisionLayer layer);
        public abstract int GetRadius(VisionLayer layer);
        public abstract int GetMaxRadius(VisionLayer layer);
        public abstract double GetScanStrength(VisionLayer layer);
        public abstract double GetScanStrengthAt(VisionLayer layer, HexIndex position);

        public abstract string GetTypeName();
    }
}
