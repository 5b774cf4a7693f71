/*
 * Builds the working state of one combat. The constructor stores the structure and unit lists and
 * sorts each side's units into role lists by the firepower they have. It then sets the attack and
 * defense modifiers, folds the outposts into fixed firepower sums and the best fortress bonus, and
 * fixes the size ratios and hit point totals. Each round the caller runs the Update methods, which
 * reset and re-sum a side's firepower, apply modifiers and credit each unit's TotalDamageDealt.
 * UpdateDefenderSuppressionFirepower adds to the defense total that
 * UpdateDefenderEngagementFirepower resets, so the order of those calls matters.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Prosper.Entities.Outposts;
using Starborne.Commons.Combat.CombatStates.Deltas;
using Starborne.Commons.Combat.Structures;
using Starborne.Commons.Combat.Units;
using Starborne.GameRules.Units;

namespace Starborne.Commons.Combat.CombatStates
{
    public class CombatState : ACombatState
    {
        /// <summary>
        /// SuppressionModifier scales with this round number; nothing in this class changes it, so
        /// the caller advances it.
        /// </summary>
        public int Round;

        /// <summary>
        /// These clamped ratios are set once in Setup, stored under short BSON element names and
        /// exposed through the SizeRatio properties.
        /// </summary>
        [BsonElement("aRat")] private double _sizeRatioOfAttackers;
        [BsonElement("dRat")] private double _sizeRatioOfDefenders;

        /// <summary>
        /// SetupAttackerSide and SetupDefenderSide fill these role lists. A unit can sit in several
        /// lists because each firepower check is independent.
        /// </summary>
        public List<BombingCombatUnit> AttackingBombers = new List<BombingCombatUnit>();
        public List<ACombatUnit> AttackingSuppressors = new List<ACombatUnit>();
        public List<ACombatUnit> AttackingBombarders = new List<ACombatUnit>();
        public List<ACombatUnit> AttackingRouters = new List<ACombatUnit>();

        public List<ACombatUnit> DefendingSuppressors = new List<ACombatUnit>();
        public List<ACombatUnit> DefendingBombarders = new List<ACombatUnit>();
        public List<ACombatUnit> DefendingRouters = new List<ACombatUnit>();

        /// <summary>
        /// A list of structures that are defending this location
        /// </summary>
        public List<OutpostCombatParticipant> ParticipatingOutposts = new List<OutpostCombatParticipant>();

        /// <summary>
        /// Setup runs in full on construction. Each outpost sequence is enumerated once, and
        /// foreach throws on a null sequence.
        /// </summary>
        public CombatState(ACombatStructure structure, List<ACombatUnit> attackers, List<ACombatUnit> defenders,
            IEnumerable<MissileBattery> missileBatteries, IEnumerable<NavyBase> navyBases, IEnumerable<Fortress> fortresses)
        {
            Setup(structure, attackers, defenders, missileBatteries, navyBases, fortresses);
        }

        /// <summary>
        /// Each of these sums over all outposts of one kind. SetupOutposts accumulates them from
        /// zero, and the Update methods read them each round.
        /// </summary>
        private double _missileBatterySuppressionFirepower = 0;
        private double _missileBatteryLethalFirepower = 0;
        private double _navyBaseDefensiveFirepower = 0;
        private double _navyBaseBombardmentFirepower = 0;

        private void Setup(ACombatStructure structure, List<ACombatUnit> attackers, List<ACombatUnit> defenders,
            IEnumerable<MissileBattery> missileBatteries, IEnumerable<NavyBase> navyBases, IEnumerable<Fortress> fortresses)
        {
            // The structure must be assigned before SetupAttackerSide runs, because that method
            // reads the structure's LocationType and asks it for bomber targets.
            CombatStructure = structure;
            Attackers = attackers;
            Defenders = defenders;

            SetupAttackerSide();
            SetupDefenderSide();

            // The base modifiers are set before SetupOutposts because that method adds the best
            // fortress bonus onto DefenseModifier. Assigning them afterwards would drop that
            // bonus. Example: a structure DefenseBonus of 0.2 plus fortresses with 0.1 and 0.3
            // gives 1 + 0.2 + 0.3 = 1.5.
            AttackModifier = 1;
            AttackerHitPointModifier = 1;
            DefenseModifier = 1 + structure.DefenseBonus; // Star forcts provide defense bonus
            // Example: a DefenderHitPointBonus of 0.5 gives a modifier of 1.5, so 2000 summed
            // defender hit points become 3000 in TotalDefenderHitPoints.
            DefenderHitPointModifier = 1 + structure.DefenderHitPointBonus;

            SetupOutposts(missileBatteries, navyBases, fortresses);

            // The ratios use the raw summed hit points, before UpdateTotalHitPoints applies the
            // side hit point modifiers.
            var totalAttackerHitPoints = ComputedTotalAttackerHitPoints;
            var totalDefenderHitPoints = ComputedTotalDefenderHitPoints;

            var sizeRatioOfAttackers = 1.0;
            var sizeRatioOfDefenders = 1.0;

            // Each ratio stays at 1.0 when its own side is empty or the other side has no hit
            // points, which avoids dividing by zero.
            if (Defenders.Count > 0 && totalAttackerHitPoints > 0)
            {
                // The ratio is own hit points over opposing hit points: 3000 defender hit points
                // against 1000 attacker hit points gives defenders 3.0.
                sizeRatioOfDefenders = totalDefenderHitPoints / totalAttackerHitPoints;
            }

            if (Attackers.Count > 0 && totalDefenderHitPoints > 0)
            {
                sizeRatioOfAttackers = totalAttackerHitPoints / totalDefenderHitPoints;
            }

            // Ratios are clamped to at least 1.0, so only the stronger side's ratio, used by the
            // outnumbered side, is above one; in the 3000 to 1000 example attackers stay at 1.0.
            _sizeRatioOfAttackers = sizeRatioOfAttackers < 1.0 ? 1.0 : sizeRatioOfAttackers;
            _sizeRatioOfDefenders = sizeRatioOfDefenders < 1.0 ? 1.0 : sizeRatioOfDefenders;

            // This fills TotalAttackerHitPoints and TotalDefenderHitPoints; until it runs, both
            // are zero.
            UpdateTotalHitPoints();
        }

        /// <summary>
        /// Each outpost adds its firepower to a running total for its kind and is recorded as a
        /// participant by type and level.
        /// </summary>
        private void SetupOutposts(IEnumerable<MissileBattery> missileBatteries, IEnumerable<NavyBase> navyBases, IEnumerable<Fortress> fortresses)
        {
            foreach (var missileBattery in missileBatteries)
            {
                _missileBatterySuppressionFirepower += missileBattery.SuppressionDamage;
                _missileBatteryLethalFirepower += missileBattery.LethalDamage;
                
                ParticipatingOutposts.Add(new OutpostCombatParticipant(missileBattery.OPType, missileBattery.Level));
            }

            foreach (NavyBase navyBase in navyBases)
            {
                _navyBaseDefensiveFirepower += navyBase.InterceptorDamage;
                _navyBaseBombardmentFirepower += navyBase.InterceptorDamageBombardmentPhase;
                
                ParticipatingOutposts.Add(new OutpostCombatParticipant(navyBase.OPType, navyBase.Level));
            }

            // Fortress
            var highestDefenseBonus = 0.0;
            foreach (Fortress fortress in fortresses)
            {
                var defenseBonus = fortress.DefenseBonus;
                if (defenseBonus > highestDefenseBonus)
                {
                    highestDefenseBonus = defenseBonus;
                }
                ParticipatingOutposts.Add(new OutpostCombatParticipant(fortress.OPType, fortress.Level));
            }

            DefenseModifier += highestDefenseBonus;
        }

        /// <summary>
        /// The factor that attackers are currently overpowered, used by the defenders to scale up firepower
        /// </summary>
        public double SizeRatioOfAttackers => _sizeRatioOfAttackers;

        /// <summary>
        /// The factor that defenders are currently overpowered, used by the attackers to scale up firepower
        /// </summary>
        public double SizeRatioOfDefenders => _sizeRatioOfDefenders;

        ////////////////////////////////
        // Total Hit Points
        ////////////////////////////////

        public void UpdateTotalHitPoints()
        {
            // This scales the live totals by the side modifiers. The results are stored rather
            // than recomputed on read, so it must be called again after damage to refresh them.
            TotalAttackerHitPoints = ComputedTotalAttackerHitPoints * AttackerHitPointModifier;
            TotalDefenderHitPoints = ComputedTotalDefenderHitPoints * DefenderHitPointModifier;
        }


        /// <summary>
        /// The total hp of all units on the attackers side
        /// </summary>
        public double TotalAttackerHitPoints { get; private set; }

        private void SetupAttackerSide()
        {
            // The method returns at once if attacker totals are already set. When called from
            // Setup they are still zero, so the sorting runs.
            if (TotalAttackerHitPoints > 0) return;

            foreach (var unit in Attackers)
            {
                if (unit.SuppressionFirepower > 0)
                {
                    AttackingSuppressors.Add(unit);
                }

                if (unit.BombardmentFirepower > 0)
                {
                    AttackingBombarders.Add(unit);
                }
                
                if (unit.EnemySuppressionDurationModifier > 0)
                {
                    AttackingRouters.Add(unit);
                }

                // Bombers are collected only at system locations. Each bomber gets its building
                // target indexes from the structure whenever the attacker side is set up.
                if (CombatStructure.LocationType == CombatLocationType.System)
                {
                    var bombingUnit = unit as BombingCombatUnit;
                    if (bombingUnit != null)
                    {
                        // Carriers have a chance to try to destroy an oppurtunity target
                        int[] randomBuildings = CombatStructure.GetRandomBomberTargets();
                        bombingUnit.SetBuildingTargetIndexes(randomBuildings);
                        AttackingBombers.Add(bombingUnit);
                    }
                }
            }
        }

        public List<int> GetCardsLostByAttacker()
        {
            // Gathers the card ids attached to every destroyed fleet. OfType filters out destroyed
            // garrisons, so they contribute nothing.
            return Attackers.Where(unit => unit.IsDestroyed).OfType<FleetCombatUnit>().SelectMany(fleet => fleet.AttachedCardIds).ToList();
        }

        /// <summary>
        /// The total hp of all units on the defenders side
        /// </summary>
        public double TotalDefenderHitPoints { get; private set; }

        /// <summary>
        /// This sorts defenders the same way as attackers, except that defenders never collect
        /// bombers.
        /// </summary>
        private void SetupDefenderSide()
        {
            if (TotalDefenderHitPoints > 0) return;

            foreach (var unit in Defenders)
            {
                if (unit.SuppressionFirepower > 0)
                {
                    DefendingSuppressors.Add(unit);
                }

                if (unit.BombardmentFirepower > 0)
                {
                    DefendingBombarders.Add(unit);
                }
                
                if (unit.EnemySuppressionDurationModifier > 0)
                {
                    DefendingRouters.Add(unit);
                }
            }
        }

        public double MissileBatterySuppressionFirepower
        {
            get { return _missileBatterySuppressionFirepower; }
        }

        public double MissileBatteryLethalFirepower
        {
            get { return _missileBatteryLethalFirepower; }
        }

        public double NavyBaseDefensiveFirepower
        {
            get { return _navyBaseDefensiveFirepower; }
        }
        
        public double NavyBaseBombardmentFirepower
        {
            get { return _navyBaseBombardmentFirepower; }
        }

        public List<int> GetCardsLostByDefender()
        {
            List<int> cardsToActivate = Defenders.Where(unit => unit.IsDestroyed).OfType<FleetCombatUnit>().SelectMany(fleet => fleet.AttachedCardIds).ToList();

            // When the structure is a StationCombatStructure that was destroyed, its own attached
            // card ids are added after the fleet cards.
            var stationStructure = CombatStructure as StationCombatStructure;
            if (stationStructure != null)
            {
                if (stationStructure.IsDestroyed)
                {
                    cardsToActivate.AddRange(stationStructure.AttachedCardIds);
                }
            }

            return cardsToActivate;
        }

        /////////////////////////////////
        // Suppression Firepower
        /////////////////////////////////

        public double SuppressionModifier => 1 + CombatRules.RoundSuppressionBaseMod * Round;

        /// <summary>
        /// Suppression firepower of attackers that is scaled with the round number
        /// </summary>
        public double TotalAttackerSuppressionFirepower { get; private set; }

        /// <summary>
        /// Only units in AttackingSuppressors are summed, and the total is recomputed from zero on
        /// every call.
        /// </summary>
        public void UpdateAttackerSuppressionFirepower()
        {
            TotalAttackerSuppressionFirepower = 0;
            foreach (var attacker in AttackingSuppressors)
            {
                // RecoverFromSuppression is called before SuppressionFirepower is read, so any
                // change it makes counts toward this round's total.
                attacker.RecoverFromSuppression();
                TotalAttackerSuppressionFirepower += attacker.SuppressionFirepower;
                // Each unit is credited with its unscaled firepower; the round modifier applies
                // only to the side total.
                attacker.TotalDamageDealt += attacker.SuppressionFirepower;
            }
            // SuppressionModifier grows linearly with Round and is 1 at round 0. With a
            // RoundSuppressionBaseMod of 0.1, round 3 gives 1.3, so 200 summed firepower becomes
            // 260.
            TotalAttackerSuppressionFirepower *= SuppressionModifier;
        }

        /// <summary>
        /// Suppression firepower of the defenders that is scaled with the round number
        /// </summary>
        public double TotalDefenderSuppressionFirepower { get; private set; }

        public void UpdateDefenderSuppressionFirepower()
        {
            TotalDefenderSuppressionFirepower = 0;
            foreach (var defender in DefendingSuppressors)
            {
                defender.RecoverFromSuppression();
                TotalDefenderSuppressionFirepower += defender.SuppressionFirepower;
                defender.TotalDamageDealt += defender.SuppressionFirepower;
            }

            // Missile battery suppression is added before scaling, so it grows with the round just
            // like unit suppression.
            TotalDefenderSuppressionFirepower += _missileBatterySuppressionFirepower;

            TotalDefenderSuppressionFirepower *= SuppressionModifier;
            
            // Missile battery lethal firepower goes into the defense total unscaled.
            // UpdateDefenderEngagementFirepower resets that total to zero, so it must run before
            // this method for the addition to count.
            TotalDefenderDefenseFirepower += _missileBatteryLethalFirepower;
            
        }


        ////////////////////////////////
        // Engagement Firepower
        ////////////////////////////////
        
        public double TotalAttackerOffenseFirepower { get; private set; }
        public double TotalAttackerCapitalFirepower { get; private set; }
        
        /// <summary>
        /// Sums offense and capital firepower over every attacker rather than a role list, then
        /// scales both by AttackModifier. Setup sets that modifier to 1, and callers may change it.
        /// </summary>
        public void UpdateAttackerEngagementFirepower()
        {
            TotalAttackerOffenseFirepower = 0;
            TotalAttackerCapitalFirepower = 0;

            foreach (var attacker in Attackers)
            {
                var offenseFirepower = attacker.OffenseFirepower;
                var capitalFirepower = attacker.CapitalFirepower;

                TotalAttackerOffenseFirepower += offenseFirepower;
                TotalAttackerCapitalFirepower += capitalFirepower;

                // Unit credit uses the unscaled values, so AttackModifier does not affect
                // TotalDamageDealt.
                attacker.TotalDamageDealt += (offenseFirepower + capitalFirepower);
            }

            TotalAttackerOffenseFirepower *= AttackModifier;
            TotalAttackerCapitalFirepower *= AttackModifier;
        }

        public double TotalDefenderDefenseFirepower { get; private set; }
        public double TotalDefenderCapitalFirepower { get; private set; }
        
        public void UpdateDefenderEngagementFirepower()
        {
            TotalDefenderDefenseFirepower = 0;
            TotalDefenderCapitalFirepower = 0;

            // Sums over all defenders; each unit's credit is unscaled, just as for attackers.
            foreach (var defender in Defenders)
            {
                var defenseFirepower = defender.DefenseFirepower;
                var capitalFirepower = defender.CapitalFirepower;

                TotalDefenderDefenseFirepower += defenseFirepower;
                TotalDefenderCapitalFirepower += capitalFirepower;

                defender.TotalDamageDealt += (defenseFirepower + capitalFirepower);
            }

            // Navy base interceptor damage is added before the multiply, so it is scaled by
            // DefenseModifier, fortress bonus included, unlike missile battery lethal firepower.
            TotalDefenderDefenseFirepower += _navyBaseDefensiveFirepower;

            TotalDefenderDefenseFirepower *= DefenseModifier;
            TotalDefenderCapitalFirepower *= DefenseModifier;
        }


        /////////////////////////////////
        // Bombardment Firepower
        /////////////////////////////////

        public double TotalAttackerBombardmentFirepower { get; private set; }
        public double TotalAttackerBombingDamage { get; private set; }

        /// <summary>
        /// Sums bombardment firepower and bombing damage across the bombarder list only; no
        /// modifier scales bombardment.
        /// </summary>
        public void UpdateAttackerBombardmentFirepower()
        {
            TotalAttackerBombardmentFirepower = 0;
            foreach (var attacker in AttackingBombarders)
            {
                double fp = attacker.BombardmentFirepower;
                TotalAttackerBombardmentFirepower += fp;
                
                TotalAttackerBombingDamage += attacker.BombingDamage;

                attacker.TotalDamageDealt += fp;
            }
        }

        public double TotalDefenderBombardmentFirepower { get; private set; }
        public double TotalNavyBaseGunshipDamage { get; private set; }

        public void UpdateDefenderBombardmentFirepower()
        {
            TotalDefenderBombardmentFirepower = 0;
            TotalNavyBaseGunshipDamage = 0;
            foreach (var defender in DefendingBombarders)
            {
                double fp = (double) defender.BombardmentFirepower;
                TotalDefenderBombardmentFirepower += fp;
                defender.TotalDamageDealt += fp;
            }
            
            // Navy base bombardment damage is kept in its own property instead of joining unit
            // bombardment, and it is not scaled.
            TotalNavyBaseGunshipDamage = _navyBaseBombardmentFirepower;
        }

        ////////////////////////////////
        // ACombatUnit Lookup Utility Functions
        ////////////////////////////////

        public IEnumerable<ACombatUnit> GetCopiesOfAllAttackUnits(List<CombatUnitDelta> unitDeltas)
        {
            // The iterator is lazy: each copy is built only when enumerated. Each delta yields
            // exactly one entry, which is null when no unit matches.
            foreach (var unitDelta in unitDeltas)
            {
                yield return GetCopyOfUnit(unitDelta, Attackers);
            }
        }

        public IEnumerable<ACombatUnit> GetCopiesOfAllDefenseUnits(List<CombatUnitDelta> unitDeltas)
        {
            foreach (var unitDelta in unitDeltas)
            {
                yield return GetCopyOfUnit(unitDelta, Defenders);
            }
        }

        public ACombatUnit GetCopyOfAttackUnit(CombatUnitDelta unitDelta)
        {
            return GetCopyOfUnit(unitDelta, Attackers);
        }

        public ACombatUnit GetCopyOfDefenseUnit(CombatUnitDelta unitDelta)
        {
            return GetCopyOfUnit(unitDelta, Defenders);
        }

        /// <summary>
        /// Fleets are matched by Id, and garrisons by Type, taking the first garrison of that type.
        /// The copy is built from the matching unit with the delta's received damage and
        /// suppression; without a match the method returns null.
        /// </summary>
        public ACombatUnit GetCopyOfUnit(CombatUnitDelta unitDelta, List<ACombatUnit> actualUnits)
        {
            if (unitDelta.IsFleet)
            {
                FleetCombatUnit fleet = actualUnits.OfType<FleetCombatUnit>().FirstOrDefault((u) => u.Id == unitDelta.Id);
                if (fleet == null) return null;
                return new FleetCombatUnit(fleet, unitDelta.TotalDamageReceived, unitDelta.TotalSuppressionReceived);
            }
            else
            {
                GarrisonCombatUnit garrison = actualUnits.OfType<GarrisonCombatUnit>().FirstOrDefault((u) => u.Type == unitDelta.Type);
                if (garrison == null) return null;
                return new GarrisonCombatUnit(garrison, unitDelta.TotalDamageReceived, unitDelta.TotalSuppressionReceived);
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine();
            sb.AppendLine(string.Format("Structure: {0}", CombatStructure));
            sb.AppendLine();

            AddAttackingUnitStrings(sb);
            AddDefendingUnitStrings(sb);

            return sb.ToString();
        }

        private void AddAttackingUnitStrings(StringBuilder sb)
        {
            sb.AppendLine(string.Format(" - {0}x Attacking units:", Attackers.Count));
            foreach (var unit in Attackers)
            {
                // Each unit line shows its remaining count, type and kind, followed by a tag for
                // every role list it belongs to.
                sb.Append(string.Format("   - {0}x {1} {2} ", unit.CountRemaining,
                    unit.Type, unit is FleetCombatUnit ? "fleet" : "garrison"));
                if (AttackingSuppressors.Contains(unit))
                {
                    sb.Append(" |suppressor| ");
                }
                if (AttackingBombarders.Contains(unit))
                {
                    sb.Append(" |bombarder| ");
                }

                if (AttackingRouters.Contains(unit))
                {
                    sb.Append(" |router| ");
                }

                // The as-cast gives null for non-bombers, and the bomber list holds no nulls, so
                // only bombers get this tag.
                if (AttackingBombers.Contains(unit as BombingCombatUnit))
                {
                    sb.Append(" |bomber| ");
                }

                sb.AppendLine();
            }
            sb.AppendLine();
        }

        private void AddDefendingUnitStrings(StringBuilder sb)
        {
            sb.AppendLine(string.Format(" - {0}x Defending units:", Defenders.Count));
            foreach (var unit in Defenders)
            {
                sb.Append(string.Format("   - {0}x {1} {2} (", unit.CountRemaining,
                    unit.Type, unit is FleetCombatUnit ? "fleet" : "garrison"));
                if (DefendingSuppressors.Contains(unit))
                {
                    sb.Append(" |suppressor| ");
                }

                if (DefendingBombarders.Contains(unit))
                {
                    sb.Append(" |bombarder| ");
                }
                
                if (DefendingRouters.Contains(unit))
                {
                    sb.Append(" |router| ");
                }

                // Defenders whose owner differs from the structure's owner are marked as
                // reinforcements.
                sb.AppendLine(string.Format(") {0}", unit.Owner != CombatStructure.Owner ? "reinforcement" : ""));
            }
            sb.AppendLine();
        }

        /// <summary>
        /// Builds a fresh state over the same structure and the same attacker list instance, with
        /// no defenders or outposts, so the attacker sees none of the defending side. Setup reruns,
        /// so bombers at a system location get new building targets on the shared unit objects. The
        /// defender size ratio falls back to 1.0 because the defender list is empty.
        /// </summary>
        public CombatState GetRedactedStateForAttacker()
        {
            return new CombatState(
                CombatStructure,
                Attackers,
                new List<ACombatUnit>(), // redacted
                new List<MissileBattery>(), // redacted
                new List<NavyBase>(), // redacted
                new List<Fortress>() // redacted
                );
        }
    }
}
