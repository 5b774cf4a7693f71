using System;
using MongoDB.Bson.Serialization.Attributes;
using Starborne.Commons;
using Starborne.Commons.Entities;

namespace Starborne.Shared.Commons.Entities.Events
{
    public abstract class ATimedEntity<TKey> : AEntity<TKey>
    {
        /// <summary>
        /// The total duration of the build event.
        /// </summary>
        [ BsonElement( "timespan" ) ]
        public TimeSpan TotalDuration { get; set; }

        [BsonElement( "tEl" ), Obsolete]
        public TimeSpan TimeElapsedBeforeResumed { get; set; }

        [BsonElement( "tS" ), Obsolete]
        public DateTime DateResumedIgnored { get; set; }


        /// <summary>
        /// Start is the entity's creation date, so the timing runs from creation onward.
        /// </summary>
        public DateTime DateStarted => DateCreated;

        public DateTime DateEnding => DateStarted + TotalDuration;

        /// <summary>
        /// The total play-time left for the event.
        /// </summary>
        public TimeSpan TimeLeft => DateEnding - StarTime.Now;

        /// <summary>
        /// The span of play-time that has passed since the event began.
        /// </summary>
        public TimeSpan TimePassedTotal => StarTime.Now - DateStarted;

        /// <summary>
        /// Ratio of elapsed to total. It can go past 1 or below 0, and a zero duration divides by
        /// zero, giving infinity or NaN.
        /// </summary>
        public float Progress => (float) ( (double) TimePassedTotal.Ticks / (double) TotalDuration.Ticks );


        /// <summary>
        /// Strict comparison, so the event is not done at exactly zero time left.
        /// </summary>
        public bool IsDone => TimeLeft < TimeSpan.Zero;
    }
}
