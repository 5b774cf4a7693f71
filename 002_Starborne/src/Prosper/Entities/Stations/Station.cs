using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson.Serialization.Attributes;
using Newtonsoft.Json;
using Prosper.Attributes;
using Prosper.Attributes.Cards;
using Prosper.Attributes.Effects;
using Prosper.Board;
using Prosper.ClientObjects.Requests;
using Prosper.Commons.Entities;
using Prosper.Entities.Empires;
using Prosper.Entities.Outposts;
using Prosper.GamePieces;
using Prosper.GamePieces.Structures;
using Prosper.GamePieces.Structures.Buildings;
using Prosper.Managers;
using Starborne.Commons.Attributes.Cards;
using Starborne.Commons.Attributes.Calculators;
using Starborne.Commons.Detection;
using Starborne.Commons.Entities;
using Starborne.GameRules.Structures;
using Starborne.GameRules.Units;
using Starborne.Players;
using Starborne.Shared.Commons.Attributes.Cards.Slots;
using DravaRix;

namespace Prosper.Entities.Stations
{
    [BsonIgnoreExtraElements]
    public class Station : AEntity<int>, IPatron<UnitType>, IOutpostSupplier, IClaimProvider, IVisionProvider, IHarvestStructure, IHazPosition, IHarvester
    {
        public const double OvercrowdingPenaltyPerFleetBeyondLimit = 0.10;
        public const int StationNameMinLength = StringValidationRules.MIN_STATION_NAME_LENGTH;
        public const int StationNameMaxLength = StringValidationRules.MAX_STATION_NAME_LENGTH;
        [BsonIgnore]
        private StatModifiers _baseModifiers;
        [BsonIgnore]
        private Influence _influence;
        [BsonIgnore]
        private StationCardContainer _cardContainer;
        [BsonIgnore]
        private BuildingHandler _buildingHandler;

        /// <summary>
        /// Affiliation can change at any moment, but it won't be equal
        /// </summary>
        [BsonElement("eId")]
        public int EmpireId { get; private set; }

        [BsonElement("_p")]
        public virtual HexIndex Position { get; private set; }

        [BsonElement("_n")]
        public virtual string Name { get; private set; }

        [BsonIgnore]
        public string NamedLink => Position.ToMapLink(Name, "primary");

        /// <summary>
        /// Who can dock to the station.  Note that the owner can always dock
        /// </summary>
        [BsonElement("_dr")]
        public RestrictionType DockingRestriction { get; set; }

        [BsonElement("_lvl", Order=2)]
        public int Level { get; private set; }

        [BsonElement("_b")]
        public Dictionary<int, int> Buildings { get; private set; }

        /// <summary>
        /// All requests for construction
        /// </summary>
        [BsonElement("cRqs")]
        public List<ConstructionRequest> ConstructionRequests { get; set; }

        /// <summary>
        /// Amount of units in Garrison
        /// </summary>
        [BsonElement("_up")]
        public UnitProducer Garrison { get; private set; }

        /// <summary>
        /// Total deuterium required to support owned entities
        /// </summary>
        [BsonElement("upkp")]
        public double Upkeep { get; private set; }

        /// <summary>
        /// Maps card slots by their respective indices and the currently attached card, if any.
        /// </summary>
        [BsonElement("cs")]
        public Dictionary<CardSlotIndex, AttachedCard> AttachedCardsBySlot { get; private set; }

        #region Economics

        [BsonElement("_rh")]
        public ResourceHandler ResourceHandler { get; private set; }

        #endregion

        [BsonElement("i")]
        public bool Indestructible { get; protected set; }

        [BsonConstructor]
        public Station()
        {
            // Garrison stays null until SetGarrison is called; SetGarrisonUnitCount would throw
            // before that.
            Garrison = null;
            Buildings = new Dictionary<int, int>();
            ConstructionRequests = new List<ConstructionRequest>();
            AttachedCardsBySlot = new Dictionary<CardSlotIndex, AttachedCard>();
            Level = 0;
            ResourceHandler = new ResourceHandler(DynamicResource.None, DynamicResource.None, 0.0);
            Indestructible = false;

        }

