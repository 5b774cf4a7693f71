/*
 * Tracks a value that grows at a constant hourly yield and maps it onto fractional levels. Only
 * the last known value, its timestamp and the yield are stored. XP is extrapolated from
 * StarTime.Now on every read, and ExpansionPoints, Level and the next-level figures all derive
 * from it through the XPToLevel and LevelToXP curve built from GameRules.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;
using Prosper;

namespace Starborne.Commons.Entities
{
    public class LevelGenerator
    {
        public LevelGenerator(double current)
        {
            Yield = 0;
            _influence = current;
            _lastUpdated = StarTime.Now;
        }

        /// <summary>
        /// -1 marks the value as not yet computed. Once set, the static value is reused for the
        /// life of the process, so later GameRules changes are not picked up.
        /// </summary>
        private static double _xpRequiredForOneLevel = -1;

        private static double XPRequiredForOneLevel
        {
            get
            {
                if (_xpRequiredForOneLevel < 0)
                {
                    // This equals LevelToXP(1), so the linear part below one level meets the power
                    // curve exactly at level 1.
                    return _xpRequiredForOneLevel = (
                        Math.Pow((1 - Prosper.GameRules.StarpointFunctionOffset), 1/Prosper.GameRules.StarpointFunctionPowerbase) *
                        (1/Prosper.GameRules.ExpansionPointYieldModifier));
                }
                else
                {
                    return _xpRequiredForOneLevel;
                }
            }
        }

        
        [BsonElement("_y")]
        public double Yield { get; private set; }

        [BsonElement("_val")] private double _influence;
        [BsonElement("_updated")] private DateTime _lastUpdated;

        [BsonIgnore]
        public double XP
        {
            // Linear extrapolation: a value of 10 with yield 2 per hour and 3 hours since the last
            // update gives 16.
            get { return ExtrapolateXP(_influence, Yield, (StarTime.Now - _lastUpdated).TotalHours); }
        }

        [BsonIgnore]
        public double ExpansionPoints
        {
            get { return XPToLevel(XP); }
        }

        [BsonIgnore]
        public int Level
        {
            // ExpansionPoints of 2.3 gives Level 3, and anything below 1 gives Level 1.
            get { return (int) (Math.Floor(XPToLevel(XP))) + 1; }
        }

        public void AddXP(double xpAdded)
        {
            SetXP(XP + xpAdded);
        }

        public void SetXP(double value)
        {
            _influence = value;
            _lastUpdated = StarTime.Now;
        }

        public void SetYield(double @yield)
        {
            // Accrued XP is baked in at the old yield first. Without this, the new yield would
            // apply backward to the last update.
            SetXP(XP);
            this.Yield = @yield;

        }

        public double XPTowardsTheNextLevel()
        {
            double level1 = Math.Floor(this.ExpansionPoints);
            double xpAtLevel1 = LevelToXP(level1);
            double xpAtLevel2 = LevelToXP(level1 + 1);
            return XP - xpAtLevel1;
        }

        public double TotalXPNeededForNextLevel()
        {
            // Width of the current level band. With modifier 1, power 0.5 and offset 0,
            // ExpansionPoints 2.3 lies between XP 4 and 9, giving 5.
            double level1 = Math.Floor(this.ExpansionPoints);
            double xpAtLevel1 = LevelToXP(level1);
            double xpAtLevel2 = LevelToXP(level1 + 1);
            return xpAtLevel2 - xpAtLevel1;
        }
            

        private double XPNeededForNextLevel()
        {
            return TotalXPNeededForNextLevel() - XPTowardsTheNextLevel();
        }

        public TimeSpan GetEstimatedTimeOfNextLevel()
        {
            // A zero yield would divide by zero, so a warning is logged and 999999 days is
            // returned. A negative yield gives a negative span.
            if (Math.Abs(Yield) < 0.000001)
            {
                DebugLogger.LogWarning("Can't get estimated time of next expansion point; yield is zero");
                return TimeSpan.FromDays(999999);
            }
            return TimeSpan.FromHours(XPNeededForNextLevel()/Yield);
        }

        public double GetPercentageCompleteForNextLevel()
        {
            double level1 = Math.Floor(this.ExpansionPoints);
            double xpAtLevel2 = LevelToXP(level1+1);
            double xpAtLevel1 = LevelToXP(level1);

            double totalLevelXP = xpAtLevel2 - xpAtLevel1;
            // Returns a fraction from 0 to 1, not a percentage: XP 6 in a 4-to-9 band gives 2/5 =
            // 0.4.
            return (totalLevelXP - XPNeededForNextLevel())/totalLevelXP;
        }


        private static double ExtrapolateXP(double lastKnownValue, double yield, double hoursPassed)
        {
            return lastKnownValue + yield*hoursPassed;
        }

        private static double XPToLevel(double xp)
        {
            // Below the XP for one level the mapping is linear, so half that XP gives 0.5. Above
            // it, the power curve applies.
            if (xp < XPRequiredForOneLevel)
            {
                return xp/XPRequiredForOneLevel;
            }
            else
            {
                return Math.Pow((xp*Prosper.GameRules.ExpansionPointYieldModifier), Prosper.GameRules.StarpointFunctionPowerbase) +
                       Prosper.GameRules.StarpointFunctionOffset;
            }
        }


        public static double LevelToXP(double level)
        {
            if (level < 1)
            {
                return level*XPRequiredForOneLevel;
            }
            else
            {
                return
                    Math.Pow((level - Prosper.GameRules.StarpointFunctionOffset), 1/Prosper.GameRules.StarpointFunctionPowerbase)*
                    (1/Prosper.GameRules.ExpansionPointYieldModifier);
            }
        }
    }
}
