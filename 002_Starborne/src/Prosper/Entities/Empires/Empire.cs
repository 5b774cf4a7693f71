using System;
using System.Collections.Generic;
using System.Linq;
using Prosper.Managers;
using Prosper.Entities;
using MongoDB.Bson.Serialization.Attributes;
using Starborne.Commons.Entities;
using Prosper.GamePieces.Structures;
using Starborne.Commons.Attributes;
using Prosper.Entities.Alliances;
using Prosper.Entities.Stations;
using Prosper.Commons.Entities;
using Prosper.Commons.Managers;
using Starborne.Commons;
using Starborne.GameRules.Structures;
using Starborne.Commons.Managers;
using Starborne.Commons.Managers.Events;
using Starborne.Commons.Events;
using Starborne.Commons.Events.Movers;

namespace Prosper.Entities.Empires
{
    /// <summary>
    /// Stores personal information about an Empire, such as the resources they are sitting
    /// on at the moment. I removed processing logic from the getters and setters for all empire variables
    /// so that Mongo can serialize this class to and from JSON without inadvertently processing incomplete
    /// logic in the constructors or getters.
    /// </summary>
    [BsonIgnoreExtraElements]
    public class Empire : AEntity<int>
    {
        /// <summary>
        /// Level generator, so that I can enumerate data in a neat wrapper for GUIs
        /// </summary>
        [BsonElement("_sp")]
        private LevelGenerator _levelGenerator;

        /// <summary>
        /// ID of the player that rules this empire.
        /// </summary>
        [BsonElement("_rId"), Obsolete("Will be refactored, refer to PlayerId instead")]
        public short RulerID { get; private set; }

        /// <summary>
        /// The player that owns this empire.
        /// </summary>
        [Obsolete("Will be refactored, refer to Player instead")]
        [BsonIgnore]
        public Player Ruler
        {
            get
            {
                return PlayerManager.Number(RulerID);
            }
        }

        /// <summary>
        /// Retrieves the alliance if there is one
        /// </summary>
        [BsonIgnore]
        public virtual Alliance Alliance
        {
            get
            {
                // An AllianceId of -1 means no alliance.
                if (AllianceId == -1)
                {
                    return null;
                }
                return AllianceManager.GetAlliance(AllianceId);
            }
        }

        /// <summary>
        /// Indicates whether this empire is within an Alliance.
        /// </summary>
        [BsonIgnore]
        public bool HasAlliance
        {
            get
            {
                return AllianceId != -1;
            }
        }

        /// <summary>
        /// ID of the Alliance the empire is within.
        /// </summary>
        [BsonElement("_aId")]
        public int AllianceId { get; private set; }

        /// <summary>
        /// Indicates whether the capital can be relocated or not.
        /// </summary>
        [BsonElement("cMv")]
        public bool HasRelocatedCapital { get; private set; }


        /// <summary>
        /// Total time which will currently need to pass before the next fleet event happens (over all pending events) in minutes.
        /// </summary>
        [BsonElement("_feTimeDebt")]
        [BsonDictionaryOptions(MongoDB.Bson.Serialization.Options.DictionaryRepresentation.ArrayOfArrays)]
        private Dictionary<int, double> _fleetEventPendingTimeInMinutes = new Dictionary<int, double>();

        /// <summary>
        /// Total time which will currently need to pass before the next fleet event happens (over all pending events) in minutes.
        /// ServerLevel, PendingTimeInMinutes
        /// </summary>
        public Dictionary<int, double> FleetEventPendingTimeDebtInMinutes
        {
            get
            {
                return _fleetEventPendingTimeInMinutes;
            }
        }

        /// <summary>
        /// Whether is being removed from the world via `removePlayerFromGame` 
        /// </summary>
        [BsonIgnore]
        public bool IsAlreadyBeingRemoved { get; set; }

        /// <summary>
        /// Used to change alliances.
        /// </summary>
        /// <param name="alliance"></param>
        public void SetAlliance(Alliance alliance)
        {
            // Passing null leaves the alliance by storing -1.
            AllianceId = alliance == null ? -1 : alliance.Id;
        }

        public Empire()
        {
            _levelGenerator = new LevelGenerator(0.0);
            // Operatives start at zero and regenerate at one per hour.
            OperativeGenerator = new PointGenerator(0.0) { Points = 0, Yield = 1 };
            HasRelocatedCapital = false;
            AllianceId = -1;
        }