        public Station(Empire empire, HexIndex position, string name, bool isCapital, IDictionary<int, int> buildings)
            : this()
        {
            EmpireId = empire.Id;
            Position = position;
            Name = name;
            DockingRestriction = RestrictionType.AlliesOnly;
            // Every known building type gets an entry; types missing from the input start at 0,
            // and input keys that are not known types are dropped.
            Buildings = BuildingRules.GetTypeIds().ToDictionary(tId => tId, tId => (buildings.ContainsKey(tId) ? buildings[tId] : 0));
            Indestructible = false;

            var baseResources = StationRules.GetStartingResources(isCapital);

            // The calculator reads this station, so Buildings must be filled before it runs.
            var calc = new StationResourceCalculator(this);
            ResourceHandler = new ResourceHandler(baseResources, calc.TotalProduction, calc.ResourceCap);
        }
        
        public Station(int id, int empireId, HexIndex position, string name, RestrictionType dockingRestriction, StatModifiers baseModifiers, UnitProducer garrison, int level, ResourceHandler resourceHandler)
        {
            Id = id;
            EmpireId = empireId;
            Position = position;
            Name = name;
            DockingRestriction = dockingRestriction;
            BaseModifiers = baseModifiers;

            Garrison = garrison;

            Level = level;

            #region Economics

            ResourceHandler = resourceHandler;

            #endregion

            ConstructionRequests = new List<ConstructionRequest>();
            AttachedCardsBySlot = new Dictionary<CardSlotIndex, AttachedCard>();

            Buildings = new Dictionary<int, int>();
            
            // mods:
            Indestructible = false;
        }

        /// <summary>
        /// Returns what friends and only friends can see.
        /// </summary>
        /// <returns></returns>
        public virtual Station GetObservable()
        {
            // The observable copy carries only the production modifiers, with STAT_PROD_SPG
            // overwritten by the building value, plus a fresh garrison and empty resources, so
            // stock and other stats are not exposed.
            var mods = StatModifiers.ExtractModifiers(GetEffects(), Attrib.OP_PROD_SPG, Attrib.PROD_SPG);
            mods.Modifiers[Attrib.STAT_PROD_SPG] = BuildingHandler.GetValue();

            // Buildings, construction requests and cards are empty on the returned copy because
            // this constructor creates new ones.
            return new Station(Id, EmpireId, Position, Name, DockingRestriction, mods, new UnitProducer(this), Level, new ResourceHandler());
        }

        [BsonIgnore]
        public bool IsCapital //since this is used in client as of right now
        {
            get
            {
                // Read once because Empire performs a lookup on every access.
                var empire = Empire;
                return empire != null && empire.CapitalId == Id;
            }
        }

        [BsonIgnore]
        public Empire Empire
        {
            get { return EmpireManager.Get(EmpireId); }
        }
        [BsonIgnore]
        public Player Owner
        {
            get
            {
                var empire = Empire;
                return empire == null ? null : empire.Ruler;
            }
        }

        [BsonIgnore]
        public virtual Cell Cell => Cell.At(Position);

        public void SetName(string newName)
        {
            Name = newName;
        }

        #region Stats

        [BsonIgnore]
        public IEnumerable<Effect> Effects
        {
            get
            {
                return Cards.AllEffects.Concat(BuildingHandler.GetEffects());
            }
        }

        [BsonIgnore]
        public IStats BaseStats
        {
            get
            {
                return new Stats()
                {
                    BaseStats = StationRules.GetBaseStats(Level, IsCapital),
                    Modifiers = BaseModifiers
                };
            }
        }

        [BsonElement("_bMods")]
        private StatModifiers BaseModifiers
        {
            get
            {
                if (_baseModifiers == null)
                    _baseModifiers = new StatModifiers();
                return _baseModifiers;
            }
            // Once set, later assignments update the existing instance in place rather than
            // replacing it, so any holder of the old reference sees the change.
            set
            {
                if (_baseModifiers == null)
                    _baseModifiers = value;
                else
                    _baseModifiers.Update(value);
            }
        }

