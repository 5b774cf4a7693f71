/*
 * Holds the combat record of one stack of ships and stores it with short BSON element names. It
 * keeps the ship count at combat start, per-ship base stats and running totals of damage and
 * suppression received, and derives everything else from these. Remaining ships are the start
 * count minus floor(damage / per-ship HP). Suppressed ships are floor(suppression / per-ship HP),
 * capped at the remaining count. Active ships are remaining minus suppressed, and each firepower
 * value is its base times active ships. DealRegularDamage and DealSuppressionDamage add this
 * unit's share of a side-wide hit and record how much the count changed in that round.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Starborne.GameRules.Units;
namespace Starborne.Commons.Combat.Units {
    public abstract class ACombatUnit : ICombatUnit {
        [BsonElement("_oId"   )] protected short    _ownerId;
        [BsonElement("_capital")] protected bool    _isCapitalShip;
        [BsonElement("_pCount")] protected int      _previousShipCount;
        [BsonElement("_trdmg" )] protected double   _totalDamageReceived;
        [BsonElement("_trsdmg")] protected double   _totalSuppressionReceived;
        [BsonElement("_oos"   )] protected bool     _isOutOfSupply;
        [BsonElement("_bof"   )] protected double   _baseOffenseFirepower;
        [BsonElement("_bdf"   )] protected double   _baseDefenseFirepower;
        [BsonElement("_bcf"   )] protected double   _baseCapitalFirepower;
        [BsonElement("_bsf"   )] protected double   _baseSuppressionFirepower;
        [BsonElement("_bbf"   )] protected double   _baseBombardmentFirepower;
        [BsonElement("_bbd"   )] protected double   _baseBombingDamage;
        [BsonElement("_bsi"   )] protected double   _baseStationInvasion;
        [BsonElement("_bsdm"  )] protected int      _baseSuppressionDurationModifier;
        [BsonElement("_besdm" )] protected int      _baseEnemySuppressionDurationModifier;
        [BsonElement("_bhp"   )] protected double   _baseHitPoints;
        [BsonElement("_bc"    )] protected double   _baseCargo;
        [BsonElement("_bxpv"  )] protected int      _baseXpValue;
        [BsonElement("_s"     )] protected int      _shieldValue;
        [BsonElement("_suppressable")] protected bool _hasSuppressionImmunity;

        /// <summary>
        /// Id and the three round counters are not stored, so a reloaded unit has them at their
        /// defaults.
        /// </summary>
        [BsonIgnore]           public    virtual int Id { get; protected set; }
        [BsonElement("_xp")]   public    int         ExperienceGained { get; set; }
        [BsonElement("_type")] public    UnitType    Type { get; protected set; }
        [BsonElement("_tdmgd")] public   double      TotalDamageDealt { get; set; }

        /// <summary>
        /// Capital status is fixed from the unit type at construction and never changes afterwards.
        /// </summary>
        protected ACombatUnit(short ownerId, UnitType type, int shipCount, bool isOutOfSupply) {
            _ownerId   = ownerId;
            Type       = type;
            _isCapitalShip = XUnitType.IsCapital(type);

            _previousShipCount = shipCount;
            _isOutOfSupply     = isOutOfSupply;
        }
        /// <summary>
        /// Out-of-supply status comes from the unit's station, and all per-ship base stats are
        /// copied from the unit.
        /// </summary>
        protected ACombatUnit(Unit unit) : this(unit.Owner.Id, unit.Type, unit.Count, unit.Station.IsOutOfSupply) {
            SetAttributes(unit);
        }
        protected void SetAttributes(Unit unit) {
            _baseOffenseFirepower            = unit.BaseOffenseFirepower;
            _baseDefenseFirepower            = unit.BaseDefenseFirepower;
            _baseSuppressionFirepower        = unit.BaseSuppressionFirepower;
            _baseBombardmentFirepower        = unit.BaseBombardmentFirepower;
            _baseCapitalFirepower            = unit.BaseCapitalFirepower;
            _baseBombingDamage               = unit.BaseBombDamage;
            _baseSuppressionDurationModifier = unit.RoutDuration;
            _baseEnemySuppressionDurationModifier = unit.EnemyRoutModifier;
            _baseHitPoints = unit.BaseHitPoints;
            _baseCargo     = unit.BaseCargo;
            _baseXpValue   = unit.BaseXpValue;
            _shieldValue   = unit.Shields;
            _hasSuppressionImmunity = unit.HasSuppressionImmunity;
        }
        /// <summary>
        /// Builds a copy that carries the same stats and damage dealt but new received totals;
        /// ExperienceGained and the round counters are not copied and start fresh.
        /// </summary>
        protected ACombatUnit(ACombatUnit combatUnit, double totalDamageReceived, double totalSuppressionReceived)
            : this(combatUnit._ownerId, combatUnit.Type, combatUnit._previousShipCount, combatUnit.IsOutOfSupply) {

            _previousShipCount = combatUnit._previousShipCount;

            TotalDamageDealt            = combatUnit.TotalDamageDealt;
            _totalDamageReceived        = totalDamageReceived;
            _totalSuppressionReceived   = totalSuppressionReceived;
            _baseOffenseFirepower       = combatUnit._baseOffenseFirepower;
            _baseDefenseFirepower       = combatUnit._baseDefenseFirepower;
            _baseCapitalFirepower       = combatUnit._baseCapitalFirepower;
            _baseSuppressionFirepower   = combatUnit._baseSuppressionFirepower;
            _baseBombardmentFirepower   = combatUnit._baseBombardmentFirepower;
            _baseBombingDamage          = combatUnit._baseBombingDamage;
            _baseStationInvasion        = combatUnit._baseStationInvasion;
            _baseSuppressionDurationModifier      = combatUnit._baseSuppressionDurationModifier;
            _baseEnemySuppressionDurationModifier = combatUnit._baseEnemySuppressionDurationModifier;
            _baseHitPoints      = combatUnit._baseHitPoints;
            _baseCargo          = combatUnit._baseCargo;
            _baseXpValue        = combatUnit._baseXpValue;
            _shieldValue        = combatUnit._shieldValue;
            _hasSuppressionImmunity = combatUnit._hasSuppressionImmunity;
        }

        public bool   IsCapitalShip { get { return _isCapitalShip; } }
        public short  OwnerId       { get { return _ownerId;       } }
        public Player Owner         { get { return PlayerManager.Number(_ownerId);  } }

        /// <summary>
        /// Firepower and bombing values are scaled by active ships, cargo by remaining ships, and
        /// XP by the start count. Suppression-duration modifiers are returned unscaled,
        /// OP_HITPOINTS gives the stack's current HP, and any other attribute gives 0.
        /// </summary>
        public double GetAttributeWithCount(Attrib attribute) {
            switch (attribute) {
                case Attrib.UNIT_OFFENSE_FIREPOWER: return OffenseFirepower;
                case Attrib.UNIT_DEFENSIVE_FIREPOWER: return DefenseFirepower;
                case Attrib.UNIT_CAPITAL_FIREPOWER: return CapitalFirepower;
                case Attrib.UNIT_SUPPRESSION_FIREPOWER: return SuppressionFirepower;
                case Attrib.UNIT_BOMBARDMENT_FIREPOWER: return BombardmentFirepower;
                case Attrib.UNIT_BOMB: return BombingDamage;
                case Attrib.UNIT_SUPPRESSED_DURATION: return SuppressionDurationModifier;
                case Attrib.UNIT_ENEMY_SUPPRESSED_DURATION: return EnemySuppressionDurationModifier;
                case Attrib.OP_HITPOINTS: return CurrentHitPoints;
                case Attrib.UNIT_CARGO: return Cargo;
                case Attrib.UNIT_XPVAL: return TotalXpValue;
                default: return 0;
            }
        }
        /// <summary>
        /// Writes the per-ship base value and returns what was stored. Duration modifiers and XP
        /// are truncated to int, so 2.7 stores and returns 2. OP_HITPOINTS sets per-ship base HP,
        /// whereas the getter reports current total HP. Unlisted attributes change nothing and
        /// return 0.
        /// </summary>
        public double SetBaseAttribute(Attrib attribute, double value) {
            switch (attribute) {
                case Attrib.UNIT_OFFENSE_FIREPOWER: return _baseOffenseFirepower = value;
                case Attrib.UNIT_DEFENSIVE_FIREPOWER: return _baseDefenseFirepower = value;
                case Attrib.UNIT_CAPITAL_FIREPOWER: return _baseCapitalFirepower = value;
                case Attrib.UNIT_SUPPRESSION_FIREPOWER: return _baseSuppressionFirepower = value;
                case Attrib.UNIT_BOMBARDMENT_FIREPOWER: return _baseBombardmentFirepower = value;
                case Attrib.UNIT_BOMB: return _baseBombingDamage = value;
                case Attrib.UNIT_SUPPRESSED_DURATION: return _baseSuppressionDurationModifier = (int)value;
                case Attrib.UNIT_ENEMY_SUPPRESSED_DURATION: return _baseEnemySuppressionDurationModifier = (int)value;
                case Attrib.OP_HITPOINTS: return _baseHitPoints = value;
                case Attrib.UNIT_CARGO: return _baseCargo = value;
                case Attrib.UNIT_XPVAL: return _baseXpValue = (int)value;
                default: return 0;
            }
        }
        /// <summary>
        /// With base 4, a start count of 5, per-ship HP 10, damage 23 and suppression 15, remaining
        /// is 3 and suppressed is 1. That leaves 2 active ships and an offense firepower of 8.
        /// </summary>
        public double OffenseFirepower      { get { return _baseOffenseFirepower     * CountActive; } }
        public double DefenseFirepower      { get { return _baseDefenseFirepower     * CountActive; } }
        public double SuppressionFirepower  { get { return _baseSuppressionFirepower * CountActive; } }
        public double CapitalFirepower      { get { return _baseCapitalFirepower     * CountActive; } }
        public double BombardmentFirepower  { get { return _baseBombardmentFirepower * CountActive; } }
        public double BombingDamage         { get { return _baseBombingDamage        * CountActive; } }
        public double StationInvasion       { get { return _baseStationInvasion      * CountActive; } }
        public int    SuppressionDurationModifier        { get { return _baseSuppressionDurationModifier;        } }
        public int    EnemySuppressionDurationModifier   { get { return _baseEnemySuppressionDurationModifier;   } }
        public int ShieldValue { get { return _shieldValue; } }

        public double BaseHitPoints { get { return _baseHitPoints; } }

        /// <summary>
        /// Total stack HP at the start minus damage taken, floored at 0: 5 ships of 10 HP with 23
        /// damage gives 27.
        /// </summary>
        public double CurrentHitPoints {
            get { return (TotalDamageReceived > PreviousHitPoints) ? (0) : (PreviousHitPoints - TotalDamageReceived); }
        }
        public double PreviousHitPoints { get { return _baseHitPoints * _previousShipCount; } }
        /// <summary>
        /// Cargo counts suppressed ships as well, since they still remain.
        /// </summary>
        public double Cargo             { get { return _baseCargo * CountRemaining; } }
        public int    BaseXpValue       { get { return _baseXpValue; } }
        public int    TotalXpValue      { get { return _baseXpValue * _previousShipCount; } }

        public bool   HasSuppressionImmunity { get { return _hasSuppressionImmunity; } }

        /// <summary>
        /// Damage that only partly covers a ship's HP destroys nothing: 23 damage against 10 HP per
        /// ship removes 2 ships, not 2.3.
        /// </summary>
        public int CountRemaining {
            get {
                double count = _previousShipCount - Math.Floor(TotalDamageReceived / _baseHitPoints);
                return (count < 0) ? 0 : (int)(count);
            }
        }
        /// <summary>
        /// The cap keeps destroyed ships from also counting as suppressed, so suppressed never
        /// exceeds remaining.
        /// </summary>
        public int CountSuppressed {
            get {
                double count = Math.Floor(_totalSuppressionReceived / _baseHitPoints);
                if (count > CountRemaining) { count = CountRemaining; }
                return (int)count;
            }
        }
        public int CountActive {
            get {
                int count = CountRemaining - CountSuppressed;
                return (count <= 0) ? 0 : count;
            }
        }
        public int CountDestroyed {
            get { return _previousShipCount - CountRemaining; }
        }

        public int PreviousCount { get { return _previousShipCount; } }
        /// <summary>
        /// Each round counter is overwritten by the damage calls, or decremented by
        /// RecoverFromSuppression in the case of RoundsRemainingSuppressed.
        /// </summary>
        [BsonIgnore] public int RoundLosses { get; set; }
        [BsonIgnore] public int RoundSuppressed { get; set; }
        [BsonIgnore] public int RoundsRemainingSuppressed { get; set; }

        public bool IsDestroyed {
            get { return CountRemaining <= 0; }
        }
        public double TotalDamageReceived {
            get { return _totalDamageReceived; }
        }
        public double TotalSuppressionReceived {
            get { return _totalSuppressionReceived; }
        }
        public bool IsOutOfSupply { get { return _isOutOfSupply; } }
        /// <summary>
        /// Shield reduction scales with the number of enemies and with this unit's share of its
        /// side's HP, rounded up. With shield 2, 3 enemies and a 0.25 share, this gives ceil(1.5) =
        /// 2.
        /// </summary>
        public double GetDamageToReduce(int totalEnemies, double unitHpRatio) {
            if (_shieldValue <= 0) { return 0; }
            return Math.Ceiling(_shieldValue * totalEnemies * unitHpRatio);
        }
        public void DealRegularDamage(double regularDamageDealt, double capitalDamageDealt, double totalSideHp, int totalEnemies) {
            if (totalSideHp <= 0) { return; }

            // The side-wide hit is spread by HP share, so a unit with 27 of its side's 108 HP
            // takes a quarter of it.
            double unitHpRatio = CurrentHitPoints / totalSideHp;
            double reduceDmg = GetDamageToReduce(totalEnemies, unitHpRatio);
            double damage = regularDamageDealt - reduceDmg;

            if (damage < 0) { damage = 0; }
            // Capital damage is added after the shield reduction and only for capital ships. With
            // regular 40, shield reduction 2 and capital 10, the total is 48, and 48 × 0.25 = 12
            // is added.
            if (IsCapitalShip && capitalDamageDealt > 0) {
                damage += capitalDamageDealt;
            }

            int countBeforeDamage = CountDestroyed;
            _totalDamageReceived += damage * unitHpRatio;
            // The running total is rounded up after every hit, so 12.2 becomes 13 and fractions
            // never carry over as partial damage.
            _totalDamageReceived = Math.Ceiling(_totalDamageReceived);
            // Ships destroyed by this hit alone, measured as the change in the destroyed count.
            RoundLosses = CountDestroyed - countBeforeDamage;
        }
        public void DealSuppressionDamage(double suppressionDealt, double totalSideHp) {
            // Capital ships, immune units and a side with no HP return before anything changes, so
            // RoundSuppressed keeps its earlier value.
            if (IsCapitalShip || HasSuppressionImmunity || totalSideHp <= 0) { return; }

            double unitHpRatio = CurrentHitPoints / totalSideHp;
            int countBeforeDamage = CountSuppressed;
            // Suppression also uses the HP share: 20 suppression at a 0.25 share adds 5, which is
            // then rounded up like damage.
            _totalSuppressionReceived += suppressionDealt * unitHpRatio;
            _totalSuppressionReceived = Math.Ceiling(_totalSuppressionReceived);
            RoundSuppressed = (CountSuppressed - countBeforeDamage);
        }
        /// <summary>
        /// Once the countdown reaches zero or below, all suppression is cleared at once, so every
        /// suppressed ship becomes active in the same step.
        /// </summary>
        public void RecoverFromSuppression() {
            RoundsRemainingSuppressed--;
            if (RoundsRemainingSuppressed <= 0) {
                ClearSuppressed();
            }
        }
        /// <summary>
        /// Resetting the total to zero sets CountSuppressed to 0, which restores firepower for the
        /// whole remaining stack.
        /// </summary>
        public void ClearSuppressed() {
            RoundsRemainingSuppressed = 0;
            _totalSuppressionReceived = 0;
        }
    }
}
