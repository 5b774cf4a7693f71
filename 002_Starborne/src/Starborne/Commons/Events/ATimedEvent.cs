/*
 * Base for a stored, timed game event that keeps its timing as clock ticks and derives start, end,
 * remaining time and progress from them against the StarTime clock. TicksStarted, TicksElapsed and
 * TicksEnd are the stored state, and UpdateStartAndElapsed is what sets all three together. Until
 * TicksEnd is set, TimeLeft reports the full Duration.
 */
using MongoDB.Bson.Serialization.Attributes;
using Newtonsoft.Json.Linq;
using Prosper;
using Prosper.Board;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Prosper.GameEvents;
using Prosper.Messages;
using Starborne.Commons.Events.Movers;
using System;

namespace Starborne.Commons.Events
{
    public abstract class ATimedEvent<TID> : Prosper.Entities.MongoEntity, ITimedEvent
    {
        [BsonElement("_Id")]
        public TID ID { get; set; }

        [BsonElement("_dur")]
        public double TimeInMs { get; set; }

        [BsonElement("_st")]
        public long TicksStarted { get; set; }

        [BsonElement("_pr")]
        public long TicksElapsed { get; set; }

        [BsonElement("_end")]
        public long TicksEnd { get; set; }

        protected ATimedEvent(double timeInMs)
        {
            this.TimeInMs = timeInMs;
        }

        [BsonIgnore]
        public DateTime Start
        {
            // Subtracting the elapsed ticks moves the start back by the time already run, and
            // UpdateStartAndElapsed builds TicksEnd from this shifted value.
            get { return StarTime.At(this.TicksStarted - this.TicksElapsed); }
        }

        [BsonIgnore]
        public DateTime End
        {
            get { return StarTime.At(this.TicksEnd); }
        }

        [BsonIgnore]
        public TimeSpan Duration
        {
            // The int cast drops any fractional milliseconds of TimeInMs.
            get { return new TimeSpan(0,0,0,0, (int)this.TimeInMs); }
        }

        [BsonIgnore]
        public TimeSpan TimePassed
        {
            get
            {
                // A TicksStarted of zero or less means not started, so nothing has passed;
                // TimePassed counts from TicksStarted and leaves out TicksElapsed.
                if(this.TicksStarted <= 0)
                    return new TimeSpan(0);
                return StarTime.Now - StarTime.At(this.TicksStarted);
            }
        }

        [BsonIgnore]
        public TimeSpan TimeLeft
        {
            get
            {
                // Until TicksEnd is set, the whole duration is still left.
                if (this.TicksEnd <= 0)
                    return this.Duration;
                return StarTime.At(this.TicksEnd) - StarTime.Now;
            }
        }

        [BsonIgnore]
        public double Progress
        {
            get
            {
                // For a 500 ms duration with 125 ms left this gives 0.75. It is not clamped, so it
                // passes 1 after the end, and a zero Duration gives a double division by zero.
                return 1 - ((double)this.TimeLeft.TotalSeconds / this.Duration.TotalSeconds);
            }
        }

        [BsonIgnore]
        public bool IsDone
        {
            get { return this.End < StarTime.Now; }
        }


        /// <summary>
        /// End is recomputed from the shifted start: start 1000, elapsed 200, duration 500 gives
        /// end at 800 + 500 = 1300 in ticks of the same clock.
        /// </summary>
        public void UpdateStartAndElapsed(long start, long elapsed)
        {
            this.TicksStarted = start;
            this.TicksElapsed = elapsed;
            // Order matters here, because Start reads the two fields assigned just above.
            this.TicksEnd = (this.Start + this.Duration).Ticks;
        }


    } // eo ATimedEvent class
};