        public void SetBaseModifiers(StatModifiers modifiers)
        {
            // Unlike the property setter, this replaces the instance outright.
            _baseModifiers = modifiers;
        }

        [BsonIgnore]
        public virtual IStats Stats
        {
            get
            {
                return new StationStats(this, GetEffects);
            }
        }

        [BsonIgnore]
        public double SignalInterference
        {
            get { return Stats[Attrib.STAT_SIGINT]; }
        }

        
        [BsonIgnore]
        public double InfluenceYieldContribution // Known also as Level XP Yield
        {
            get
            {
                var stats = Stats;
                // Sum of production-related stats plus the building value; this drives the
                // effective level and XP yield.
                return
                    stats[Attrib.PROD_SPG] +
                    BuildingHandler.GetValue() +
                    stats[Attrib.OP_PROD_SPG] +
                    stats[Attrib.STAT_PROD_SPG]; // Give back Station Test's OP_PROD_SPG   
            }
        }

        
        /// <summary>
        /// The EMPIRE_XP_YIELD modifier is applied on top of the influence yield contribution.
        /// </summary>
        [BsonIgnore]
        public double XpYield => new StationStats(this, GetEffects).GetModifier(Attrib.EMPIRE_XP_YIELD).GetModified(InfluenceYieldContribution);

        [BsonIgnore]
        public int StackingLimit => (int) Stats[Attrib.STAT_OCT];

        /// <summary>
        /// Penalty grows by 0.10 for each serviced fleet beyond StackingLimit and is never
        /// negative. Example: 7 fleets at the station with a limit of 5 gives 0.10 * 2 = 0.20; 3
        /// fleets gives 0.
        /// </summary>
        [BsonIgnore]
        public double StackingPenalty => OvercrowdingPenaltyPerFleetBeyondLimit*Math.Max(FleetsServiced.Count() - StackingLimit, 0);

        #endregion

        public bool CanHandle(UnitType type)
        {
            var req = UnitRules.GetDefinition(type);
            foreach (var id in req.RequiredBuildings)
            {
                if (!BuildingHandler.IsOperational(id))
                    return false;
            }
            foreach (var outpostRequired in req.RequiredOutposts)
            {
                // Any operational outpost of the required type satisfies the requirement.
                var outpost = Outposts.FirstOrDefault(x => x.OPType == outpostRequired && x.IsOperational);
                if (outpost == null || !outpost.IsOperational)
                    return false;
            }
            foreach (var cardRequired in req.RequiredCards)
            {
                // Every required card must be among the attached cards; any missing one fails the
                // check.
                if (Cards.AllCards.All(c => c.ID != cardRequired))
                    return false;
            }

            return true;
        }

        public bool CanHandle(int buildingTypeId)
        {
            return BuildingHandler.CanBuild(buildingTypeId);
        }

