/*
 * Accrues a value linearly over time, at a yield per hour, and reads it as whole points by
 * flooring or ceiling. The stored value and last-update time are only brought up to date when
 * something reads Points or calls UpdateYield. Each read of Points banks the growth since the last
 * update and restarts the clock. Only the three private fields are serialized, so storing or
 * loading a generator never triggers accrual.
 */
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson.Serialization.Options;
using Starborne.Commons;
using Starborne.Commons.Entities;
using System;

namespace Prosper.Entities.Empires
{
    public class PointGenerator
    {
        [BsonElement("_y")]
        private double _yield;
        [BsonElement("_val")]
        private double _value;
        [BsonElement("_updated")]
        private DateTime _lastUpdated;

        /// <summary>
        /// Starts with zero yield, so the value stays at current until a yield is set.
        /// </summary>
        public PointGenerator(double current)
        {
            _yield = 0;
            _value = current;
            _lastUpdated = StarTime.Now;
        }

        [BsonIgnore]
        public double Points
        {
            // Reading also writes: the setter stores the grown value and resets _lastUpdated, so
            // the next read only adds the time since this one. Example: value 2, yield 0.5, 3
            // hours since the last update gives 3.5.
            get
            {
                Points = generatePointsPlaceHolder(_value, _yield, (StarTime.Now - _lastUpdated).TotalHours);
                return _value;
            }
            set
            {
                _value = value;
                _lastUpdated = StarTime.Now;
            }
        }

        /// <summary>
        /// Yikes - this is *highly* coupled with the "constructors" and getter methods in the Empire class. Will need to be reviewed.
        /// </summary>
        [BsonIgnore]
        public double LastValue
        {
            // Raw stored value, with no accrual since the last update.
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }


        [BsonIgnore]
        public double Yield
        {
            get
            {
                return _yield;
            }
            // Changes the rate without banking what the old rate earned; UpdateYield banks it
            // first.
            set
            {
                _yield = value;
            }
        }

        /// <summary>
        /// How much value is needed to reach the next point?
        /// </summary>
        private double ValueNeededForNextPoint()
        {
            // Points is read first and updates _value, so both sides use the same moment. Example:
            // 3.5 points needs 4 - 3.5 = 0.5; a whole 3.0 needs 0.
            return PointsToValue(Math.Ceiling(Points)) - _value;
        }

        public TimeSpan GetEstimatedTimeOfNextPoint()
        {
            if (Math.Abs(Yield) < 0.000001)
                throw new ArgumentException("Can't get estimated time of next point; yield is zero");

            double valueToNextPoint = ValueNeededForNextPoint();

            // Example: 0.5 needed at yield 0.5 per hour is 1 hour.
            return TimeSpan.FromHours(valueToNextPoint / Yield);
        }

        public double GetPercentageCompleteForNextPoint()
        {
            double currentPoints = Math.Floor(Points);
            double neededForNextPoint = PointsToValue(currentPoints + 1) - PointsToValue(currentPoints);
            double valueNeededForNextPoint = ValueNeededForNextPoint();

            // Example: 3.5 points gives floor 3, a span of 1 and 0.5 still needed, so 0.5
            // complete; a whole 3.0 gives 1.0.
            return (neededForNextPoint - valueNeededForNextPoint) / neededForNextPoint; /* Percentage */

        }

        public void UpdateYield(double yield)
        {
            // Banks the growth at the old yield before the new rate applies.
            _value = Points;
            _yield = yield;
            _lastUpdated = StarTime.Now;
        }

        private static double generatePointsPlaceHolder(double val, double yield, double scalar)
        {
            return val + (yield * scalar);
        }

        private static double ExtrapolateValue(double lastKnownValue, double yield, double hoursPassed)
        {
            return lastKnownValue + (yield * hoursPassed);
        }

        private static double ValueToPoints(double value)
        {
            return Math.Floor(value);
        }

        public static double PointsToValue(double points)
        {
            return (points);
        }
    }
}