        /// <summary>
        /// Chains through the short-id constructor, so RulerID is set twice to the same value.
        /// </summary>
        public Empire(Player ruler)
            : this(ruler.Id)
        {
            RulerID = ruler.Id;
        }

        [BsonConstructor]
        public Empire(short rulerId)
            : this()
        {
            RulerID = rulerId;
        }

        /// <summary>
        /// Entity representing attributes Empire
        /// </summary>
        [BsonIgnore]
        public EmpireStats Stats
        {
            // A new stats object is built on every access, so cache it in loops.
            get { return new EmpireStats(this); }
        }

        /// <summary>
        /// Indicates whether the player can assemble more fleets
        /// </summary>
        public bool CanAssembleMoreFleets()
        {
            var fleetCount = Fleets.Count();
            var fleetCap = GetFleetCap();

            // Being at the cap already blocks another fleet.
            if (fleetCount >= fleetCap)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the fleet cap for the empire from GameRules.
        /// </summary>
        public int GetFleetCap()
        {
            return (int)Stats.GetAttribute(Attrib.STAT_FLEETLIM);
        }

        /// <summary>
        /// Indicates whether current fleet count exceeds the fleet cap. (This can happen when fleets cost negative upkeep into FleetMinCount in GameRules)
        /// </summary>
        public bool IsOverFleetCap()
        {
            return Fleets.Count() > GetFleetCap();
        }

        /// <summary>
        /// Get all of an empire's fleets
        /// </summary>
        public IEnumerable<Fleet> Fleets
        {
            get
            {
                return FleetManager.GetFor(this);
            }
        }

        /// <summary>
        /// How many total freighters can this empire use?
        /// </summary>
        public int TotalFreighters { get { return Stations.Sum(s => s.FreighterCapacity); } }

        /// <summary>
        /// Freighters not on missions.
        /// </summary>
        public int FreightersAvailable { get { return TotalFreighters - FreightersInUse; } }

        /// <summary>
        /// How many freighters are being used?
        /// </summary>
        public int FreightersInUse
        {
            get
            {
                int ret = 0;
                // The list is built before summing; only freight and return-from-freight movements
                // hold freighters.
                foreach (var fm in MovementEventManager
                        .GetMovementEventsOwnedBy(Ruler)
                        .Where(m => m.Type == MovementType.Freight || m.Type == MovementType.ReturnFromFreight)
                        .Select(m => m.Mover).ToList())
                {
                    var f = fm as Freight;
                    if (f != null)
                        ret += f.NoFreighters;
                    var r = fm as ReturnFromFreight;
                    if (r != null)
                        ret += r.NoFreighters;
                }

                return ret;
            }
        }

        /// <summary>
        /// ID of the empire's capital.
        /// </summary>
        [BsonElement("_cId")]
        public int CapitalId { get; private set; }

        /// <summary>
        /// All of the empire's stations.
        /// </summary>
        [BsonIgnore]
        public IEnumerable<Station> Stations
        {
            get
            {
                return StationManager.GetStationsFor(this);
            }
        }

        /// <summary>
        /// Provide IClaimProvider from any Outposts or Stations under this empire's control.
        /// </summary>
        [BsonIgnore]
        public IEnumerable<ClaimProvider> ClaimProviders
        {
            get
            {
                // Outposts come first, then stations; null outposts are skipped.
                return
                    Stations.SelectMany(station => station.Outposts).Where(x => x != null).Cast<IClaimProvider>().Select(x => new ClaimProvider(x))
                    .Concat(Stations.Cast<IClaimProvider>().Select(x => new ClaimProvider(x)));
            }
        }

        /// <summary>
        /// Empire's capital station.
        /// </summary>
        [BsonIgnore]
        public Station Capital
        {
            get
            {
                return StationManager.WithId(CapitalId);
            }
        }

        public int GetClaimCount()
        {
            int count = 0;
            // A hex covered by several providers counts once; a List makes each check linear.
            List<HexIndex> checkedClaims = new List<HexIndex>();
            foreach (ClaimProvider cp in ClaimProviders)
            {
                foreach (HexIndex h in cp.HexesAffected)
                {
                    if (checkedClaims.Contains(h))
                    {
                        continue;
                    }
                    // Only hexes claimed by this ruler count, but every hex is marked checked.
                    if (ClaimManager.At(h).Owner() == Ruler)
                    {
                        count++;
                    }
                    checkedClaims.Add(h);
                }
            }
            return count;
        }

        #region Fleet Events
        /// <summary>
        /// Gets the total time needed to be processed before the next fleet event happens (for the passed level).
        /// </summary>
        public double GetFleetEventTimeDebtInMinutesFor(int level)
        {
            if (!FleetEventPendingTimeDebtInMinutes.ContainsKey(level))
            {
                // A level never written counts as zero debt.
                return 0;
            }
            return FleetEventPendingTimeDebtInMinutes[level];
        }

        /// <summary>
        /// Adds debt that needs to be processed before the next fleet event happens (for the passed level).
        /// </summary>
        public void AddFleetEventTimeDebtInMinutesFor(int level, double debtInMinutes)
        {
            if (!FleetEventPendingTimeDebtInMinutes.ContainsKey(level))
            {
                FleetEventPendingTimeDebtInMinutes.Add(level, debtInMinutes);
                return;
            }

            // Debt adds up per server level until it is reset or set.
            FleetEventPendingTimeDebtInMinutes[level] += debtInMinutes;
        }

        /// <summary>
        /// Resets debt that needs to be processed before the next fleet event happens (for the passed level).
        /// </summary>
        public void ResetFleetEventTimeDebtInMinutes(int level)
        {
            if (FleetEventPendingTimeDebtInMinutes.ContainsKey(level))
            {
                // A reset keeps the key at zero; a missing level stays missing.
                FleetEventPendingTimeDebtInMinutes[level] = 0;
            }
        }

        /// <summary>
        /// Sets debt that needs to be processed before the next fleet event happens (for the passed level).
        /// </summary>
        public void SetFleetEventTimeDebtInMinutes(int level, double totalDebtInMinutes)
        {
            // Set replaces the total, unlike Add, which accumulates.
            if (!FleetEventPendingTimeDebtInMinutes.ContainsKey(level))
            {
                FleetEventPendingTimeDebtInMinutes.Add(level, totalDebtInMinutes);
                return;
            }

            FleetEventPendingTimeDebtInMinutes[level] = totalDebtInMinutes;
        }
        #endregion

        /// <summary>
        /// Determines the maximum operatives that can be active.
        /// </summary>
        public void UpdateMaxOperatives()
        {
            EmpireStats empireStats = new EmpireStats(this);
            // Whole operatives only; e.g. a stat of 4.7 caps at 4.
            _maxOperatives = Math.Floor(empireStats.GetAttribute(Attrib.OPERATIVES_COUNT));
        }

        /// <summary>
        /// The cap is stored, but strength is recomputed after each load because it is ignored.
        /// </summary>
        [BsonElement("cap")]
        private double? _maxOperatives;

        public void UpdateOperativeStrength()
        {
            EmpireStats empireStats = new EmpireStats(this);
            _operativeStrength = empireStats.GetAttribute(Attrib.OPERATIVES_STRENGTH);
        }

        [BsonIgnore]
        private double? _operativeStrength;


        /// <summary>
        /// Level generator - as opposed to the value generation logic in the getters/setters
        /// </summary>
        public LevelGenerator LevelGenerator
        {
            get
            {
                return _levelGenerator;
            }
        }

        [BsonIgnore]
        public double XPTowardsTheNextLevel
        {
            get
            {
                return _levelGenerator.XPTowardsTheNextLevel();
            }
        }

        [BsonIgnore]
        public double TotalXPNeededForNextLevel
        {
            get
            {
                return _levelGenerator.TotalXPNeededForNextLevel();
            }
        }

        [BsonIgnore]
        public double ExpansionPoints
        {
            get
            {
                return _levelGenerator.ExpansionPoints;
            }
        }

        [BsonIgnore]
        public int Level
        {
            get
            {
                return _levelGenerator.Level;
            }
        }


        /// <summary>
        /// Gets the number of expansion points which have not been used.
        /// </summary>
        [BsonIgnore]
        public double ExpansionPointsUnused
        {
            get
            {
                return ExpansionPoints - ExpansionPointsUsed;
            }
        }

        [BsonIgnore]
        public double XP
        {
            get
            {
                return _levelGenerator.XP;
            }
        }

        [BsonIgnore]
        public double XPYield
        {
            get
            {
                return _levelGenerator.Yield;
            }
        }

        [BsonIgnore]
        public double PercentageCompletedForNextLevel
        {
            get
            {
                return _levelGenerator.GetPercentageCompleteForNextLevel();
            }
        }

        /// <summary>
        /// Gets the amount of expansion points which have been used.
        /// </summary>
        [BsonIgnore]
        public double ExpansionPointsUsed
        {
            get
            {
                double ret = 0.0;

                //  Outposts cost expansion points.
                ret += Stations.Sum(s => s.Outposts.Count()) * OutpostRules.Current.ExpansionPointCost;

                //  Capital doesn't count ("- 1")
                int otherStationCount = Stations.Count() - 1;
                if (otherStationCount < 0)
                {
                    otherStationCount = 0;
                }

                ret += StationRules.Current.ExpansionPointCost * otherStationCount;

                //  Add in station & outpost costs for stations & outposts under construction.
                ret += MovementEventManager.GetMovementEventsOwnedBy(Ruler).Sum(m => GetExpansionPointCostForMovementType(m.Type));

                return ret;
            }
        }

        private static double GetExpansionPointCostForMovementType(MovementType type)
        {
            if (type == MovementType.BuildStation)
            {
                return StationRules.Current.ExpansionPointCost;
            }

            if (type == MovementType.BuildOutpost)
            {
                return OutpostRules.Current.ExpansionPointCost;
            }

            return 0;
        }

        public TimeSpan EstimatedTimeForNextLevel
        {
            get
            {
                return _levelGenerator.GetEstimatedTimeOfNextLevel();
            }
        }

        /// <summary>
        /// Adds X amount of XP to this empire's account.
        /// </summary>
        /// <param name="v"></param>
        public void AddXP(double v)
        {
            _levelGenerator.AddXP(v);
        }

        [BsonElement("_op")]
        public PointGenerator OperativeGenerator { get; set; }

        [BsonIgnore]
        public double MaxOperatives
        {
            get
            {
                // Computed once on first read; later stat changes need UpdateMaxOperatives.
                if (!_maxOperatives.HasValue)
                    this.UpdateMaxOperatives();
                return _maxOperatives ?? 0;
            }
        }

        /// <summary>
        /// Get's the operative strength for this empire, for displaying to other empires at the 
        /// player list on the right side of the top bar.
        /// </summary>
        [BsonIgnore]
        public double OperativeStrength
        {
            get
            {
                if (!_operativeStrength.HasValue)
                    this.UpdateOperativeStrength();
                return _operativeStrength ?? 0;
            }
        }

        [BsonIgnore]
        public double Operatives
        {
            get
            {
                // Accrued points above the cap are still kept in the generator; only the reported
                // value is capped and floored.
                return Math.Floor(Math.Min(OperativeGenerator.Points, MaxOperatives));
            }
        }

        /// <summary>
        /// Get's the number of operatives, including the current progress towards next operative.
        /// </summary>
        [BsonIgnore]
        public double OperativesWithProgress
        {
            get
            {
                return Math.Min(OperativeGenerator.Points, MaxOperatives);
            }
        }

        public void SetOperatives(double count)
        {
            this.OperativeGenerator.Points = count;
        }

        /// <summary>
        /// Returns a new instance of this class minus the private data.
        /// </summary>
        public Empire AsObservedBy(Player player)
        {
            if (player.Id == RulerID) return this;
            // Other players get a copy with just identity, capital and alliance; the generators
            // are fresh.
            return new Empire(this.Ruler) { Id = this.Id, RulerID = this.RulerID, CapitalId = this.CapitalId, AllianceId = this.AllianceId };
        }

        public void RecalculateInfluenceYield()
        {
            double newYield = Stations.Sum(s => s.XpYield);
            // XP yield is the sum of the station yields.
            _levelGenerator.SetYield(newYield);
        }

        public void SetCapital(Station station)
        {
            CapitalId = station.Id;
        }

        public void SetHasChangedCapital(bool value)
        {
            HasRelocatedCapital = value;
        }

        public short PlayerId
        {
            get { return RulerID; }
        }

        public Player Player
        {
            get { return Ruler; }
        }
    }
}