        public virtual bool CanHandle(OutpostType type)
        {
            // Verify that this outpost type is enabled
            if (XOutpostType.IsDisabled(type))
                return false;

            var oDef = OutpostRules.GetDefinition(type);
            if (oDef == null)
                return false;
            foreach (var bReq in oDef.RequiredBuildings)
            {
                // Both the requirement level and the operational state of each required building
                // must hold.
                if (!BuildingHandler.MeetsRequirements(bReq))
                    return false;
                if (!BuildingHandler.IsOperational(bReq.Id))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Structure types share OutpostType's numbering, so this asks the same as the OutpostType
        /// form.
        /// </summary>
        public bool CanBuild(StructureType type)
        {
            return CanBuild((OutpostType)type);
        }

        public bool CanBuild(OutpostType type)
        {
            // No to disabled outposts
            if (XOutpostType.IsDisabled(type))
                return false;

            // First, check if technology indicates we can build it
            var maxOfOutpostType = MaxOfType(type);
            // Zero covers disabled types and types whose building requirements are not met, since
            // MaxOfType returns 0 for both.
            if (maxOfOutpostType == 0)
                return false;

            // Cap limitation
            return CountOutpostsOfType(type) < maxOfOutpostType;
        }  

        public int CountOutpostsOfType(OutpostType type)
        {
            return this.Outposts.Count(o => o.OPType == type);
        }

        public int MaxOfType(OutpostType type)
        {
            // No to disabled outposts
            if (XOutpostType.IsDisabled(type))
                return 0;

            // Checked before reading the definition, so oDef is known to be non-null below.
            if (!CanHandle(type))
                return 0;

            // Every allowed outpost type starts at one; the count attribute adds its floored
            // value. Example: a stat of 2.7 gives 1 + 2 = 3.
            double total = 1;
            var oDef = OutpostRules.GetDefinition(type);
            // PLACEHOLDER_ATTRIBUTE means the type has no count stat, so the maximum stays at one.
            if (oDef.CountAttribute != Attrib.PLACEHOLDER_ATTRIBUTE)
                total += (int) Math.Floor(this.Stats[oDef.CountAttribute]);
            return (int)total;
        }

        #region Supplying

        [BsonIgnore]
        public virtual bool IsOutOfSupply
        {
            get { return CurrentDeuterium <= 0; }
        }

        #endregion

        /// <summary>
        /// Updates Upkeep to reflect all supported entities. This is invalid until reinitialized
        /// </summary>
        public void UpdateUpkeep()
        {
            var total = BuildingHandler.GetBuildings().Sum(b => b.Upkeep);
            total += this.Outposts.Sum(o => o.Upkeep);
            total += Fleets.Sum(f => f.Upkeep);
            Upkeep = total;
        }

        #region Economics

        public void UpdateResourceCap()
        {
            var cap = new StationResourceCalculator(this).ResourceCap;
            ResourceHandler.SetCapacity(cap);
        }

        public void UpdateResourceProduction()
        {
            var calc = new StationResourceCalculator(this);

            // Conversion rate is capped by the lowest resource produced before any labor
            // conversion, then by MaxConversionRate, so the final rate never exceeds either bound.
            // The lowest value is truncated to int when it lowers the rate.
            var lowest = calc.TotalProductionWithoutLaborConversionModifier.LowestResource;
            if (lowest < ConversionRate)
            {
                DebugLogger.Log(string.Format("lowest resource: {0}, ConversionRate: {1}", lowest, ConversionRate));
                ConversionRate = (int)lowest;
            }
            if (MaxConversionRate < ConversionRate)
                ConversionRate = MaxConversionRate;

            // Production is read after ConversionRate has been clamped above, because
            // TotalProduction includes the labor conversion.
            var production = calc.TotalProduction;
            ResourceHandler.SetProduction(production);
        }

        #endregion

        #region Level

        public bool CanUpgrade()
        {
            // Upgrade needs room under both the rules' MaxLevel and the level the current
            // influence yield supports.
            return Level < StationRules.Current.MaxLevel && Level < CalculateEffectiveLevel();
        }

        /// <summary>
        /// Updates to match effective level
        /// </summary>
        public void UpdateLevel()
        {
            var newLevel = CalculateEffectiveLevel();

            // Compare against effective level
            // While setting the station level to any value is impossible, it's possible with struct reconfig (i.e. can only remove current buildings and not build new ones)
            // Make sure to set the station level anyway after reconfig
            // Fix a bug where removing buildings would not affect the effective level
            SetLevel(newLevel);
        }

        public void Upgrade()
        {
            SetLevel(Level + 1);
        }

        public void SetLevel(int level)
        {
            Level = level;
        }

        [BsonIgnore]
        public int BuildingTier => CalculateEffectiveLevel().OrAtMost(Level);

        /// <summary>
        /// Level indexes BuildingSlotsPerLevel directly; a Level outside that table throws.
        /// </summary>
        [BsonIgnore]
        public int BuildingSlots => StationRules.Current.BuildingSlotsPerLevel[Level];

        /// <summary>
        /// Can go negative if reserved slots exceed the slots of the current level, for example
        /// after the level drops.
        /// </summary>
        [BsonIgnore]
        public int BuildingSlotsRemaining => BuildingSlots - BuildingHandler.GetReservedSlotTotal();

        [BsonIgnore]
        public int EffectiveLevel => CalculateEffectiveLevel();

        #endregion

        #region Influence

        [BsonIgnore]
        public double ClaimStrength => Stats[Attrib.S_CLAIMSTR]; // Using the Base modifiers from Empire Yield modifies the InfluenceStrength of Outposts


        /// <summary>
        /// Indicates how far this object claims outward until influence becomes minimal
        /// </summary>

        [BsonIgnore]
        public int ClaimRadius => Level;

        /// <summary>
        /// Determines the correct level to use from the current influence
        /// </summary>
        /// <returns></returns>
        public int CalculateEffectiveLevel()
        {
            var influenceYield = InfluenceYieldContribution;
            var influenceLevelModifier = Stats[Attrib.STAT_INFLTHRESH];
            return StationRules.CalculateEffectiveLevel(influenceYield, influenceLevelModifier);
        }

        public double GetNextLevelThreshold(int radius)
        {
            var modifier = Stats[Attrib.STAT_INFLTHRESH];
            return StationRules.GetNextLevelThreshold(radius, modifier);
        }

        [BsonIgnore]
        public virtual StructureType Type
        {
            get
            {
                if (Level >= 3)
                    return StructureType.StationVersion3;
                if (Level >= 2)
                    return StructureType.StationVersion2;
                if (Level >= 1)
                    return StructureType.StationVersion1;
                return StructureType.StationVersion0;
            }
        }

        [BsonIgnore]
        public Influence Influence
        {
            get
            {
                return _influence;
            }
        }

        [BsonIgnore]
        public virtual IEnumerable<HexIndex> InfluenceArea
        {
            get
            {
                // The claim circle is extended with each Fortress's own area; Distinct removes
                // cells counted twice where areas overlap.
                var r = Position.GetArea(ClaimRadius).ToList();
                if (this.Outposts.Any(x => x.OPType == OutpostType.Fortress))
                {
                    var fortRs = this.Outposts.OfType<Fortress>().SelectMany(x => x.InfluenceArea);
                    r.AddRange(fortRs);
                }
                return r.Distinct();
            }
        }

        #endregion
        
        public void UpdateInfluence()
        {
            // Influence is only a snapshot; it stays null until this runs and does not follow
            // later level or stat changes.
            _influence = new Influence(ClaimRadius, (int) ClaimStrength);
        }

        // Gotta be named this. Guh.
        public StationCardContainer Cards => _cardContainer ?? (_cardContainer = new StationCardContainer(this));

        #region Buildings

        /// <summary>
        /// Handler for Buildings and Building Effects
        /// </summary>
        [BsonIgnore]
        public BuildingHandler BuildingHandler
        {
            get { return _buildingHandler ?? (_buildingHandler = new BuildingHandler(this)); }
            set { _buildingHandler = value; }
        }

        #endregion

        #region Unit Production

        /// <summary>
        /// Instantiates the garrison for this station
        /// </summary>
        public void SetGarrison(UnitProducer garrison)
        {
            Garrison = garrison;
        }

        public void SetGarrisonUnitCount(UnitType type, int count)
        {
            Garrison.SetUnitCount(type, count);
        }

        #endregion

        #region Fleets

        /// <summary>
        /// All fleets associated with this Station
        /// </summary>
        [BsonIgnore]
        public IEnumerable<Fleet> Fleets
        {
            get
            {
                return FleetManager.GetFor(this);
            }
        }

        /// <summary>
        /// Fleets serviced by this station
        /// </summary>
        [BsonIgnore]
        public IEnumerable<Fleet> FleetsServiced
        {
            get
            {
                return FleetManager.At(Position);
            }
        }

        /// <summary>
        /// Fleets that can be serviced by this station before 
        /// </summary>
        [BsonIgnore]
        public int MaxFleetCount => (int) Stats[Attrib.STAT_FLEETLIM];

        /// <summary>
        /// How efficient the fleets serviced near this station perform
        /// </summary>
        [BsonIgnore]
        public double LogisticEfficiency => Stats[Attrib.STAT_SUPPLEFF];

        #endregion

        #region Outposts

        /// <summary>
        /// All outposts around or attached to this station
        /// </summary>
        [BsonIgnore]
        public IEnumerable<Outpost> Outposts => OutpostManager.GetOutpostsFor(this);

        #endregion

        #region Economics

        /// <summary>
        /// The total production per unit of time
        /// </summary>
        [BsonIgnore]
        public DynamicResource Production => ResourceHandler.Production;

        /// <summary>
        /// The maximum amounts for each resource type
        /// </summary>
        [BsonIgnore]
        public double ResourceCap => ResourceHandler.Capacity;

        [BsonElement("_lcr")]
        public int ConversionRate { get; set; }

        [BsonIgnore]
        public int MaxConversionRate => (int)Stats[Attrib.STAT_MAX_LABOR_CONVERSION_RATE];

        [BsonIgnore]
        public int ConversionRatio => (int) Stats[Attrib.STAT_LABOR_CONVERSION_RATIO];

        public DynamicResource CurrentResources => ResourceHandler.ResourcesNow;

        [BsonIgnore]
        public DynamicResource ResourcesHidden
        {
            get
            {
                var hiddenAmount = Stats[Attrib.STAT_RESHIDDEN];
                // The first argument is deuterium, which gets no hidden amount.
                return new DynamicResource(0, hiddenAmount, hiddenAmount, hiddenAmount); // Deuterium is hidden by default
            }
        }

        public DynamicResource VisibleResources
        {
            get
            {
                var hiddenAmount = Stats[Attrib.STAT_RESHIDDEN];
                var resources = CurrentResources;
                var metals = Math.Max(0, resources.Metals - hiddenAmount);
                var gases = Math.Max(0, resources.Gases - hiddenAmount);
                var crystals = Math.Max(0, resources.Crystals - hiddenAmount);
                // Deuterium is passed through unhidden here; the other three resources each lose
                // the hidden amount, floored at zero. Example: 500 metals with 200 hidden shows
                // 300; 150 metals shows 0.
                return new DynamicResource(resources.Deuterium, metals, gases, crystals); // Deuterium hiding takes precedence over general hiding without having to add up the two
            }
        }

        /// <summary>
        /// The amount of deuterium produced, per unit of time, not including consumption
        /// </summary>
        [BsonIgnore]
        public double CurrentDeuterium => ResourceHandler.Production.Deuterium - Upkeep;

        public virtual bool Affords(DynamicResource resources)
        {
            // Deuterium is left out of the affordability check, so costs are judged on the other
            // resources only.
            return ResourceHandler.Affords(resources.ExceptDeuterium);
        }

        public void Deposit(DynamicResource resources)
        {
            ResourceHandler.Modify(resources, false);
        }

        public void Withdraw(DynamicResource resources)
        {
            // Withdrawal is a deposit of the negated amount.
            ResourceHandler.Modify(-resources, false);
        }

        #endregion

        public virtual IEnumerable<Effect> GetEffects() // Mutable/Observable Effects
        {
            var effects = new List<Effect>();
            var internalEffects = GetInternalEffects();
            effects.AddRange(internalEffects);
            // Outposts come from the manager and may be null, so only internal effects are
            // returned then.
            if (this.Outposts != null) // This is likely to be the case serverside given how this is set
                effects.AddRange(this.Outposts.SelectMany(o => o.Effects));
            return effects;
        }

        public IEnumerable<Effect> GetInternalEffects()
        {
            if (BuildingHandler == null)
                return EmptySequence.Of<Effect>();
            return Cards.AllEffects.Concat(BuildingHandler.GetEffects());
        }

        public virtual IEnumerable<Effect> GetEffectsAtRange(EffectRange range)
        {
            return this.GetEffects().Where(e => range == e.Range);
        }

        public virtual IEnumerable<Effect> GetEffectsAtRange(EffectRange range, EffectTarget target)
        {
            foreach (var e in GetEffectsAtRange(range))
            {
                // A target that is a subtype of the effect's target also matches.
                if (target == e.Target || target.IsSubTypeOf(e.Target))
                    yield return e;
            }
        }

        #region Implementation of IVisionTower

        /// <summary>
        /// Whether or not this station can see at the given layer.
        /// </summary>
        /// <param name="layer">The layer to see.</param>
        /// <returns>Whether or not the given layer is visible to the tower.</returns>
        public bool CanSee(VisionLayer layer)
        {
            // Only the capital sees the NeighborhoodWatch layer; every station sees System and
            // Movement.
            if (layer == VisionLayer.NeighborhoodWatch)
                return IsCapital;
            return layer == VisionLayer.System || layer == VisionLayer.Movement;
        }

        /// <summary>
        /// See GetMaxRadius; this depends on the type of vision layer.
        /// </summary>
        /// <param name="layer">The layer to get the radius for.</param>
        /// <returns>How far away (in RootHexes> the station can see, at maximum, for this layer.</returns>
        public int GetRadius(VisionLayer layer)
        {
            // Capital neighborhood vision has a fixed radius of 20 regardless of level.
            if (layer == VisionLayer.NeighborhoodWatch && IsCapital)
                return 20;
            if (layer == VisionLayer.System || layer == VisionLayer.Movement)
                return ClaimRadius;
            return 0;
        }

        public int GetMaxRadius(VisionLayer layer)
        {
            if (layer == VisionLayer.NeighborhoodWatch && IsCapital)
                return 20;
            // The reported maximum for System and Movement is a fixed 3, independent of the
            // current level.
            if (layer == VisionLayer.System || layer == VisionLayer.Movement)
                return 3;
            return 0;
        }

        public double GetScanStrength(VisionLayer layer)
        {
            if (layer == VisionLayer.NeighborhoodWatch && IsCapital)
                return 1;
            if (layer == VisionLayer.System || layer == VisionLayer.Movement)
                return Stats[Attrib.STAT_SCANSTR];
            return 0;
        }

        public double GetScanStrengthAt(VisionLayer layer, HexIndex position) // What scan would the tower produce at the given location
        {
            if (!CanSee(layer))
                return 0;
            // Sensor doesn't reveal at far-away places.
            if (Position.DistanceTo(position) <= GetRadius(layer))
                return GetScanStrength(layer);
            return 0;
        }

        #endregion

        #region IFreighter implementation

        /// <summary>
        /// Return the freighter capacity (number of cards) of all freighters belonging to this entity
        /// </summary>
        [BsonIgnore]
        public int FreighterCapacity => (int) Stats[Attrib.STAT_FREIGHTCOUNT];
        #endregion

        #region UpdateSettings

        public void UpdateSettings(StationSettings settings)
        {
            this.ConversionRate = settings.ConversionRate;
            this.DockingRestriction = settings.DockingRestriction;
        }

        #endregion

        #region IHarvester

        public HarvestValue GetHarvestValue()
        {
            return HarvestValueHelper.GetHarvestValue(GetHarvestedCells());
        }

        public IEnumerable<Cell> GetHarvestedCells()
        {
            // Only cells this station's owner can harvest are kept, whereas GetAllPotentialCells
            // ignores ownership.
            return HarvestValueHelper.GetLocalHarvestCellsFor(Cell, Owner, GetHarvestRadius());
        }

        public IEnumerable<Cell> GetAllPotentialCells()
        {
            return HarvestValueHelper.GetLocalHarvestCells(Cell, GetHarvestRadius());
        }

        public int GetHarvestRadius()
        {
            // The stat is truncated to a whole radius, so 2.9 gives 2.
            return (int)Stats[Attrib.STAT_LOCAL_HARVEST_RADIUS];
        }

        #endregion

        public override string ToString()
        {
            // Owner may be null when the empire is not loaded.
            return string.Format("Station [{0}, {1}, {2}]", Id, Owner != null ? this.Owner.Name : "(Unknown owner)", Position);
        }


    }
}
