/*
 * Base for requests that run for a fixed time: it stores when the request was made, a duration in
 * milliseconds and the ticks at which it started, and works out end time, time left and progress
 * from these against StarTime.Now. A TicksStarted of zero counts as not started, and both the
 * cancel rule and HasBeenStarted rest on that.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;
using Prosper;

namespace Starborne.Commons.ClientObjects.Requests
{
    public abstract class ATimedRequest : AObject
    {
        [BsonElement("_tr")]
        public long TimeRequested { get; private set; }

        [BsonElement("_tm")]
        public long DurationInMilliseconds { get; private set; }

        [BsonElement("_st")]
        public long TicksStarted { get; set; }

        protected ATimedRequest(long durationInMilliseconds)
        {
            DurationInMilliseconds = durationInMilliseconds;
            // Taken once here; nothing in this class changes it later.
            TimeRequested = StarTime.Now.Ticks;
        }

        [BsonIgnore]
        public DateTime StartTime => StarTime.At(TicksStarted);

        [BsonIgnore]
        public DateTime End => (StartTime == DateTime.MinValue ? StarTime.Now : StartTime).AddMilliseconds(DurationInMilliseconds);

        [BsonIgnore]
        public TimeSpan Duration => TimeSpan.FromMilliseconds(DurationInMilliseconds);

        /// <summary>
        /// Clamped at zero, so a request past its end reports no time left instead of a negative
        /// span.
        /// </summary>
        [BsonIgnore]
        public TimeSpan TimeLeft => TimeSpan.FromTicks(Math.Max(0, this.End.Ticks - StarTime.Now.Ticks));

        [BsonIgnore]
        public TimeSpan TimePassed => this.Duration - TimeLeft;

        /// <summary>
        /// Example: 10 minutes with 4 left gives 6/10 = 0.6; a zero duration gives 0/0, which is
        /// NaN.
        /// </summary>
        [BsonIgnore]
        public double Progress => (double)TimePassed.Ticks / (double)this.Duration.Ticks;

        public void UpdateTicksStarted(DateTime dateStarted)
        {
            TicksStarted = dateStarted.Ticks;
        }

        public void SetDuration(TimeSpan duration)
        {
            // The cast drops any fraction of a millisecond.
            DurationInMilliseconds = (long)duration.TotalMilliseconds;
        }

        public bool HasBeenStarted()
        {
            return TicksStarted > 0;
        }

        public bool CanBeCanceled()
        {
            if (!HasBeenStarted()) return true;
            // A request with exactly one minute left can no longer be cancelled.
            return TimeLeft > TimeSpan.FromMinutes(1);
        }
    }
}
